// ResourcesLoader on the managers' GameObject (after ProfileManager), against a server
// the test makes in its own folder: a catalogue written with the project's serializer and bundles
// in the engine stand-in's format (a zip of Resources-form files, IGLOO_CONFIG, a streamed scene).
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using BelmeZa;
using OptimizedSerialization;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a file server under m_DataPath, publishes bundles on it, then drives the
/// loader's coroutines frame by frame through Host until each one reports done.
/// </summary>
public class AssetBundleTests : EngineTest
{
    /// <summary>
    /// These are the keys the loader is expected to use: the bundle path without its
    /// "-{version}.assetbundle" suffix, so "Chars/Heroes-1.assetbundle" is listed under
    /// "Chars/Heroes".
    /// </summary>
    const string HEROES = "Chars/Heroes", LEVELS = "Levels";
    /// <summary>
    /// Each report is stored as "{error} {file}" by the handler added in Boot. The success tests
    /// assert the list stays empty, and the failure tests compare it whole.
    /// </summary>
    readonly List<string> m_Errors = new List<string>();
    string Server { get { return Path.Combine(m_DataPath, "server"); } }
    /// <summary>
    /// The saved-file names the tests check flatten the server path, so
    /// "Chars/Heroes-1.assetbundle" is expected here as "Chars_Heroes-1.assetbundle".
    /// </summary>
    string Saved(string a_File) { return Path.Combine(m_DataPath, "SavedAssets", a_File); }

    /// <summary>Starts (or restarts) the program: ProfileManager, then ResourcesLoader reading its catalogue.</summary>
    ResourcesLoader Boot()
    {
        ResourcesLoader loader = Restart().AddComponent<ResourcesLoader>();
        loader.LoadConfig();
        // The event is static and a handler is added on every Boot, so a test that boots twice may
        // see one report more than once if the event is not cleared between boots.
        ResourcesLoader.OnAssetBundleError += (error, file, message) => m_Errors.Add(error + " " + file);
        return loader;
    }

    static RData Bundled(string a_Guid, string a_Path, string a_Name, System.Type a_Type)
    {
        RData data = new RData(a_Path, a_Name, a_Type);
        // The GUID is set through the private field so the bundle's config names its asset with a
        // known value. The bundle-loading test expects a fresh RData with the same path and name
        // to report "guid-onua" after install.
        typeof(RData).GetField("RDataGUID", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(data, a_Guid);
        return data;
    }

    static byte[] Zip(params (string name, byte[] data)[] a_Entries)
    {
        MemoryStream mem = new MemoryStream();
        // Disposing the archive writes the zip's central directory and closes the MemoryStream,
        // and ToArray still works on a closed MemoryStream, so the bytes are read only after the
        // using block.
        using (ZipArchive zip = new ZipArchive(mem, ZipArchiveMode.Create))
            foreach ((string name, byte[] data) in a_Entries)
                using (Stream stream = zip.CreateEntry(name).Open())
                    stream.Write(data);
        return mem.ToArray();
    }

    /// <summary>A bundle: its files and its IGLOO_CONFIG listing the RData in it.</summary>
    static byte[] Bundle(RData a_Data, params (string name, byte[] data)[] a_Entries)
    {
        MemoryStream config = new MemoryStream();
        using (BinaryWriter writer = new BinaryWriter(config))
            OptzSerializerClass<List<BundleData>, BundleData>.Write(writer, new List<BundleData> { new BundleData { m_RData = a_Data } });
        // IGLOO_CONFIG.bytes is appended after the given files. Heroes("Onua") therefore yields a
        // zip holding "Prefabs/Heroes/Onua.json" and then "IGLOO_CONFIG.bytes".
        List<(string, byte[])> entries = new List<(string, byte[])>(a_Entries) { ("IGLOO_CONFIG.bytes", config.ToArray()) };
        return Zip(entries.ToArray());
    }

    static byte[] Text(string a_Text) { return Encoding.UTF8.GetBytes(a_Text); }

    static byte[] Heroes(string a_Name)
    {
        // Only the prefab's GameObject name varies, so a republished bundle ("Onua2" in the
        // replacement test) can be told apart while the RData's path and name stay the same.
        return Bundle(Bundled("guid-onua", "Prefabs/Heroes", "Onua", typeof(GameObject)), ("Prefabs/Heroes/Onua.json", Text("{\"name\": \"" + a_Name + "\", \"components\": []}")));
    }

    /// <summary>Puts a bundle (and its streamed scene) on the server under V{version}/{path}.</summary>
    BundleInfos Put(string a_Path, int a_Version, byte[] a_Bundle, byte[] a_Scene = null)
    {
        // For example, ("Chars/Heroes-1.assetbundle", 1) is written to
        // Server/V1/Chars/Heroes-1.assetbundle, and its scene, if any, goes beside it with the
        // .unity3d extension.
        string file = Path.Combine(Server, "V" + a_Version, a_Path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, a_Bundle);
        if (a_Scene != null)
            File.WriteAllBytes(file.Replace(".assetbundle", ".unity3d"), a_Scene);
        // The MD5 is the upper-case hex digest of the bundle bytes alone. The failure test
        // overwrites m_MD5 with "00" to make the downloaded bytes mismatch.
        return new BundleInfos(a_Path, a_Version, a_Bundle.Length, System.Convert.ToHexString(MD5.HashData(a_Bundle)), a_Scene != null, a_Scene == null ? 0 : a_Scene.Length, "");
    }

    AssetBundleSettings Publish(int a_MinimumAppVersion, int a_Version, params BundleInfos[] a_Bundles)
    {
        Directory.CreateDirectory(Path.Combine(Server, "Catalog"));
        using (BinaryWriter writer = new BinaryWriter(File.Create(Path.Combine(Server, "Catalog", "catalogue.bytes"))))
            OptzSerializerClass<AssetBundeData>.Write(writer, new AssetBundeData { m_MinimumAppVersion = a_MinimumAppVersion, m_BundleVersion = a_Version, m_AssetBundleInfos = new List<BundleInfos>(a_Bundles) });
        AssetBundleSettings settings = ScriptableObject.CreateInstance<AssetBundleSettings>();
        // The error messages show bundles fetched as this root plus "../V1/...". WWW resolves the
        // "..", so the request reaches Server/V1 beside Catalog.
        settings.m_AssetsBundleRoot = "file://" + Server + "/Catalog/";
        settings.m_AssetsBundleName = "catalogue.bytes";
        // App version 2 is at least the minimum of 1 that PublishFirst writes, so the catalogue is
        // accepted. The refusal test lowers it to 0 to fall below that minimum.
        settings.mAppVersion = 2;
        return settings;
    }

    /// <summary>Version 1: a heroes bundle and a levels bundle with its streamed scene.</summary>
    AssetBundleSettings PublishFirst()
    {
        // The levels bundle holds no files besides its config, and its RData has an empty path.
        // The level itself comes from the streamed scene zip, whose single object "IslandGround"
        // the level tests look for.
        byte[] levels = Bundle(Bundled("guid-island", "", "Island", typeof(UnityEngine.Object)));
        byte[] scene = Zip(("Island.unity", Text("[{\"name\": \"IslandGround\", \"components\": []}]")));
        return Publish(1, 1, Put("Chars/Heroes-1.assetbundle", 1, Heroes("Onua")), Put("Levels-1.assetbundle", 1, levels, scene));
    }

    static void Run(Coroutine a_Routine)
    {
        // Fails the test when Host.RunUntil returns false before the coroutine sets m_Done, with
        // 100 given as RunUntil's limit.
        Assert.True(Host.RunUntil(() => a_Routine.m_Done, 100));
    }

    ResourcesLoader Install()
    {
        // Check, then update, so each test that calls Install starts with version 1 of both
        // bundles saved and installed.
        ResourcesLoader loader = Boot();
        Run(loader.CheckForUpdates(PublishFirst()));
        Run(loader.UpdateAllBundle());
        return loader;
    }

    /// <summary>
    /// Built from path and name only, with no GUID, so finding it in a bundle depends on the
    /// installed catalogue.
    /// </summary>
    static RData Onua() { return new RData("Prefabs/Heroes", "Onua", typeof(GameObject)); }

    /// <summary>A manager before ResourcesLoader whose Awake already asks for ResourcesLoader.Instance.</summary>
    class ReadsTheLoaderOnAwake : MonoBehaviour
    {
        public ResourcesLoader m_Found;
        void Awake() { m_Found = ResourcesLoader.Instance; }
    }

    static UnityEngine.Object Loaded(RData a_Data)
    {
        // Load starts the request, and the target is read only after IsLoaded turns true, with 20
        // given as RunUntil's limit.
        a_Data.Load();
        Assert.True(Host.RunUntil(() => a_Data.IsLoaded, 20));
        return a_Data.target;
    }

    [Fact]
    public void CheckFindsNewBundles_UpdateDownloadsChecksInstallsAndSavesTheCatalogue()
    {
        ResourcesLoader loader = Boot();
        List<string> events = new List<string>();
        ResourcesLoader.OnCheckForUpdatesDone += () => events.Add("checked");
        ResourcesLoader.OnBundleUpdateBegin += () => events.Add("begin");
        ResourcesLoader.OnBundleUpdateEnd += () => events.Add("end");

        Run(loader.CheckForUpdates(PublishFirst()));
        // Both bundles are new, so both are listed, in the order Publish wrote them.
        Assert.Equal(new[] { HEROES, LEVELS }, loader.m_BundlesInfoToUpdate.Keys);
        int size = 0;
        foreach (BundleInfos info in loader.m_BundlesInfoToUpdate.Values)
            size += info.m_Size + info.m_StreamedSceneSize;
        Assert.Equal(size, loader.UpdateSize);
        Assert.False(loader.LocalConfigExist);

        Run(loader.UpdateAllBundle());
        Assert.Equal(new[] { "checked", "begin", "end" }, events);
        Assert.Equal(1f, loader.DownloadProgress);
        Assert.Empty(m_Errors);
        foreach (string file in new[] { "Chars_Heroes-1.assetbundle", "Levels-1.assetbundle", "Levels-1.unity3d" })
            Assert.True(File.Exists(Saved(file)), file);
        // The streamed scene gets its own key, "Levels_StreamedScene". The keys are sorted before
        // comparing so the dictionary's order is not part of the check.
        Assert.Equal(new[] { HEROES, LEVELS, LEVELS + "_StreamedScene" }, loader.m_BundlesInfo.Keys.Order());
        Assert.Equal(1, loader.AssetBundleVersion);
        Assert.True(loader.AssetBundleReady);
        // The failed-install test expects this same file to be absent.
        Assert.True(File.Exists(Path.Combine(m_DataPath, "ResourcesLoader_Qu.svg")));
    }

    [Fact]
    public void RDataFromItsBundleElseFromResources_LevelFromStreamedSceneElseByName()
    {
        Install();
        Assert.Equal("guid-onua", Onua().GUID);
        GameObject onua = (GameObject)Loaded(Onua());
        Assert.Equal("Onua", onua.name);
        // The prefab exists only inside the bundle, so Resources has nothing at that path.
        Assert.Null(Resources.Load("Prefabs/Heroes/Onua"));
        // This GUID is in no installed bundle, so the RData is expected to fall back to Resources.
        // Assert.Same holds because Resources.Load keeps one object per path.
        Assert.Same(Resources.Load("Prefabs/Toas/Tahu"), Loaded(new RData("20ae019cb0c67ecd28c2335542f60b1e")));

        Run(BelmeZa.Data.LoadLevel(new RData("", "Island", typeof(UnityEngine.Object))));
        Assert.Equal("Island", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("IslandGround"));

        // Town is in no bundle, so LoadLevel must reach it by name through the level registered
        // with Host. Loading it also removes Island's object.
        Host.RegisterLevel("Town", () => new GameObject("Square"));
        Run(BelmeZa.Data.LoadLevel(new RData("", "Town", typeof(UnityEngine.Object))));
        Assert.NotNull(GameObject.Find("Square"));
        Assert.Null(GameObject.Find("IslandGround"));
    }

    [Fact]
    public void ChangedBundleIsReplaced_DroppedBundleAndItsSceneAreDeleted()
    {
        ResourcesLoader loader = Install();
        AssetBundleSettings settings = Publish(1, 2, Put("Chars/Heroes-2.assetbundle", 2, Heroes("Onua2")));
        Run(loader.CheckForUpdates(settings));
        // Only the heroes bundle changed version. The levels bundle is absent from the version 2
        // catalogue, so it is dropped rather than listed.
        Assert.Equal(new[] { HEROES }, loader.m_BundlesInfoToUpdate.Keys);

        Run(loader.UpdateAllBundle());
        Assert.Equal(new[] { HEROES }, loader.m_BundlesInfo.Keys);
        Assert.Equal(2, loader.AssetBundleVersion);
        // The dropped bundle's files were once looked for under its key, so they stayed.
        Assert.False(File.Exists(Saved("Levels-1.assetbundle")));
        Assert.False(File.Exists(Saved("Levels-1.unity3d")));
        Assert.True(File.Exists(Saved("Chars_Heroes-2.assetbundle")));
        Assert.Equal("Onua2", Loaded(Onua()).name);
        Assert.Empty(m_Errors);

        // A second update without a new check once looked up the bundle the first one removed.
        int ends = 0;
        ResourcesLoader.OnBundleUpdateEnd += () => ends++;
        // No new check runs between the two updates, so this second pass must end cleanly with the
        // same single bundle and no errors.
        Run(loader.UpdateAllBundle());
        Assert.Equal(1, ends);
        Assert.Equal(new[] { HEROES }, loader.m_BundlesInfo.Keys);
        Assert.False(File.Exists(Saved("Levels-1.assetbundle")));
        Assert.False(File.Exists(Saved("Levels-1.unity3d")));
        Assert.Empty(m_Errors);
    }

    [Fact]
    public void DamagedInstalledBundleIsFetchedAgain_OnlyIncludedBundlesAreFetched()
    {
        ResourcesLoader loader = Install();
        AssetBundleSettings settings = PublishFirst();
        Run(loader.CheckForUpdates(settings));
        // Republishing the same catalogue finds the saved files in place, so nothing is listed.
        Assert.Empty(loader.m_BundlesInfoToUpdate);

        // Overwriting the saved bundle with one byte changes both its size and its digest, and the
        // next check lists that bundle again.
        File.WriteAllBytes(Saved("Chars_Heroes-1.assetbundle"), new byte[] { 1 });
        Run(loader.CheckForUpdates(settings));
        Assert.Equal(new[] { HEROES }, loader.m_BundlesInfoToUpdate.Keys);

        // With only a pattern that matches Levels included, the damaged heroes bundle is no longer
        // listed.
        settings.m_IncludedAssetbundles.Add("^Lev");
        Run(loader.CheckForUpdates(settings));
        Assert.Empty(loader.m_BundlesInfoToUpdate);
    }

    [Fact]
    public void CatalogueForANewerAppIsRefused_DefaultSettingsWithoutServerFailToDownload()
    {
        ResourcesLoader loader = Boot();
        int checks = 0;
        ResourcesLoader.OnCheckForUpdatesDone += () => checks++;
        AssetBundleSettings settings = PublishFirst();
        // An app version of 0 is below the catalogue's minimum of 1, which gives
        // DeprecatedApplication, reported with the catalogue's full URL.
        settings.mAppVersion = 0;
        Run(loader.CheckForUpdates(settings));
        Assert.Equal(new[] { "DeprecatedApplication " + settings.m_AssetsBundleRoot + "catalogue.bytes" }, m_Errors);
        Assert.Empty(loader.m_BundlesInfoToUpdate);

        m_Errors.Clear();
        loader.m_DefaultSettings = new RData("14ae5d5a74468c91624fa3ee6e5c46d6");
        // With null settings, the loader is expected to use m_DefaultSettings. Here no server
        // answers, so the report names AssetBundles.bytes, and the check-done event still fires,
        // giving two checks in all.
        Run(loader.CheckForUpdates((AssetBundleSettings)null));
        Assert.Equal(new[] { "DownloadFailed AssetBundles.bytes" }, m_Errors);
        Assert.Equal(2, checks);
    }

    [Fact]
    public void FailedDownloadOrWrongMD5IsReported_NothingIsInstalled()
    {
        ResourcesLoader loader = Boot();
        AssetBundleSettings settings = PublishFirst();
        File.Delete(Path.Combine(Server, "V1", "Levels-1.unity3d"));
        Run(loader.CheckForUpdates(settings));
        Run(loader.UpdateAllBundle());
        // The reported URL keeps the "../V1/" form the loader built from the catalogue root.
        Assert.Equal(new[] { "DownloadFailed " + settings.m_AssetsBundleRoot + "../V1/Levels-1.unity3d" }, m_Errors);

        m_Errors.Clear();
        BundleInfos heroes = Put("Chars/Heroes-1.assetbundle", 1, Heroes("Onua"));
        heroes.m_MD5 = "00";
        Run(loader.CheckForUpdates(Publish(1, 1, heroes)));
        Run(loader.UpdateAllBundle());
        Assert.Equal(new[] { "MD5NotMatching " + settings.m_AssetsBundleRoot + "../V1/Chars/Heroes-1.assetbundle" }, m_Errors);
        // After either failure, nothing is expected to be saved: no catalogue, no heroes file and
        // no .svg file.
        Assert.False(loader.LocalConfigExist);
        Assert.False(File.Exists(Saved("Chars_Heroes-1.assetbundle")));
        Assert.False(File.Exists(Path.Combine(m_DataPath, "ResourcesLoader_Qu.svg")));
    }

    [Fact]
    public void AfterRestartTheCatalogueAndMapComeBack_PreLoadRebuildsTheMap()
    {
        Install();
        // A second Boot simulates a restart. Version, readiness and loading now come from the
        // files saved by Install, with no new check.
        ResourcesLoader loader = Boot();
        Assert.Equal(1, loader.AssetBundleVersion);
        Assert.True(loader.LocalConfigExist && loader.AssetBundleReady);
        Assert.Equal("Onua", Loaded(Onua()).name);

        int loads = 0;
        ResourcesLoader.OnBundleLoadEnd += () => loads++;
        Run(loader.PreLoadAllBundle());
        // One load-end event is expected for the whole preload, and no report for the streamed
        // scene.
        Assert.Equal(1, loads);
        Assert.True(loader.AssetBundleReady);
        // The streamed scene was once opened too and reported for having no IGLOO_CONFIG.
        Assert.Empty(m_Errors);
        Run(BelmeZa.Data.LoadLevel(new RData("", "Island", typeof(UnityEngine.Object))));
        Assert.NotNull(GameObject.Find("IslandGround"));

        // Instance read before the loader's own Awake: still the registered loader, registered once.
        Restart();
        GameObject holder = new GameObject("Loader");
        // Components are added while the holder is inactive so that both Awakes run, in the order
        // added, on activation.
        holder.SetActive(false);
        ReadsTheLoaderOnAwake reader = holder.AddComponent<ReadsTheLoaderOnAwake>();
        loader = holder.AddComponent<ResourcesLoader>();
        holder.SetActive(true);
        // ReadsTheLoaderOnAwake read Instance before the loader's own Awake ran, and still got
        // this loader.
        Assert.Same(loader, reader.m_Found);
        loader.LoadConfig();
        Assert.Equal("Onua", Loaded(Onua()).name);
        Assert.False(Logged("you already have a manager"));
    }

    [Fact]
    public void OpenBundleServesAtOnceUntilClosed_ALoadKeepsItOpenForItsTime()
    {
        ResourcesLoader loader = Install();
        RData onua = Onua();
        Assert.Null(onua.target);
        // Reading target with no bundle open gives null and logs the message checked here.
        Assert.True(Logged("without having the assetbundle opened"));

        loader.OpenBundle(HEROES);
        // Opens are counted: two opens need two closes, as the asserts after each CloseBundle
        // show.
        loader.OpenBundle(HEROES);
        // One frame lets the open finish before target is read.
        Host.RunFrame();
        Assert.Equal("Onua", onua.target.name);
        loader.CloseBundle(HEROES);
        Assert.NotNull(onua.target);
        loader.CloseBundle(HEROES);
        Assert.Null(onua.target);

        GameObject loaded = (GameObject)Loaded(onua);
        // Disposing the RData does not drop the target at once. The bundle stays open for
        // m_DefaultOpenTimer seconds, and one second more is run to pass it.
        onua.Dispose();
        Assert.NotNull(onua.target);
        Host.RunFor(loader.m_DefaultOpenTimer + 1f);
        Assert.Null(onua.target);
        // The GameObject handed out earlier is expected to outlive the bundle closing, even though
        // the RData's target becomes null.
        Assert.True(loaded != null);
    }
}
