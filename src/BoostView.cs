/*
 * Hands out boosts from BoostModel's pool in rotation and places them: PlaceBoost activates the
 * oldest boost, moves it to the given position and initializes its Boost component.
 */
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
                // Moving the front boost to the back reuses the longest-idle one; the prefabList
                // read first fills the pool if it is empty.
                GameObject boost = _boostModel.prefabList[0];
                boost.SetActive(true);
                _boostModel.prefabList.Remove(boost);
                _boostModel.prefabList.Add(boost);
                return boost;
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
        GameObject boostGo = GetBoost;
        boostGo.transform.position = startPosition;
        boostGo.GetComponent<Boost>().Initialize();
    }

}
