/*
 * Keeps named pools of prebuilt copies of a prototype object so they are reused instead of created
 * and destroyed. Add builds a bucket of inactive copies under a Pool root. Spawn takes a copy out,
 * places and activates it, and calls OnSpawn. Despawn calls OnDespawn, hands the copy back to its
 * bucket, reparents and deactivates it. A shared map from each copy's GameObject hash code to its PoolItem lets
 * Despawn find the bucket from the object alone.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bingo.Utility {
	/// <summary>
	/// Manager for Object Pools.
	/// </summary>
	public class PoolManager : Singleton<PoolManager> {

		public enum Policy {
			PickOldest,
			PickNewest,
			DontPick,
			NotDefined
		}

		Transform _poolParent;
		Dictionary<string, PoolBucket> _pool = new Dictionary<string, PoolBucket> ();
		Dictionary<int, PoolItem> _poolItemCache = new Dictionary<int, PoolItem> ();

		/// <summary>
		/// Creates the Pool root under the manager; if Instance created the manager, its object
		/// survives scene loads and so does this root.
		/// </summary>
		void Awake () {
			var poolParent = new GameObject ("Pool");
			_poolParent = poolParent.transform;
			_poolParent.parent = transform;
		}

		#region POOL_MGMT
		/// <summary>
		/// Create a new pool bucket. Call before Spawn () and after GetComponent ()
		/// </summary>
		static public void Add (string key, GameObject go, int capacity = 10) {
			// First registration wins: a repeated key keeps its original prototype and capacity.
			if (!Instance._pool.ContainsKey (key)) {
				Instance._pool.Add (key, new PoolBucket (key, go, capacity, Instance._poolParent, Instance._poolItemCache));
			}
		}

		/// <summary>
		/// Spawn the specified key at default position.
		/// </summary>
		static public GameObject Spawn (string key) {
			return Spawn (key, Vector3.zero, Quaternion.identity);
		}

		/// <summary>
		/// Spawn the specified key at given position/rotation.
		/// </summary>
		static public GameObject Spawn (string key, Vector3 position, Quaternion rotation) {
			PoolBucket bucket;
			if (Instance._pool.TryGetValue(key, out bucket)) {
				var item = bucket.Pick ();
				// Null here means the bucket is exhausted under DontPick, or holds no copies at all.
				if (item == null) {
					return null;
				}
				var go = item.gameObject;
				var tran = go.transform;
				tran.position = position;
				tran.rotation = rotation;
				// Unparenting detaches the item from the Pool root. OnSpawn runs last so it sees
				// the object active at its new place. Under PickOldest or PickNewest, an item
				// already in use can come back here without a Despawn.
				tran.parent = null;
				go.SetActive (true);

				if (item.iPoolable != null) {
					item.iPoolable.OnSpawn ();
				}

				return go;
			}
			return null;
		}

		/// <summary>
		/// Despawn the specified go.
		/// </summary>
		static public void Despawn (GameObject go) {
			// Objects not created by a pool are not in the map and are ignored.
			var key = go.GetHashCode ();
			PoolItem item;
			if (Instance._poolItemCache.TryGetValue(key, out item)) {
				if (item.iPoolable != null) {
					item.iPoolable.OnDespawn ();
				}
				Instance._pool[item.key].Return (item);
				item.transform.parent = Instance._poolParent;
				go.SetActive (false);
			}
		}
		#endregion

		#region CAPACITY_MGMT
		/// <summary>
		/// Increase the capacity of the bucket	associated with key.
		/// </summary>
		static public void ExpandCapacity (string key, int newCapacity) {
			PoolBucket bucket;
			if (Instance._pool.TryGetValue (key, out bucket)) {
				bucket.Expand (newCapacity);
			}
		}

		/// <summary>
		/// Shrink the capacity of the bucket associated with key.
		/// 
		/// Note that this doesn't affect the number of despawned items currently in use.
		/// </summary>
		static public void ShrinkCapacity (string key, int maxCapacity = 0) {
			PoolBucket bucket;
			if (Instance._pool.TryGetValue (key, out bucket)) {
				bucket.Shrink (maxCapacity);
			}
		}
		#endregion

		#region CONFIG
		/// <summary>
		/// Get the policy for picking items out of the bucket when out of pooled items.
		/// 
		/// Allows for catching events when the pool is over the set capacity.
		/// </summary>
		static public Policy GetPickingPolicy (string key) {
			PoolBucket bucket;
			if (Instance._pool.TryGetValue (key, out bucket)) {
				return bucket.pickingPolicy;
			}
			return Policy.NotDefined;
		}

		/// <summary>
		/// Set the policy for picking items out of the bucket when out of pooled items.
		/// 
		/// Allows for managing the behavior when the pool is overworked.
		/// </summary>
		static public void SetPickingPolicy (string key, Policy policy) {
			PoolBucket bucket;
			if (Instance._pool.TryGetValue(key, out bucket)) {
				bucket.pickingPolicy = policy;
			}
		}
		#endregion
		#region POOLBUCKET_DEFINITION
		/// <summary>
		/// Internal class for pool management.
		/// </summary>
		internal class PoolBucket {

			delegate void PoolBucketDelegate ();

			public int capacity;
			public string key;
			public GameObject prototype;

			/// <summary>
			/// Items handed out, oldest spawn first; pooledGameObjects holds idle items in return
			/// order.
			/// </summary>
			public List<PoolItem> activeGameObjects;
			public List<PoolItem> pooledGameObjects;

			public Policy pickingPolicy { get; set; }

			Transform _parent;
			Dictionary<int, PoolItem> _poolItemCache;

			public PoolBucket (string key, GameObject prototype, int capacity, Transform parent, Dictionary<int, PoolItem> poolItemCache) {
				this.capacity = capacity;
				this.key = key;
				this.prototype = prototype;

				activeGameObjects = new List<PoolItem> (capacity);
				pooledGameObjects = new List<PoolItem> (capacity);
				pickingPolicy = Policy.PickOldest;

				_parent = parent;
				_poolItemCache = poolItemCache;

				// All copies are built up front, inactive under the Pool root; IPoolable is looked
				// up only on the copy's root object.
				for (var i = 0; i < capacity; ++i) {
					var go = Instantiate (prototype);
					var item = go.AddComponent<PoolItem> ();
					var poolable = go.GetComponent (typeof (IPoolable)) as IPoolable;
					item.key = key;
					if (poolable != null) {
						item.iPoolable = poolable;
					}
					go.transform.parent = _parent;
					go.SetActive (false);
					pooledGameObjects.Add (item);
					_poolItemCache.Add (go.GetHashCode (), item);
				}
			}

			public PoolItem Pick () {
				PoolItem result = null;

				if (pooledGameObjects.Count > 0) {
					// Idle items leave from the front and Return appends at the back, so the
					// longest-idle item is reused first.
					result = pooledGameObjects[0];
					pooledGameObjects.Remove (result);
					activeGameObjects.Add (result);
				} else if (activeGameObjects.Count > 0) {
					switch (pickingPolicy) {
						case Policy.PickOldest:
						// NotDefined falls through to default and behaves like PickOldest.
						default:
							result = activeGameObjects[0];
							break;
						case Policy.PickNewest:
							result = activeGameObjects[activeGameObjects.Count - 1];
							break;
						case Policy.DontPick:
							result = null;
							break;
					}

					if (result != null) {
						activeGameObjects.Remove (result);
						// Moving the taken item to the end marks it as newest: with active A, B, C
						// and PickOldest, Pick returns A and leaves B, C, A.
						activeGameObjects.Add (result);
					}
				}

				return result;
			}

			public void Return (PoolItem p) {
				// Items not in the active list, such as one despawned twice, are left alone.
				if (activeGameObjects.Contains (p)) {
					activeGameObjects.Remove (p);
					pooledGameObjects.Add (p);
				}
			}

			public void Expand (int newCapacity) {
				// Only grows: with capacity 10, Expand(15) adds five idle copies and sets capacity
				// to 15; a smaller or equal value does nothing.
				if (newCapacity > capacity) {
					var add = newCapacity - capacity;
					for (int i = 0; i < add; ++i) {
						var go = Instantiate (prototype);
						var item = go.AddComponent<PoolItem> ();
						item.key = key;
						item.iPoolable = go.GetComponent (typeof (IPoolable)) as IPoolable;
						go.transform.parent = _parent;
						go.SetActive (false);
						pooledGameObjects.Add (item);
						_poolItemCache.Add (go.GetHashCode (), item);
					}
					capacity = newCapacity;
				}
			}

			public void Shrink (int maxCapacity = 0) {
				// Only idle items are destroyed, taken from the end of the free list, never items
				// in use. With capacity 10 and four idle, Shrink(7) removes min(3, 4) = 3,
				// Shrink(0) removes all four, and a value above capacity removes none. Capacity
				// drops by the number removed.
				maxCapacity = Mathf.Min (maxCapacity, capacity);

				var removeCount = Mathf.Min (capacity - maxCapacity, pooledGameObjects.Count);
				for (int i = 1; i <= removeCount; ++i) {
					var item = pooledGameObjects[pooledGameObjects.Count - i];
					var go = item.gameObject;
					_poolItemCache.Remove (go.GetHashCode ());
					Destroy (go);
				}
				pooledGameObjects.RemoveRange (pooledGameObjects.Count - removeCount, removeCount);
				capacity -= removeCount;
			}
		}
		#endregion
	}
}

/// <summary>
/// Extension methods for GameObject derived from PoolManagement.
/// </summary>
namespace Bingo.Utility {
	public static class PoolManagerExtensions {
		/// <summary>
		/// The GameObject this is called on becomes the pool's prototype.
		/// </summary>
		static public void CreatePool (this GameObject go, string key, int capacity = 10) {
			PoolManager.Add (key, go, capacity);
		}
	}
}
