/*
 * Indexes components of type T under a GameObject by object name, like Collection, but keeps only
 * those that pass an extra predicate.
 */
using System.Collections.Generic;
using UnityEngine;
using Bingo.Utility;

namespace Bingo.Talrorex {
	public class RCollection<T> : Collection<T> where T : Object {

		private System.Func<T, bool> _addtlCondition;

		public RCollection (GameObject context) {
			_addtlCondition = (t) => true;
			Initialize (context);
		}

		public RCollection (GameObject context, System.Func<T, bool> addtlCondition) {
			// A null predicate becomes accept-all. It must be set before Initialize, because
			// Initialize calls this class's Refresh, which reads it.
			_addtlCondition = addtlCondition ?? (_addtlCondition = (t) => true);
			Initialize (context);
		}

		public override void Refresh (bool includeInactive = true) {
			cache.Clear ();

			var components = context.GetComponentsInChildren (typeof (T), includeInactive);
			for (int i = 0; i < components.Length; ++i) {

				var component = components[i] as T;
				var key = component.name;

				if (_addtlCondition (component)) {
					if (!cache.ContainsKey (key)) {
						cache.Add (key, new List<T> ());
					}
					cache[key].Add (component);
				}
			}
		}
	}
}
