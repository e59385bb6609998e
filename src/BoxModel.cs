/*
 * Holds the settings boxes are created from: box count, box type, obstacle type, spacing radius
 * and the pooled entry points.
 */
using Bingo;
using System.Collections.Generic;
using UnityEngine;

public class BoxModel : Model
{
    public int maxBoxCount;

    public BoxType type;

    public ObstacleType obstacleType;

    bool isInitialized;

    List<GameObject> _obstacleList = new List<GameObject>();

    GameObject obstacle;

    [HideInInspector]
    public List<GameObject> obstacleEntryList = new List<GameObject>();

    [HideInInspector]
    public GameObject exitPointPrefab { get; protected set; }

    float cachedObstacleRadius;

    public float obstacleRadius = 200;

    int entryPointCount = 10;

    public List<GameObject> obstacleList {
        get
        {
            if (_obstacleList.Count == 0)
            {
                Initialize();
            }
            return this._obstacleList;
        }
    }

    public void Initialize()
    {
        type = BoxType.Default;
        obstacleType = ObstacleType.Box;
        // The first call records the inspector radius; every call restores it and resets the types
        // to Default and Box, so a radius raised from 200 to 350 at runtime goes back to 200.
        if (!isInitialized)
        {
            isInitialized = true;
            cachedObstacleRadius = obstacleRadius;
        }
        obstacleRadius = cachedObstacleRadius;
    }
}
