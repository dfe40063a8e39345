// Memory snapshots of live engine objects and of the RData cache, and their CSV through
// log4net's renderers, registered by Resources/Configs/UnityEditorConfigurator.
using System;
using System.Collections.Generic;
using System.Linq;
using BelmeZa;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test builds its scene through BuildScene, asks MemoryMonitor for snapshots and checks four
/// things: the counts, which optional fields each flag fills, when a snapshot gathers its data, and
/// the CSV lines that reach the log through global::Debug.
/// </summary>
public class MemorySnapshotTests : EngineTest
{
    /// <summary>
    /// The snapshot keeps this order, so the tests read ClassDetails[0] as GameObject and
    /// ClassDetails[1] as Camera.
    /// </summary>
    static readonly Type[] TYPES = { typeof(GameObject), typeof(Camera) };

    GameObject m_Root;
    GameObject m_Hidden;
    GameObject m_Prefab;

    /// <summary>An active camera, an inactive child with a camera, and a prefab loaded from Resources.</summary>
    void BuildScene()
    {
        // The counts below need three GameObjects (Root, Hidden and the loaded prefab) and two
        // cameras; the inactive child is still counted.
        m_Root = new GameObject("Root", typeof(Camera));
        m_Hidden = new GameObject("Hidden", typeof(Camera));
        // Passing false keeps the child's local position, rotation and scale rather than its world
        // ones.
        m_Hidden.transform.SetParent(m_Root.transform, false);
        m_Hidden.SetActive(false);
        // The prefab is only loaded, never instantiated. The asserts still list it as the third
        // GameObject, with the prefab's own instance id, and count no Camera for it.
        m_Prefab = Resources.Load<GameObject>("Prefabs/Toas/Ekimu");
    }

    [Fact]
    public void SnapshotCountsLiveObjectsByTypeWithEachFlagCombination()
    {
        BuildScene();
        // Adding one to the enum steps through every integer from None to FullyDetailed, so each
        // flag combination in that range gets its own snapshot of the same scene.
        for (SnapshotFlags flags = SnapshotFlags.None; flags <= SnapshotFlags.FullyDetailed; flags++)
        {
            MemorySnapshot snapshot = MemoryMonitor.GetMemorySnapshot(TYPES, flags);
            Assert.True(snapshot.Initialized);
            ClassDetails objects = snapshot.ClassDetails[0], cameras = snapshot.ClassDetails[1];
            Assert.Equal(3, objects.Count);
            Assert.Equal(2, cameras.Count);

            bool instances = (flags & SnapshotFlags.ShowInstances) != 0;
            // ShowInstancesMemory is expected to count only together with ShowInstances; a value
            // holding the memory bit alone must still leave Memory empty.
            bool memory = instances && (flags & SnapshotFlags.ShowInstancesMemory) != 0;
            bool totals = (flags & SnapshotFlags.ShowTotalMemoryUsage) != 0;
            Assert.Equal(instances, objects.Instances != null);
            Assert.Equal(memory, objects.Memory.HasValue);
            // MonoUsedSize is nullable and must be filled exactly when ShowTotalMemoryUsage is
            // set.
            Assert.Equal(totals, snapshot.MonoUsedSize.HasValue);
            if (instances)
            {
                // Instances come in the order the objects were created or loaded, so the prefab is
                // last.
                Assert.Equal(new[] { "Root", "Hidden", "Ekimu" }, objects.Instances.Select(i => i.Name));
                Assert.Equal(m_Prefab.GetInstanceID(), objects.Instances[2].InstanceId);
                Assert.Equal(typeof(Camera), cameras.Instances[1].Type);
            }
            if (memory)
            {
                Assert.All(objects.Instances, i => Assert.True(i.Memory > 0));
                // The class total must be the sum of its instances; for example, three instances
                // of 100 bytes each must give 300.
                Assert.Equal(objects.Instances.Sum(i => i.Memory), objects.Memory);
            }
            if (totals)
            {
                // The heap size must be at least the used size, and both engine totals must be
                // positive.
                Assert.True(snapshot.MonoUsedSize > 0 && snapshot.MonoHeapSize >= snapshot.MonoUsedSize);
                Assert.True(snapshot.TotalAllocatedMemory > 0 && snapshot.TotalReservedMemory > 0);
            }
        }
    }

    [Fact]
    public void EagerSnapshotKeepsItsMomentAndLazyReadsTheFirstUse()
    {
        BuildScene();
        // The eager snapshot gathers here. The lazy one only keeps the types and flags and waits
        // for its first read.
        MemorySnapshot eager = MemoryMonitor.GetMemorySnapshot(TYPES, SnapshotFlags.None);
        MemorySnapshot lazy = MemoryMonitor.GetMemorySnapshot(TYPES, SnapshotFlags.None, InitType.Lazy);
        Assert.False(lazy.Initialized);

        // Destroying Hidden removes one GameObject and its Camera, and the new object adds one
        // GameObject. That gives 3 - 1 + 1 = 3 objects and 2 - 1 = 1 camera, which only the lazy
        // snapshot sees, since it is first read after this.
        Object.DestroyImmediate(m_Hidden);
        new GameObject("Late");

        Assert.Equal(3, eager.ClassDetails[0].Count);
        Assert.Equal(2, eager.ClassDetails[1].Count);
        Assert.Equal(3, lazy.ClassDetails[0].Count);
        Assert.Equal(1, lazy.ClassDetails[1].Count);
        // Reading ClassDetails is what initializes a lazy snapshot.
        Assert.True(lazy.Initialized);
        Assert.Contains("UnityEngine.Camera: 1 instance(s)", lazy.ToString());
    }

    [Fact]
    public void FailedSnapshotStaysUninitializedAndIsGatheredAgainOnNextRead()
    {
        BuildScene();
        // A null type array makes gathering fail, so the snapshot stays uninitialized and
        // ClassDetails reads as null.
        MemorySnapshot snapshot = MemoryMonitor.GetMemorySnapshot(null, SnapshotFlags.None);
        Assert.False(snapshot.Initialized);
        // This read tries again with the same null types and fails again.
        Assert.Null(snapshot.ClassDetails);

        // Once Types is set, the next read of ClassDetails gathers anew and succeeds.
        snapshot.Types = TYPES;
        Assert.Equal(2, snapshot.ClassDetails[1].Count);
        Assert.True(snapshot.Initialized);
    }

    [Fact]
    public void MemorySnapshotIsLoggedAsCsvThroughDebug()
    {
        BuildScene();
        MemorySnapshot full = MemoryMonitor.GetMemorySnapshot(TYPES, SnapshotFlags.FullyDetailed);
        // Debug.Log hands the snapshot to its registered log4net renderer, which writes it as
        // semicolon-separated rows.
        global::Debug.Log(full);
        // This lazy snapshot with no flags is gathered when it is rendered, and it gives the
        // shorter TYPE;COUNT table.
        global::Debug.Log(MemoryMonitor.GetMemorySnapshot(TYPES, SnapshotFlags.None, InitType.Lazy));

        ObjectDetails root = full.ClassDetails[0].Instances[0];
        Assert.True(Logged("Mono Used Size;" + full.MonoUsedSize + Environment.NewLine));
        Assert.True(Logged("TYPE;COUNT;MEMORY" + Environment.NewLine + "UnityEngine.GameObject;3;" + full.ClassDetails[0].Memory));
        // An instance row holds the type twice, then the name, the id in eight upper-case hex
        // digits, and the memory. X8 on a negative id prints its two's complement, so -2 becomes
        // 0xFFFFFFFE.
        Assert.True(Logged(string.Format("UnityEngine.GameObject;UnityEngine.GameObject;Root;0x{0:X8};{1}", root.InstanceId, root.Memory)));
        Assert.True(Logged("TYPE;COUNT" + Environment.NewLine + "UnityEngine.GameObject;3" + Environment.NewLine + "UnityEngine.Camera;2"));
    }

    [Fact]
    public void RDataSnapshotShowsLoadingThenLoadedDataAndIsLoggedAsCsv()
    {
        RData tahu = new RData("Prefabs/Toas", "Tahu", typeof(GameObject));
        // Two loads give the cached data a reference count of 2 before its asynchronous load ends.
        tahu.Load();
        tahu.Load();
        try
        {
            // This snapshot is taken while loading, so it shows count 2, not loaded, 0 bytes. The
            // lazy one below is first read after the load completes and so shows the loaded data.
            // The one with no flags lists no entries.
            RDataSnapshot loading = MemoryMonitor.GetRDataSnapshot(SnapshotFlags.FullyDetailed);
            RDataSnapshot later = MemoryMonitor.GetRDataSnapshot(SnapshotFlags.FullyDetailed, InitType.Lazy);
            RDataSnapshot counts = MemoryMonitor.GetRDataSnapshot(SnapshotFlags.None);
            // RunUntil runs engine frames until the data is loaded, with 10 as its bound, and
            // reports whether it got there.
            Assert.True(Host.RunUntil(() => tahu.IsLoaded, 10));

            RDataDetails before = loading.RDataDetails.Single(d => d.GUID == tahu.GUID);
            Assert.Equal(2, before.Count);
            Assert.False(before.Loaded);
            Assert.Equal(0, before.Memory);
            Assert.Contains("Tahu [Prefabs/Toas], r:2, 0 bytes (loading...)", loading.ToString());

            RDataDetails after = later.RDataDetails.Single(d => d.GUID == tahu.GUID);
            Assert.True(after.Loaded);
            Assert.Equal(typeof(GameObject), after.Type);
            // A loaded entry's memory is the runtime memory size of its target object.
            Assert.Equal(Profiler.GetRuntimeMemorySize(tahu.target), after.Memory);
            Assert.True(after.Memory > 0);
            Assert.Equal(later.RDataDetails.Sum(d => d.Memory), later.TotalRDataMemory);
            Assert.Equal(later.RDataDetails.Sum(d => d.Count), later.RefCountTotal);

            Assert.Empty(counts.RDataDetails);
            // Even with no flags the reference total is gathered, and it matches the detailed
            // snapshot.
            Assert.Equal(loading.RefCountTotal, counts.RefCountTotal);

            global::Debug.Log(later);
            // The RData table ends with a LOADED column that prints the bool as True or False.
            Assert.True(Logged("TYPE;NAME;PATH;COUNT;MEMORY;LOADED" + Environment.NewLine));
            Assert.True(Logged("UnityEngine.GameObject;Tahu;Prefabs/Toas;2;" + after.Memory + ";True"));
        }
        finally
        {
            // Two disposes undo the two loads. Inside finally they run even when an assert fails,
            // so the reference count always returns to zero.
            tahu.Dispose();
            tahu.Dispose();
        }
    }
}
