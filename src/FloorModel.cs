/*
 * Holds the floor's tile size, prefabs and pattern list. LoadResources loads from Resources only
 * those prefabs not already assigned.
 */
using System.Collections.Generic;
using Bingo;
using UnityEngine;

public class FloorModel : Model 
{
    public int tileSize;

    public GameObject floorPrefab;
    public GameObject domePrefab;

    public List<GameObject> patterns = new List<GameObject>();

    public void LoadResources()
    {
        if(floorPrefab == null)
        {
            floorPrefab = Resources.Load<GameObject>("Prefabs/Floor");
        }
        if (domePrefab == null)
        {
            domePrefab = Resources.Load<GameObject>("Prefabs/Dome");
        }
    }
}
