using Bingo;
using UnityEngine;


public class BoostView : View
{

    BoostModel _boostModel;

    float _distance = 100;

    public GameObject GetBoost
    {
        get
        {
            if(_boostModel)
            {
                GameObject orbGo = _boostModel.prefabList[0];
                orbGo.SetActive(true);
                _boostModel.prefabList.Remove(orbGo);
                _boostModel.prefabList.Add(orbGo);
                return orbGo;
            }
            return null;
        }
    }

    public void Initialize(BoostModel model)
    {
        _boostModel = model;
    }

    public void PlaceBoost(Vector3 startPosition)
    {
        GameObject orbGo = GetBoost;
        orbGo.transform.position = startPosition;
        orbGo.GetComponent<Boost>().Initialize();
    }

}
