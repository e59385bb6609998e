/*
 * Synchronous event bus keyed by enum tag (its type and value, so equal values of two enums stay
 * apart). A handler added twice runs once; handlers of destroyed objects are dropped; a send
 * works on a copy of the list, so handlers may send or add listeners.
 */
using System;
using System.Collections.Generic;

namespace Bingo {
	public static class Messenger {
		static readonly Dictionary<Enum, List<Action<object[]>>> listeners = new Dictionary<Enum, List<Action<object[]>>>();

		public static void AddListener<T>(T eventTag, Action<object[]> handler) where T : Enum {
			if (!listeners.TryGetValue(eventTag, out var list)) {
				listeners[eventTag] = list = new List<Action<object[]>>();
			}
			if (!list.Contains(handler)) { list.Add(handler); }
		}

		public static void Send<T>(T eventTag, params object[] args) where T : Enum {
			if (!listeners.TryGetValue(eventTag, out var list)) { return; }
			foreach (var handler in list.ToArray()) {
				if (handler.Target is UnityEngine.Object owner && owner == null) {
					list.Remove(handler);
				} else {
					handler(args);
				}
			}
		}
	}
}
