/*
 * Pools boost objects. The first load takes the Boost prefab from Resources and creates
 * maxBoostCount hidden copies under this model. Later loads only hide the copies and park them at
 * (-1000, -1000, -1000).
 */
using Bingo;
using System.Collections.Generic;
using UnityEngine;

public class BoostModel : Model
{
    public int maxBoostCount;

    List<GameObject> _prefabListBoost = new List<GameObject>();

    GameObject _prefabBoost;

    string _pathBoost = "Prefabs/Boost";

    public List<GameObject> prefabList
    {
        get
        {
            // With maxBoostCount 0 the list stays empty, so every read reruns LoadResources, which
            // then only calls Reset.
            if (_prefabListBoost.Count == 0)
            {
                LoadResources();
            }
            return this._prefabListBoost;
        }
    }

    public void LoadResources()
    {
        if (_prefabBoost == null)
        {
            _prefabBoost = Resources.Load<GameObject>(_pathBoost);
            for (int i = 0; i < maxBoostCount; i++)
            {
                GameObject boost = Instantiate(_prefabBoost);
                boost.transform.SetParent(this.transform);
                boost.SetActive(false);
                _prefabListBoost.Add(boost);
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
        for (int i = 0; i < _prefabListBoost.Count; i++)
        {
            GameObject boost = _prefabListBoost[i];
            boost.transform.position = Vector3.one * -1000;
            boost.SetActive(false);
        }
    }
}
