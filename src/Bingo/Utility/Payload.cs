/*
 * Carries GameObjects across scene loads inside a hidden, named holder object registered in a
 * static map. Create makes the holder, Add parents items under it, Get finds it later by name, and
 * Unpack releases the items and destroys the holder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Bingo.Utility {
	public class Payload : EMonoBehaviour {

		static Dictionary<string, Payload> payloadMap = new Dictionary<string, Payload> ();

		List<GameObject> contents = new List<GameObject> ();

		bool activeFlag = false;
		string payloadName;

		void Awake () {
			DontDestroyOnLoad (gameObject);
		}

		/// <summary>
		/// Returns null when the name is already registered, so two holders can never share a name.
		/// </summary>
		static public Payload Create (string name) {
			if (!payloadMap.ContainsKey (name)) {
				var go = new GameObject (name);
				go.hideFlags = HideFlags.HideInHierarchy;
				var payload = go.AddComponent<Payload> ();
				payload.payloadName = name;
				payloadMap.Add (name, payload);

				return payload;
			}
			return null;
		}

		/// <summary>
		/// Takes effect only for later Add calls; items already added keep their active state.
		/// </summary>
		public Payload SetRemainActive (bool isActive) {
			activeFlag = isActive;
			return this;
		}

		public Payload Add (params GameObject[] gameObjects) {
			for (int i = 0; i < gameObjects.Length; ++i) {
				contents.Add (gameObjects[i]);
				gameObjects[i].transform.parent = transform;
				gameObjects[i].SetActive (activeFlag);
			}
			return this;
		}

		static public Payload Get (string name) {
			Payload p;
			if (payloadMap.TryGetValue (name, out p)) {
				return p;
			}
			return null;
		}

		public GameObject[] Unpack () {
			for (int i = 0; i < contents.Count; ++i) {
				contents[i].transform.parent = null;
				contents[i].SetActive (true);
			}

			// The name is freed at once for reuse. The holder is destroyed only at frame end,
			// after its items have been detached.
			payloadMap.Remove (payloadName);
			StartCoroutine (DelayedDestroy ());

			return contents.ToArray ();
		}

		IEnumerator DelayedDestroy () {
			yield return new WaitForEndOfFrame ();
			Destroy (gameObject);
		}
	}
}
