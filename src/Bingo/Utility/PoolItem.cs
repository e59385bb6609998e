/*
 * Marks a pooled copy with its bucket key and optional spawn callbacks.
 */
using UnityEngine;

namespace Bingo.Utility {
	public class PoolItem : EMonoBehaviour {
		public string key;
		public IPoolable iPoolable;

		void Awake () {
			hideFlags = HideFlags.HideAndDontSave;
		}
	}
}
