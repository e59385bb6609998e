/*
 * Component helpers: GetChildComponent finds the T on the first object named childName among the
 * component's object and its children.
 */
using UnityEngine;

namespace Talrorex.Extensions {
	public static class ComponentExtensions {
		public static T GetChildComponent<T>(this Component component, string childName, bool includeInactive) where T : Component {
			foreach (var child in component.GetComponentsInChildren<T>(includeInactive)) {
				if (child.name == childName) { return child; }
			}
			return null;
		}
	}
}
