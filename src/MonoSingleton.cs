/*
 * Shared instance of a manager component: Instance returns the cached one, else the first active one
 * in the scene, else a new object holding a new one. Further instances are left alone.
 */
using UnityEngine;

public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T> ();
				if (_instance == null)
					_instance = new GameObject (typeof (T).Name).AddComponent<T> ();
			}
			return _instance;
		}
	}

	public static void Init ()
	{
		_instance = Instance;
	}
}
