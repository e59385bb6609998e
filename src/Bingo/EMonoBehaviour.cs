/*
 * Base component of the Bingo framework: an overridable Awake, which fills the [Inject] properties,
 * for subclasses to extend, and the object's Rigidbody and Collider, looked up once and cached.
 */
using UnityEngine;

namespace Bingo {
	public class EMonoBehaviour : MonoBehaviour {
		Rigidbody _rigidbody;
		Collider _collider;

		public Rigidbody rigidbody {
			get {
				if (_rigidbody == null) _rigidbody = GetComponent<Rigidbody> ();
				return _rigidbody;
			}
		}

		public Collider collider {
			get {
				if (_collider == null) _collider = GetComponent<Collider> ();
				return _collider;
			}
		}

		public virtual void Awake () { Bingo.Inject.Injector.InjectProperties (this); }
	}
}
