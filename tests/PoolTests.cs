/*
 * Exercises prefab pooling through an Item that logs its callbacks: "made" on first instantiation,
 * "taken" each time it leaves a pool and "returned" each time it goes back, so the order of pool
 * operations can be asserted. One case uses an OnDemandPrefabPool singleton that builds itself
 * from a static prefab. The others use an InstanceManager that draws from a scene PrefabPool,
 * lists its live instances, and gets them back through each instance's destroyer.
 */
using System.Collections.Generic;
using PrinoLix;
using UnityEngine;
using Xunit;

public class PoolTests : EngineTest
{
    public class Item : MonoBehaviour, PrefabPool.IPoolCallbacks, InstanceManager<Item>.IInstance
    {
        public readonly List<string> Calls = new List<string>();
        private LinkedListNode<Item> _node;

        public void OnInstantiated(PrefabPool pool) { Calls.Add("made"); }
        public void OnAllocatedFromPool() { Calls.Add("taken"); }
        public void OnReturnToPool() { Calls.Add("returned"); }

        /// <summary>
        /// The node is created on first read and then reused, so each Item always hands out one and
        /// the same node.
        /// </summary>
        public LinkedListNode<Item> _pInstanceListNode => _node ?? (_node = new LinkedListNode<Item>(this));
        /// <summary>
        /// Assigned from outside; the manager case calls DestroyObject on it to give an item back.
        /// </summary>
        public IObjectDestroyer<Item> _pInstanceDestroyer { get; set; }
        public void OnInstanceCreated() { }
        public void OnDestroyInstance() { }
    }

    public class ItemPool : OnDemandPrefabPool<ItemPool, Item>
    {
        /// <summary>
        /// Must be set before the first read of _pInstance, since the pool's prefab comes from
        /// here.
        /// </summary>
        public static GameObject Prefab;
        protected override GameObject _pPrefab => Prefab;
    }

    public class ItemManager : InstanceManager<ItemManager, Item>
    {
        public Item Create() { return CreateInstance(); }
    }

    private static GameObject MakePrefab()
    {
        // The prefab is named after the Item type's full name.
        GameObject prefab = EngineHost.CreatePrefab(typeof(Item).ToString());
        prefab.AddComponent<Item>();
        return prefab;
    }

    [Fact]
    public void AnOnDemandPoolMakesItselfAndHandsOutAndTakesBackObjects()
    {
        ItemPool.Prefab = MakePrefab();
        ItemPool pool = ItemPool._pInstance;
        Assert.Same(pool, ItemPool._pInstance);
        // The pool reports a count of 16 as soon as it exists, and the count is still 16 after an
        // item is taken and returned.
        Assert.Equal(16, pool._pCount);

        Item item = pool.InstantiateTyped();
        Assert.True(item.gameObject.activeSelf);
        Assert.Null(item.transform.parent);
        // The first take runs both callbacks, instantiation first.
        Assert.Equal(new[] { "made", "taken" }, item.Calls);

        // Destroy on a pooled item deactivates it and parents it under the pool instead of
        // destroying it.
        pool.Destroy(item);
        Assert.False(item.gameObject.activeSelf);
        Assert.Same(pool.transform, item.transform.parent);
        Assert.Equal("returned", item.Calls[2]);
        // The same object is handed out again rather than a new one.
        Assert.Same(item, pool.InstantiateTyped());
        Assert.Equal(16, pool._pCount);
    }

    [Fact]
    public void AManagerStartsUpThenCreatesInstancesThatHandThemselvesBack()
    {
        ItemManager manager = null;
        Load(() =>
        {
            new GameObject("InitialisationManager").AddComponent<InitialisationManager>();
            PrefabPool pool = Make<PrefabPool>("Pool", ("_usingPrefab", MakePrefab()), ("_size", 2));
            manager = Make<ItemManager>("Manager", ("_prefabPool", pool), ("_initType", EInitializeType.INIT_FACADE));
        });
        // The instance list is still null before initialisation has run.
        Assert.Null(manager._pInstances);
        EngineHost.Step();
        // Allows up to 10 steps for the InitialisationManager to finish.
        Assert.True(EngineHost.StepUntil(() => InitialisationManager._pInstance._pIsFinished, 10));
        Assert.Same(manager, ItemManager._pInstance);

        Item a = manager.Create(), b = manager.Create();
        Assert.Equal(new[] { a, b }, manager._pInstances);
        // Handing b back through its destroyer removes it from the list and deactivates it.
        b._pInstanceDestroyer.DestroyObject(b);
        Assert.Equal(new[] { a }, manager._pInstances);
        Assert.False(b.gameObject.activeSelf);

        // Filled to its size of two, the pool reclaims the oldest object in use.
        Assert.Same(b, manager.Create());
        // a is still in use, so reclaiming it adds "returned" then "taken" to its log, and the
        // list order stays a, b.
        Assert.Same(a, manager.Create());
        Assert.Equal(new[] { "made", "taken", "returned", "taken" }, a.Calls);
        Assert.Equal(new[] { a, b }, manager._pInstances);
    }

    [Fact]
    public void InitializeStartsAnOnDemandManagerOnceAndKeepsItsInstances()
    {
        ItemManager manager = null;
        Load(() =>
        {
            PrefabPool pool = Make<PrefabPool>("Pool", ("_usingPrefab", MakePrefab()), ("_size", 2));
            manager = Make<ItemManager>("Manager", ("_prefabPool", pool), ("_initType", EInitializeType.INIT_FACADE));
        });
        manager.Initialize();
        Item a = manager.Create();
        // A second Initialize keeps the instance made after the first one.
        manager.Initialize();
        Assert.Equal(new[] { a }, manager._pInstances);
    }

    [Fact]
    public void APoolWithTheWrongPrefabIsReplacedAndOneWithoutAPrefabGivesNothing()
    {
        ItemManager manager = null;
        Load(() =>
        {
            // The prefab is named "Other" rather than after the Item type, and no _size is given.
            PrefabPool pool = Make<PrefabPool>("Pool", ("_usingPrefab", EngineHost.CreatePrefab("Other")));
            manager = Make<ItemManager>("Manager", ("_prefabPool", pool));
        });
        // Create gives null and logs two errors, and the instance list is empty rather than null.
        Assert.Null(manager.Create());
        Assert.Equal(2, Debug.Errors.Count);
        Assert.Empty(manager._pInstances);
    }
}
