/*
 * Builds a pool of maxEnemy inactive enemy ships from the Resources prefab under this object's
 * transform. LoadResources does nothing once the list has entries. enemyList loads on first
 * access, so EnemyController can use it even without an explicit LoadResources call.
 */
using System.Collections.Generic;
using Bingo;
using UnityEngine;

public class EnemyModel : Model {
	public int maxEnemy;

	string path = "Prefabs/EnemyShip";

	List<Enemy> _enemyList = new List<Enemy>();

	public List<Enemy> enemyList { get { if(_enemyList.Count == 0) { LoadResources(); }  return _enemyList; } }

	public void LoadResources() {
		if (_enemyList.Count > 0 ) {
			return;
		}

		GameObject enemyShip = Resources.Load<GameObject>(path);

		for (int i = 0; i < this.maxEnemy; i++) {
			GameObject tempEnemyShip = Instantiate(enemyShip);

			// Each ship is parented here at the local origin and deactivated. Enemy.Initialize
			// later sets its world position when it spawns.
			tempEnemyShip.transform.SetParent(this.transform);
			tempEnemyShip.transform.localPosition = Vector3.zero;
			tempEnemyShip.SetActive(false);
			_enemyList.Add(tempEnemyShip.GetComponent<Enemy>());
		}
	}
}
