/*
 * Builds and resets the pool of main-menu obstacles. The first Initialize loads the ObstacleMain
 * prefab, creates maxBoxCount copies under this object parked at local z -2100, and starts the
 * ship's endless bob. Later calls restore the obstacle type and radius and hide the active
 * obstacles.
 */
using Bingo;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class MainMenuBoxModel : Model
{
    public int maxBoxCount;

    public ObstacleType obstacleType;

    public Transform ship;

    bool isInitialized;

    List<GameObject> _obstacleList = new List<GameObject>();

    GameObject obstacle;

    float cachedObstacleRadius;

    public float obstacleRadius = 200;


    public List<GameObject> obstacleList
    {
        get
        {
            // An empty list runs Initialize; once initialized, that only resets, so an empty pool
            // stays empty.
            if (_obstacleList.Count == 0)
            {
                Initialize();
            }
            return this._obstacleList;
        }
    }

    public void Initialize()
    {
        if (!isInitialized)
        {

            obstacle = Resources.Load<GameObject>("Prefabs/ObstacleMain");
            cachedObstacleRadius = obstacleRadius;
            for (int i = 0; i < maxBoxCount; i++)
            {
                GameObject ob = Instantiate(obstacle);
                ob.transform.SetParent(this.transform);
                ob.GetComponent<MainBox>().ship = ship;
                ob.transform.localPosition = new Vector3(0, 0, -2100);
                _obstacleList.Add(ob);
            }

            // With -1 loops in Yoyo mode the ship eases to y 5.25 and back, one second each way,
            // forever; isInitialized keeps it from starting twice.
            ship.DOMoveY(5.25f, 1).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
            isInitialized = true;
        }
        else
        {
            obstacleType = ObstacleType.Box;
            obstacleRadius = cachedObstacleRadius;

            for (int i = 0; i < _obstacleList.Count; i++)
            {
                if (_obstacleList[i].activeSelf)
                {
                    _obstacleList[i].transform.eulerAngles = Vector3.zero;
                    _obstacleList[i].transform.localScale = Vector3.one;
                    _obstacleList[i].GetComponent<MainBox>().startMove = false;
                    // Hides all children; PlaceObstacle turns children 0 and 1 back on when it
                    // relaunches the obstacle.
                    for (int j = 0; j < _obstacleList[i].transform.childCount; j++)
                    {
                        _obstacleList[i].transform.GetChild(j).gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
