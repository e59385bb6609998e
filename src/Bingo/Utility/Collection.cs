/*
 * Groups every component of type T on a GameObject and its children by object name, so named parts
 * can be fetched by string. Refresh rebuilds the map; objects added or renamed later are missed
 * until it runs again.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Bingo.Utility {
	/// <summary>
	/// Example of Collection:
	/// 
	/// Collection mc = new Collection (gameObject);
	/// 
	/// GameObject obj = mc ["Some Name"];
	/// GameObject obj0 = mc ["Some Name", 0];
	/// GameObject obj1 = mc ["Some Name", 1];
	/// </summary>
	public class Collection<T> where T : Object {

		public Dictionary<string, List<T>> cache { get; private set; }

		// number of unique keys
		public int uniqueCount { get { return cache.Count; }	}

		// total number of items across all keys
		public int count {
			get {
				int result = 0;
				foreach (var pair in cache) {
					result += pair.Value.Count;
				}
				return result;
			}
		}

		protected GameObject context;

		protected Collection () {
		}

		public Collection (GameObject context) {
			Initialize (context);
		}

		protected void Initialize (GameObject context) {
			this.context = context;
			cache = new Dictionary<string, List<T>> ();

			Refresh (true);
		}

		public virtual void Refresh (bool includeInactive = true) {
			cache.Clear ();

			var components = context.GetComponentsInChildren (typeof (T), includeInactive);
			for (int i = 0; i < components.Length; ++i) {

				var component = components[i] as T;
				// Duplicate names share one list, in the order GetComponentsInChildren returns
				// them; for example, children Star, Star and Moon give uniqueCount 2 and count 3.
				var key = component.name;

				if (!cache.ContainsKey (key)) {
					cache.Add (key, new List<T> ());
				}
				cache[key].Add (component);
			}
		}

		#region INDEXERS
		/// <summary>
		/// An unknown name throws KeyNotFoundException; the single-key form returns the first
		/// match.
		/// </summary>
		public T this[string name] { get { return cache[name][0]; } }
		public T this[string name, int index] { get { return cache[name][index]; } }
		#endregion
	}
}
