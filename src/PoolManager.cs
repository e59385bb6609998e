/*
 * Creates 100 box obstacles under a new "Obstacle" object at Start and hands out the list. Awake
 * also caps the frame rate at 60 and registers the first instance as the static one.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour
{
    public static PoolManager instance = null;

    private List <GameObject> m_obstacle;
    private GameObject m_obstaclePrefab;
    private int m_obstacleCount = 100;

    private void Awake()
    {
        Application.targetFrameRate = 60;
        if (instance == null)
        {
            instance = this;
        }
        m_obstacle = new List<GameObject>();
        m_obstaclePrefab = Resources.Load("Prefabs/Box") as GameObject;

    }
    void Start()
    {
        GameObject parent = new GameObject("Obstacle");
        for (int i = 0; i < m_obstacleCount; i++)
        {
            GameObject temp = (GameObject)GameObject.Instantiate(m_obstaclePrefab);
            temp.transform.SetParent(parent.transform);
            m_obstacle.Add(temp);
        }
    }
    /// <summary>
    /// Returns the live list, not a copy. It is empty until Start has run.
    /// </summary>
    public List<GameObject> GetObstacleList()
    {
        return m_obstacle;
    }
}
