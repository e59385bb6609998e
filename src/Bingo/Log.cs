/*
 * Tagged debug logging through Debug.Log.
 */
using UnityEngine;

namespace Bingo {
	public static class Log {
		public static void D (string tag, object message) {
			Debug.Log ("[" + tag + "] " + message);
		}
	}
}
