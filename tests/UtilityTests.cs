// L2: Collection/RCollection, Bingo.Utility.PoolManager, Payload, ReadOnlyDictionary, Singleton, RepeatingAssert, Yielders.
using System;
using System.Collections;
using System.Collections.Generic;
using Bingo;
using Bingo.Talrorex;
using Bingo.Utility;
using UnityEngine;
using Xunit;
using BPool = Bingo.Utility.PoolManager;

/// <summary>
/// Exercises the small utility types: name-keyed component collections, the object pool with its
/// spawn and despawn hooks, payload bags, a read-only dictionary view, the global singleton,
/// repeating assertions and cached yield instructions. Poolable counts the hook calls it receives,
/// and Waiter records the time each wait ends, so tests can check counts and timing.
/// </summary>
public class UtilityTests : EngineTest
{
    class Poolable : MonoBehaviour, IPoolable
    {
        public int spawns, despawns;
        public void OnSpawn() => spawns++;
        public void OnDespawn() => despawns++;
    }

    class Waiter : MonoBehaviour
    {
        public List<float> woke = new List<float>();
        public IEnumerator Wait(float s) { yield return Yielders.Get(s); woke.Add(Time.time); }
    }

    static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        return go;
    }

    [Fact]
    public void CollectionsGroupComponentsByName()
    {
        var root = new GameObject("Root");
        Child(root, "Star");
        Child(root, "Star").SetActive(false);
        Child(Child(root, "Sky"), "Moon");

        // Root itself is counted, giving five transforms under four names, with Star appearing
        // twice.
        var all = new Collection<Transform>(root);
        Assert.Equal(4, all.uniqueCount);
        Assert.Equal(5, all.count);
        // Indexing by name and position picks the second Star, which is the inactive one.
        Assert.False(all["Star", 1].gameObject.activeSelf);
        Assert.Equal("Moon", all["Sky"].GetChild(0).name);

        // The filter keeps only active objects, so Star has one entry, and a name that is missing
        // throws.
        var active = new RCollection<Transform>(root, t => t.gameObject.activeSelf);
        Assert.Single(active.cache["Star"]);
        Assert.Throws<KeyNotFoundException>(() => active["Sun"]);
    }

    [Fact]
    public void PoolManagerSpawnsDespawnsExpandsAndShrinks()
    {
        var proto = new GameObject("Orb");
        proto.AddComponent<Poolable>();
        // Adding the orb with capacity 2 prebuilds two copies under the pool manager's Pool child.
        BPool.Add("orb", proto, 2);
        var pool = BPool.Instance.transform.Find("Pool");
        Assert.Equal(2, pool.childCount);

        var a = BPool.Spawn("orb", new Vector3(1, 2, 3), Quaternion.identity);
        var b = BPool.Spawn("orb");
        Assert.True(a.activeSelf);
        Assert.Null(a.transform.parent);
        Assert.Equal(new Vector3(1, 2, 3), a.transform.position);
        Assert.Equal(1, a.GetComponent<Poolable>().spawns);
        // With both copies out, a further spawn must hand back the first one again, and once the
        // policy is DontPick it must return null.
        Assert.Same(a, BPool.Spawn("orb"));
        BPool.SetPickingPolicy("orb", BPool.Policy.DontPick);
        Assert.Null(BPool.Spawn("orb"));

        BPool.Despawn(b);
        Assert.False(b.activeSelf);
        Assert.Equal(1, b.GetComponent<Poolable>().despawns);
        Assert.Same(pool, b.transform.parent);
        Assert.Same(b, BPool.Spawn("orb"));
        BPool.Despawn(b);

        // Expanding to 4 brings the total to four, and since a is still out, the pool holds three.
        BPool.ExpandCapacity("orb", 4);
        Assert.Equal(3, pool.childCount);
        // Shrinking to 0 must destroy the pooled copies, b among them, by the end of the step,
        // while a survives because it is still spawned.
        BPool.ShrinkCapacity("orb", 0);
        Engine.Step();
        Assert.Equal(0, pool.childCount);
        Assert.True(b == null);
        Assert.True(a != null);
    }

    [Fact]
    public void PoolManagerHooksExpandedCopiesAndLowersCapacityOnShrink()
    {
        // A pool created with capacity 0 has nothing to spawn until it is expanded.
        new GameObject("Shard").AddComponent<Poolable>().gameObject.CreatePool("shard", 0);
        Assert.Null(BPool.Spawn("shard"));
        // Copies made by expansion must still receive the spawn and despawn hooks.
        BPool.ExpandCapacity("shard", 2);
        var a = BPool.Spawn("shard").GetComponent<Poolable>();
        BPool.Despawn(a.gameObject);
        Assert.Equal(1, a.spawns);
        Assert.Equal(1, a.despawns);

        var pool = BPool.Instance.transform.Find("Pool");
        // Shrinking to 1 twice must leave one copy rather than removing two, and expanding to 3
        // refills the pool.
        BPool.ShrinkCapacity("shard", 1);
        BPool.ShrinkCapacity("shard", 1);
        Engine.Step();
        Assert.Equal(1, pool.childCount);
        BPool.ExpandCapacity("shard", 3);
        Assert.Equal(3, pool.childCount);
    }

    [Fact]
    public void PayloadCarriesObjectsAndReleasesThem()
    {
        var item = new GameObject("Item");
        // Create returns null for a name already in use, and adding an item deactivates it and
        // parents it to the payload.
        var payload = Payload.Create("bag").Add(item);
        Assert.Null(Payload.Create("bag"));
        Assert.Same(payload, Payload.Get("bag"));
        Assert.False(item.activeSelf);
        Assert.Same(payload.transform, item.transform.parent);

        // Unpack must reactivate and unparent the item, free the name, and destroy the payload by
        // the end of the step.
        Assert.Equal(new[] { item }, payload.Unpack());
        Assert.True(item.activeSelf);
        Assert.Null(item.transform.parent);
        Assert.Null(Payload.Get("bag"));
        Engine.Step();
        Assert.True(payload == null);
    }

    [Fact]
    public void ReadOnlyDictionaryForwardsReadsAndRefusesWrites()
    {
        var source = new Dictionary<string, int> { { "a", 1 } };
        var ro = new ReadOnlyDictionary<string, int>(source);
        Assert.Single(ro.Keys);
        Assert.Single(ro.Values);
        // The view reads through to the source, so an entry added later shows up, while writes
        // throw NotSupportedException.
        source["b"] = 2;
        Assert.Equal(new[] { "a", "b" }, ro.Keys);
        Assert.Equal(new[] { 1, 2 }, ro.Values);
        Assert.Equal(2, ro.Count);
        Assert.Equal(2, ro["b"]);
        Assert.Throws<NotSupportedException>(() => ro["a"] = 5);
        Assert.Throws<NotSupportedException>(() => ((IDictionary<string, int>)ro).Add("c", 3));
    }

    [Fact]
    public void SingletonCreatesOneInstance()
    {
        var g = GlobalMonoBehaviour.Instance;
        Assert.Same(g, GlobalMonoBehaviour.Initialize());
        // The singleton object's name is the type's full name with a tilde in front.
        Assert.Equal("~Bingo.GlobalMonoBehaviour", g.name);
    }

    [Fact]
    public void RepeatingAssertCompletesOnceWhenThePredicateHolds()
    {
        int n = 0, done = 0;
        var ra = new RepeatingAssert();
        // The predicate first holds on the third update, so OnComplete runs once, the last two
        // updates do nothing, and the entry is removed.
        ra.AssertUntil(() => ++n == 3).OnComplete(() => done++);
        for (int i = 0; i < 5; i++) ra.Update();
        Assert.Equal(1, done);
        Assert.Empty(ra.assertInfoList);
    }

    [Fact]
    public void AnAbortedAssertIsDroppedAndCompletesOnlyWhenAsked()
    {
        int done = 0;
        var ra = new RepeatingAssert();
        ra.AssertUntil(() => true).OnComplete(() => done++);
        ra.AssertUntil(() => true).OnComplete(() => done += 10);
        // Abort with no argument drops the first assert silently, while Abort(true) runs the
        // second's callback at once, adding 10; neither runs on the next update.
        ra.assertInfoList[0].Abort();
        ra.assertInfoList[1].Abort(true);
        Assert.Equal(10, done);
        ra.Update();
        Assert.Equal(10, done);
        Assert.Empty(ra.assertInfoList);
    }

    [Fact]
    public void YieldersShareInstancesThatWaitInScaledTime()
    {
        // Instances are cached per duration, so equal waits share one object.
        Assert.Same(Yielders.Get(0.5f), Yielders.Get(0.5f));
        Assert.Same(Yielders.EndOfFrame, Yielders.EndOfFrame);
        var w = new GameObject("W").AddComponent<Waiter>();
        // The second wait starts 0.25 later; with time scale 0, a full second passes without
        // waking it, and once time runs again it wakes about 0.25 after the first.
        w.StartCoroutine(w.Wait(0.5f));
        Engine.Run(0.25f);
        w.StartCoroutine(w.Wait(0.5f));
        Engine.Run(0.4f);
        Assert.Single(w.woke);
        Time.timeScale = 0;
        Engine.Run(1f);
        Assert.Single(w.woke);
        Time.timeScale = 1;
        Engine.Run(0.2f);
        Assert.Equal(2, w.woke.Count);
        Assert.InRange(w.woke[1] - w.woke[0], 0.24f, 0.27f);
    }
}
