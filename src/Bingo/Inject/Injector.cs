/*
 * Fills every [Inject] property of a component, private setters and base classes included. The
 * component is searched in the owner's object and its children (inactive too); with hierachyLookUp
 * in each ancestor's subtree in turn; then among the active objects of the scene.
 */
using System;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Bingo.Inject {
	public static class Injector {
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static void InjectProperties(Component target) {
			for (var type = target.GetType(); type != null; type = type.BaseType) {
				foreach (var property in type.GetProperties(Declared)) {
					var inject = property.GetCustomAttribute<InjectAttribute>();
					if (inject != null) {
						property.SetValue(target, Find(target.transform, property.PropertyType, inject.hierachyLookUp));
					}
				}
			}
		}

		static Object Find(Transform from, Type type, bool hierachyLookUp) {
			for (var t = from; t != null; t = hierachyLookUp ? t.parent : null) {
				var found = t.GetComponentInChildren(type, true);
				if (found != null) { return found; }
			}
			return Object.FindObjectOfType(type);
		}
	}
}
