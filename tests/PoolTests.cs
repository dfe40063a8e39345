// PoolManager on the managers' GameObject, filled from the enemy prefab's RData.
using BelmeZa;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets a new Managers object with a PoolManager. The pool keeps its copies as children
/// of that object, parked inactive at OFF_SCREEN, and counts free and used copies per prefab name.
/// </summary>
public class PoolTests : EngineTest
{
    const string NAME = "SkullWarrior";
    static readonly Vector3 OFF_SCREEN = new Vector3(-1000, -1000, -1000);
    /// <summary>
    /// The free and used counts read -1 for a name the pool has no entry for, and 0 for an entry
    /// with no copies.
    /// </summary>
    readonly PoolManager m_Pool;

    public PoolTests()
    {
        GameObject managers = new GameObject("Managers");
        // The object is kept across level loads, as the managers' object of a running game is.
        Object.DontDestroyOnLoad(managers);
        m_Pool = managers.AddComponent<PoolManager>();
    }

    /// <summary>
    /// Each call makes a new RData. The pool keys entries by prefab name, so separate RData
    /// instances for one resource land in the same entry.
    /// </summary>
    static RData Enemy()
    {
        return new RData("Prefabs/Enemies", NAME, typeof(GameObject));
    }

    /// <summary>
    /// Requests a_Amount copies and waits until the callback has reported the loaded name; the test
    /// fails if it never does.
    /// </summary>
    void Fill(int a_Amount)
    {
        string loaded = null;
        m_Pool.AddPrefabToPool(Enemy(), a_Name => loaded = a_Name, a_Amount);
        Assert.True(Host.RunUntil(() => loaded != null, 10));
    }

    [Fact]
    public void AddPrefabToPool_PreloadsInactiveCopies()
    {
        string loaded = null;
        m_Pool.AddPrefabToPool(Enemy(), a_Name => loaded = a_Name, 3);
        // The load is asynchronous, so the callback has not run yet when AddPrefabToPool returns.
        Assert.Null(loaded);
        Assert.True(Host.RunUntil(() => loaded != null, 10));

        Assert.Same(m_Pool, PoolManager.Instance);
        Assert.Equal(NAME, loaded);
        Assert.Equal(3, m_Pool.GetFreePoolObjectCount(NAME));
        Assert.Equal(0, m_Pool.GetUsePoolObjectCount(NAME));
        Assert.Equal(3, m_Pool.transform.childCount);
        foreach (Transform copy in m_Pool.transform)
        {
            Assert.Equal(NAME, copy.name);
            Assert.False(copy.gameObject.activeSelf);
            Assert.Equal(OFF_SCREEN, copy.localPosition);
        }
        // A fresh RData for the prefab reports not loaded, so once the pool has made its copies it
        // keeps no load of the prefab.
        Assert.False(Enemy().IsLoaded);
    }

    [Fact]
    public void AddPrefabToPool_SameName_AddsRequestAndCallsBack()
    {
        int calls = 0;
        // Both requests arrive before the load ends, so both callbacks fire once it does, and
        // calls is 2.
        m_Pool.AddPrefabToPool(Enemy(), a_Name => calls++, 2);
        m_Pool.AddPrefabToPool(Enemy(), a_Name => calls++, 2);
        Host.RunFrames(10);
        Assert.Equal(2, calls);
        // The entry is loaded now, so this third request calls back at once. It adds a request,
        // not copies, so free stays 2.
        m_Pool.AddPrefabToPool(Enemy(), a_Name => calls++, 2);
        Assert.Equal(3, calls);
        Assert.Equal(2, m_Pool.GetFreePoolObjectCount(NAME));

        // Three requests need three removals. After two, the entry is still there with its 2 free
        // copies; after the third, the name is unknown and reads -1.
        m_Pool.RemovePrefabFromPool(NAME);
        m_Pool.RemovePrefabFromPool(NAME);
        Assert.Equal(2, m_Pool.GetFreePoolObjectCount(NAME));
        m_Pool.RemovePrefabFromPool(NAME);
        Assert.Equal(-1, m_Pool.GetFreePoolObjectCount(NAME));
    }

    [Fact]
    public void AddPrefabToPool_UnknownOrRemovedWhileLoading_MakesNoCopies()
    {
        string loaded = null;
        // For a resource that does not exist, the pool logs an error and still calls back with the
        // name. It leaves an entry with 0 copies rather than no entry.
        m_Pool.AddPrefabToPool(new RData("Prefabs/Enemies", "Nothing", typeof(GameObject)), a_Name => loaded = a_Name);
        Host.RunFrames(5);
        Assert.True(Logged("the RData provided to the pool is empty"));
        Assert.Equal("Nothing", loaded);
        Assert.Equal(0, m_Pool.GetFreePoolObjectCount("Nothing"));

        loaded = null;
        m_Pool.AddPrefabToPool(Enemy(), a_Name => loaded = a_Name);
        // Removing the only request before the load ends means no callback, no copies and no load
        // kept.
        m_Pool.RemovePrefabFromPool(NAME);
        Host.RunFrames(10);
        Assert.Null(loaded);
        Assert.Equal(0, m_Pool.transform.childCount);
        Assert.False(Enemy().IsLoaded);
    }

    [Fact]
    public void GetObjectForType_PlacesActivatesAndGrows()
    {
        Fill(2);
        Quaternion yaw = Quaternion.Euler(0, 90, 0);
        // This overload places the copy in world space, unparented and active, with the given
        // position, scale and rotation. The copy moves from the free count to the used list.
        GameObject first = m_Pool.GetObjectForType(NAME, new Vector3(1, 2, 3), new Vector3(2, 2, 2), yaw);
        Assert.True(first.activeInHierarchy);
        Assert.Null(first.transform.parent);
        Assert.Equal(new Vector3(1, 2, 3), first.transform.position);
        Assert.Equal(yaw, first.transform.rotation);
        Assert.Equal(new Vector3(2, 2, 2), first.transform.localScale);
        Assert.Equal(1, m_Pool.GetFreePoolObjectCount(NAME));
        Assert.Equal(new[] { first }, m_Pool.GetUsePoolObject(NAME));

        Transform parent = new GameObject("Spawner").transform;
        parent.position = new Vector3(10, 0, 0);
        // The position is local to the parent: (10,0,0) + (1,0,0) gives (11,0,0). With these two
        // false arguments the copy comes back inactive.
        GameObject second = m_Pool.GetObjectForType(NAME, new Vector3(1, 0, 0), Quaternion.identity, parent, false, false);
        Assert.Same(parent, second.transform.parent);
        Assert.Equal(new Vector3(11, 0, 0), second.transform.position);
        Assert.False(second.activeSelf);

        // No free copy is left, so the pool makes a new one with the same name, and used becomes
        // 3.
        GameObject grown = m_Pool.GetObjectForType(NAME);
        Assert.Equal(NAME, grown.name);
        Assert.True(grown.activeSelf);
        Assert.Equal(0, m_Pool.GetFreePoolObjectCount(NAME));
        Assert.Equal(3, m_Pool.GetUsePoolObjectCount(NAME));
    }

    [Fact]
    public void GetObjectForType_OnlyPoolTakesBackOldest_UnknownIsNull()
    {
        Fill(2);
        GameObject first = m_Pool.GetObjectForType(NAME);
        GameObject second = m_Pool.GetObjectForType(NAME);
        // With true and nothing free, the pool grows nothing and takes back the oldest used copy.
        // That copy moves to the end of the used list, so [first, second] becomes [second, first].
        Assert.Same(first, m_Pool.GetObjectForType(NAME, true));
        Assert.Equal(new[] { second, first }, m_Pool.GetUsePoolObject(NAME));
        Assert.Equal(0, m_Pool.GetFreePoolObjectCount(NAME));

        // An unknown name logs an error and gives null; its used list is null and its count is -1.
        Assert.Null(m_Pool.GetObjectForType("Nope"));
        Assert.True(Logged("the Object : Nope doesn't exist!"));
        Assert.Null(m_Pool.GetUsePoolObject("Nope"));
        Assert.Equal(-1, m_Pool.GetUsePoolObjectCount("Nope"));
    }

    [Fact]
    public void GetObjectForType_BeforeTheLoadOrWithNoCopyAtAll_IsNull()
    {
        // With zero copies requested and no callback, the entry exists but holds nothing.
        m_Pool.AddPrefabToPool(Enemy(), null, 0);
        // Before the load ends there is nothing to hand out, not even by growing.
        Assert.Null(m_Pool.GetObjectForType(NAME));
        Host.RunFrames(10);
        // After the load, true still gives null because there is no used copy to take back;
        // without it the pool grows one.
        Assert.Null(m_Pool.GetObjectForType(NAME, true));
        Assert.Equal(NAME, m_Pool.GetObjectForType(NAME).name);
    }

    [Fact]
    public void PoolObject_ParksCopyForReuse()
    {
        Fill(1);
        GameObject copy = m_Pool.GetObjectForType(NAME, new Vector3(5, 0, 0), new Vector3(3, 3, 3), Quaternion.identity);
        // Parking reparents the copy under the pool, deactivates it, moves it to OFF_SCREEN and
        // counts it as free again.
        m_Pool.PoolObject(copy);
        Assert.False(copy.activeSelf);
        Assert.Same(m_Pool.transform, copy.transform.parent);
        Assert.Equal(OFF_SCREEN, copy.transform.localPosition);
        Assert.Equal(1, m_Pool.GetFreePoolObjectCount(NAME));
        Assert.Equal(0, m_Pool.GetUsePoolObjectCount(NAME));

        // Reused, not grown; a zero scale keeps the scale it had.
        Assert.Same(copy, m_Pool.GetObjectForType(NAME, Vector3.zero, Quaternion.identity));
        Assert.Equal(new Vector3(3, 3, 3), copy.transform.localScale);
        // With true the parked copy stays active while still being counted as free.
        m_Pool.PoolObject(copy, true);
        Assert.True(copy.activeSelf);
        Assert.Equal(1, m_Pool.GetFreePoolObjectCount(NAME));
    }

    [Fact]
    public void RemovePrefabFromPool_DestroysCopiesOnLastRequest()
    {
        Fill(2);
        // There are two requests now, so the first removal below keeps the entry.
        m_Pool.AddPrefabToPool(Enemy());
        GameObject used = m_Pool.GetObjectForType(NAME);
        GameObject free = m_Pool.GetObjectForType(NAME);
        m_Pool.PoolObject(free);

        m_Pool.RemovePrefabFromPool(NAME);
        // Destroy takes effect at the end of the frame, so a frame runs before checking. Destroyed
        // objects compare equal to null through UnityEngine.Object's == operator.
        Host.RunFrame();
        Assert.Equal(1, m_Pool.GetFreePoolObjectCount(NAME));
        Assert.True(free != null);

        // The last removal drops the entry at once and destroys both its free and its used copies
        // on the next frame.
        m_Pool.RemovePrefabFromPool(NAME);
        Assert.Equal(-1, m_Pool.GetFreePoolObjectCount(NAME));
        Host.RunFrame();
        Assert.True(free == null);
        Assert.True(used == null);
    }

    [Fact]
    public void RemovePrefabFromPool_KeepUsed_ClearPoolDropsAll()
    {
        Fill(1);
        GameObject used = m_Pool.GetObjectForType(NAME);
        // With false the used copy survives the removal, while the entry and its used list are
        // gone.
        m_Pool.RemovePrefabFromPool(NAME, false);
        Host.RunFrame();
        Assert.True(used != null);
        Assert.Equal(-1, m_Pool.GetUsePoolObjectCount(NAME));

        Fill(1);
        m_Pool.AddPrefabToPool(Enemy());
        GameObject taken = m_Pool.GetObjectForType(NAME);
        // ClearPool drops the entry even with two requests outstanding. It destroys every copy,
        // including the one in use, and leaves the pool object with no children.
        m_Pool.ClearPool();
        Host.RunFrame();
        Assert.Equal(-1, m_Pool.GetFreePoolObjectCount(NAME));
        Assert.True(taken == null);
        Assert.Equal(0, m_Pool.transform.childCount);
    }
}
