/*
 * Gives each component type T one shared instance. Instance returns the cached one, else the first
 * found in the scene, else a new "~TypeName" object kept across scene loads. Static fields are
 * separate for each T.
 */
using UnityEngine;

namespace Bingo {
	public class Singleton<T> : EMonoBehaviour where T : MonoBehaviour {
		static T _instance;
		static object _lock = new object ();
		static bool _isPendingQuit = false;



		public static T Instance {
			get {
				if (_isPendingQuit) {
					return null;
				}
				lock (_lock) {
					if (_instance == null) {
						_instance = FindObjectOfType (typeof (T)) as T;
						if (_instance == null) {
							var go = new GameObject ("~" + typeof (T));
							_instance = go.AddComponent<T> ();
							DontDestroyOnLoad (go);
							Log.D (typeof (T).ToString (), "Singleton initialized.");
						}
					}
					return _instance;
				}
			}
		}

		public void OnDestroy () {
			// From then on Instance returns null for every caller, so nothing new is created
			// during shutdown.
			_isPendingQuit = true;
			_instance = null;
		}

		/// <summary>
		/// Initialize the singleton. Use this to centralize the failsafe, Find*
		/// method, to guarantee that the initialize action is only done once.
		/// </summary>
		public static T Initialize () {
			return Instance;
		}
	}
}
