/*
 * Builds three pools of inactive Projectile objects (plain, laser and missile) from prefabs loaded
 * through Resources. Each pool holds maxProjectile instances parented under this model at zero
 * local position. The three list properties call LoadResources lazily whenever their own list is
 * empty. LoadResources returns early once the plain list has entries, so after a fill with a
 * positive maxProjectile the pools are not filled again.
 */
using System.Collections.Generic;
using System;
using Bingo;
using Bingo.Talrorex;

using Talrorex.Extensions;
using UnityEngine;
using UnityEngine.UI;

public class ProjectileModel : Model {
	public int maxProjectile;


	string path = "Prefabs/Projectile";
	string missilePath ="Prefabs/Missile";
	string laserPath = "Prefabs/Laser";

	List<Projectile> _projectileList =new List<Projectile>();

	public List<Projectile> projectileList {
		get {
			// If maxProjectile is 0 the list stays empty, so every access calls LoadResources
			// again, which loads the prefabs but adds nothing.
			if (_projectileList.Count == 0) {
				LoadResources ();
			}
			return _projectileList;
		}
	}
	List<Projectile> _missileList =new List<Projectile>();
	public List<Projectile> missileList {
		get {
			if (_missileList.Count == 0) {
				LoadResources ();
			}
			return _missileList;
		}
	}

	List<Projectile> _laserList =new List<Projectile>();
	public List<Projectile> laserList {
		get {
			if (_laserList.Count == 0) {
				LoadResources ();
			}
			return _laserList;
		}
	}

	
	public void LoadResources(){
		// Only the plain list is checked, because all three lists are filled together in the same
		// loop.
		if (_projectileList.Count > 0) {
			return;
		}
		GameObject prefab = Resources.Load<GameObject> (path);
		GameObject missilePrefab = Resources.Load<GameObject> (missilePath);
		GameObject laserPrefab = Resources.Load<GameObject> (laserPath);
		// Each pass adds one instance to each list, so maxProjectile = 10 leaves every list with
		// 10 entries.
		for (int i = 0; i < maxProjectile; i++){
			GameObject go = UnityEngine.Object.Instantiate<GameObject> (prefab);
			go.transform.SetParent (transform);
			go.transform.localPosition = Vector3.zero;
			go.SetActive (false);
			_projectileList.Add (go.GetComponent<Projectile> ());


			go = UnityEngine.Object.Instantiate<GameObject> (laserPrefab);
			go.transform.SetParent (transform);
			go.transform.localPosition = Vector3.zero;
			go.SetActive (false);
			_laserList.Add (go.GetComponent<Projectile> ());

			go = UnityEngine.Object.Instantiate<GameObject> (missilePrefab);
			go.transform.SetParent (transform);
			go.transform.localPosition = Vector3.zero;
			// Only missile instances get this 180-degree turn about Y, which reverses their
			// forward direction relative to the parent.
			go.transform.localEulerAngles = new Vector3 (0, 180, 0);
			go.SetActive (false);
			_missileList.Add (go.GetComponent<Projectile> ());

		}

	}
}
