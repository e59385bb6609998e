/*
 * Base component with transform shortcuts and empty virtual Unity message methods. Subclasses
 * override only the messages they need instead of declaring them anew. Every shortcut reads or
 * writes the transform directly and caches nothing, so values are always current.
 */
using UnityEngine;

namespace Talrorex {
	/// <summary>
	/// A <code>MonoBehaviour</code> with shortcuts to its transform and overridable Unity callbacks.
	/// </summary>
	public class XMonoBehaviour : Bingo.EMonoBehaviour {
		#region UPDATED PROPERTIES
		/// <summary>
		/// World-space position; localPosition below is relative to the parent transform.
		/// </summary>
		public Vector3 position {
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Vector3 localPosition {
			get { return transform.localPosition; }
			set { transform.localPosition = value; }
		}

		/// <summary>
		/// The direction shortcuts are read-only because they follow from rotation; change rotation
		/// or localRotation to turn the object.
		/// </summary>
		public Vector3 forward { get { return transform.forward; } }
		public Vector3 up { get { return transform.up; } }
		public Vector3 right { get { return transform.right; } }

		/// <summary>
		/// Assigning rotation or localRotation also changes forward, up and right, which read the
		/// transform on every access.
		/// </summary>
		public Quaternion rotation {
			get { return transform.rotation; }
			set { transform.rotation = value; }
		}

		public Quaternion localRotation {
			get { return transform.localRotation; }
			set { transform.localRotation = value; }
		}
		#endregion

		#region UNITY_LIFECYCLE_CALLBACKS

		/// <summary>
		/// Called when the script instance is being loaded. Override to hook into the call.
		/// </summary>
		protected virtual void Awake () {}

		/// <summary>
		/// Called after Awake().
		/// </summary>
		protected virtual void Start () {}

		/// <summary>
		/// Called before each Unity physics call.
		/// </summary>
		protected virtual void FixedUpdate () {}

		/// <summary>
		/// Called before each rendered frame.
		/// </summary>
		protected virtual void Update () {}

		/// <summary>
		/// Called after all Update() method calls on all objects.
		/// </summary>
		protected virtual void LateUpdate () {}

		/// <summary>
		/// Called when the MonoBehaviour is enabled by the Unity event system.
		/// </summary>
		protected virtual void OnEnable () {}

		/// <summary>
		/// Called when the MonoBehaviour is disabled by the Unity event system.
		/// </summary>
		protected virtual void OnDisable () {}

		/// <summary>
		/// Called when the MonoBehaviour is destroyed by the Unity event system.
		/// </summary>
		protected virtual void OnDestroy () {}
		#endregion
	}
}
