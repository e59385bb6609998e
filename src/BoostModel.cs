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
                GameObject orbGo = Instantiate(_prefabBoost);
                orbGo.transform.SetParent(this.transform);
                orbGo.SetActive(false);
                _prefabListBoost.Add(orbGo);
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
            GameObject orbGo = _prefabListBoost[i];
            orbGo.transform.position = Vector3.one * -1000;
            orbGo.SetActive(false);
        }
    }
}
