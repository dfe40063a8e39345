// Resource references by GUID, path and enum, resolved at once or loaded with a count,
// through the default or a registered loader, levels, run-time GUIDs and the binary form.
using System.Collections;
using System.IO;
using BelmeZa;
using OptimizedSerialization;
using UnityEngine;
using Xunit;

/// <summary>
/// RData names a resource either by GUID or by path, name and type, through the RDataDictionary. It
/// loads through the first registered IDataLoader or, when none is registered, through the default
/// one that reads Resources.
/// </summary>
public class RDataTests : EngineTest
{
    /// <summary>
    /// This is the GUID the first test expects the dictionary to map to Prefabs/Toas/Tahu as a
    /// GameObject.
    /// </summary>
    const string TAHU_GUID = "20ae019cb0c67ecd28c2335542f60b1e";

    enum Hero
    {
        /// <summary>
        /// Enum values carry their resource in an ERData attribute; ToRData on a value without one
        /// gives null.
        /// </summary>
        [ERData("Prefabs/Toas", "Tahu", typeof(GameObject))] TAHU,
        NONE
    }

    [Fact]
    public void RDataPointsAtAResourceByGuidPathOrEnum()
    {
        RData byGuid = new RData(TAHU_GUID);
        Assert.Equal("Tahu", byGuid.name);
        Assert.Equal("Prefabs/Toas", byGuid.path);
        Assert.Equal(typeof(GameObject), byGuid.type);
        // ResourcesName joins path and name with '/', and AssetBundleName replaces each '/' with
        // '_', so Prefabs/Toas/Tahu becomes Prefabs_Toas_Tahu.
        Assert.Equal("Prefabs/Toas/Tahu", byGuid.ResourcesName);
        Assert.Equal("Prefabs_Toas_Tahu", byGuid.AssetBundleName);

        Assert.Equal(TAHU_GUID, new RData("Prefabs/Toas", "Tahu", typeof(GameObject)).GUID);
        // FromPath ignores the doubled and trailing slashes. The == check holds between separate
        // instances, so it compares the resource they name rather than the references.
        Assert.True(byGuid == RData.FromPath("Prefabs//Toas/Tahu/", typeof(GameObject)));
        Assert.True(byGuid == Hero.TAHU.ToRData());
        Assert.Null(Hero.NONE.ToRData());
        // An unknown GUID gives an empty RData instead of an exception.
        Assert.True(RData.IsNullOrEmpty(new RData("no-such-guid")));
        Assert.False(RData.IsNullOrEmpty(byGuid));
    }

    [Fact]
    public void TargetResolvesAtOnceThroughTheHiddenLoader()
    {
        // Reading target resolves the object at once, without calling Load.
        Object target = new RData(TAHU_GUID).target;
        Assert.Same(Resources.Load("Prefabs/Toas/Tahu"), target);
        Assert.Equal("Tahu", target.name);
    }

    [Fact]
    public void LoadCountsReferencesAndASecondLoadWaitsForTheFirst()
    {
        RData data = new RData(TAHU_GUID);
        Coroutine first = data.Load();
        // Two loads add two references but make only one cache entry.
        Coroutine second = data.Load();
        Assert.NotNull(first);
        Assert.True(Host.RunUntil(() => data.IsLoaded, 10));
        Assert.Same(Resources.Load("Prefabs/Toas/Tahu"), data.target);
        Assert.Equal(1, RDataDictionary.ReadOnlyRDataInstances.Count);

        // The first Dispose takes the count from 2 to 1 and keeps the target loaded. The second
        // reaches 0, unloads it and removes the entry.
        data.Dispose();
        Assert.True(data.IsLoaded);
        data.Dispose();
        Assert.False(data.IsLoaded);
        Assert.Equal(0, RDataDictionary.ReadOnlyRDataInstances.Count);
        // An empty RData has nothing to load and returns no coroutine.
        Assert.Null(new RData().Load());
    }

    /// <summary>
    /// Counts each resolve and each load. The load yields null first and then a new object; that
    /// last yielded object becomes the target, named "Loaded " plus the data's name.
    /// </summary>
    class CountingLoader : MonoBehaviour, IDataLoader
    {
        public int m_Calls;
        public MonoBehaviour GetInstance() { return this; }
        public IEnumerator LoadResources(RData data) { m_Calls++; yield return null; yield return new GameObject("Loaded " + data.name); }
        public IEnumerator LoadLevel(RData data) { yield break; }
        public Object GetResources(RData data) { m_Calls++; return null; }
    }

    [Fact]
    public void TheFirstRegisteredLoaderServesUntilItUnregisters()
    {
        CountingLoader first = new GameObject("First").AddComponent<CountingLoader>();
        CountingLoader second = new GameObject("Second").AddComponent<CountingLoader>();
        Data.RegisterDataLoader(first);
        Data.RegisterDataLoader(second);
        RData data = new RData(TAHU_GUID);

        // Only the first loader answers. This read costs it one call and returns its null, Load
        // below costs a second call, and the second loader is never asked.
        Assert.Null(data.target);
        data.Load();
        Assert.True(Host.RunUntil(() => data.IsLoaded, 10));
        Assert.Equal("Loaded Tahu", data.target.name);
        Assert.Equal(2, first.m_Calls);
        Assert.Equal(0, second.m_Calls);
        data.Dispose();

        // Unregistering the second loader changes nothing: the next read still goes to the first
        // loader, its third call, and returns null. Once the first loader is gone, the default
        // loader returns the prefab.
        Data.UnRegisterDataLoader(second);
        Assert.Null(data.target);
        Data.UnRegisterDataLoader(first);
        Assert.Equal("Tahu", data.target.name);
        Assert.Equal(3, first.m_Calls);
    }

    [Fact]
    public void LoadLevelLoadsTheLevelNamedByTheData()
    {
        bool built = false;
        Host.RegisterLevel("Fire", () => built = true);
        GameObject old = new GameObject("Old");
        // With an empty path, the name is the level to load. Loading it replaces the scene, so the
        // old object is destroyed.
        Coroutine loading = Data.LoadLevel(new RData("", "Fire", typeof(GameObject)));
        Assert.NotNull(loading);
        Host.RunFrames(3);
        Assert.True(built);
        Assert.Equal("Fire", Application.loadedLevelName);
        Assert.True(old == null);
    }

    [Fact]
    public void GuidsAddedAtRunTimeResolve()
    {
        RDataValue value = new RDataValue("Prefabs/Toas", "Runtime", typeof(GameObject));
        // A new GUID is Added and then resolves both ways: from GUID to value, and from path, name
        // and type to GUID.
        Assert.Equal(RDataAddError.Added, RDataDictionary.AddValue("runtime-guid", value));
        Assert.Equal("Runtime", new RData("runtime-guid").name);
        Assert.Equal("runtime-guid", new RData("Prefabs/Toas", "Runtime", typeof(GameObject)).GUID);
        // The same value under a second GUID gives None, and an empty GUID gives UnknowError.
        Assert.Equal(RDataAddError.None, RDataDictionary.AddValue("other-guid", value));
        Assert.Equal(RDataAddError.UnknowError, RDataDictionary.AddValue("", new RDataValue("x", "y")));
    }

    [Fact]
    public void RDataRoundTripsThroughTheBinaryFormat()
    {
        MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);
        ((IOptzSerializable)new RData(TAHU_GUID)).WriteBinary(writer);
        ((IOptzSerializable)new RData()).WriteBinary(writer);
        stream.Position = 0;
        BinaryReader reader = new BinaryReader(stream);

        RData read = (RData)((IOptzSerializable)new RData()).ReadBinary(reader);
        Assert.Equal(TAHU_GUID, read.GUID);
        Assert.Equal("Tahu", read.name);
        RData empty = (RData)((IOptzSerializable)new RData()).ReadBinary(reader);
        Assert.True(RData.IsNullOrEmpty(empty));
        // Reading stops exactly where writing did, so the empty record is also read in full.
        Assert.Equal(stream.Length, stream.Position);
    }
}
