/*
 * Holds the pool of orb objects. The first LoadResources loads the prefab and creates maxOrbCount
 * inactive copies as children. Each later call only parks every pooled orb at (-1000, -1000,
 * -1000) and deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class OrbModel : Bingo.Model
{

    public List<GameObject> prefabList
    {
        get
        {
            // Reading the list before LoadResources has run fills it on demand.
            if (_prefabListOrb.Count == 0)
            {
                LoadResources();
            }
            return _prefabListOrb;
        }
    }
    List<GameObject> _prefabListOrb = new List<GameObject>();

    public int maxOrbCount;

    GameObject _prefabOrb;
    string _pathOrb = "Prefabs/Orb";
    
    public void LoadResources()
    {
        if (_prefabOrb == null)
        {
            _prefabOrb = Resources.Load<GameObject>(_pathOrb);

            for (int i = 0; i < maxOrbCount; i++)
            {
                GameObject orb = Instantiate(_prefabOrb);
                orb.transform.SetParent(transform);
                orb.SetActive(false);
                _prefabListOrb.Add(orb);
            }
        }
        else
        {
            Reset();
        }
    }

    public void Reset()
    {
        Debug.Log("Reset Orb");
        for (int i = 0; i < _prefabListOrb.Count; i++)
        {
            GameObject orb = _prefabListOrb[i];
            orb.transform.position = Vector3.one * -1000;
            orb.SetActive(false);
        }
    }
}
