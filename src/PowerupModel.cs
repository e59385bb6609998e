/*
 * Pools power-up objects the same way the orb model does. The first LoadResources loads the prefab
 * and creates maxPowerupCount inactive children. Each later call parks all of them at (-1000,
 * -1000, -1000) and deactivates them.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerupModel : Bingo.Model
{

    public List<GameObject> prefabList
    {
        get
        {
            // Reading the list before LoadResources has run fills it on demand.
            if (_prefabListPowerup.Count == 0)
            {
                LoadResources();
            }
            return _prefabListPowerup;
        }
    }
    List<GameObject> _prefabListPowerup = new List<GameObject>();

    public int maxPowerupCount;

    GameObject _prefabPowerup;
    string _pathPowerup = "Prefabs/Powerup";
    
    public void LoadResources()
    {
        if (_prefabPowerup == null)
        {
            _prefabPowerup = Resources.Load<GameObject>(_pathPowerup);

            for (int i = 0; i < maxPowerupCount; i++)
            {
                GameObject powerup = Instantiate(_prefabPowerup);
                powerup.transform.SetParent(transform);
                powerup.SetActive(false);
                _prefabListPowerup.Add(powerup);
            }
        }
        else
        {
            Reset();
        }
    }

    public void Reset()
    {
        Debug.Log("Reset powerup");
        for (int i = 0; i < _prefabListPowerup.Count; i++)
        {
            GameObject powerup = _prefabListPowerup[i];
            powerup.transform.position = Vector3.one * -1000;
            powerup.SetActive(false);
        }
    }
}
