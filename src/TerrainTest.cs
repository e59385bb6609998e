/*
 * Keeps a square grid of pattern tiles around the player and recycles edge rows and columns as the
 * player moves, so the grid follows without new instantiation. OnEnable builds the grid once.
 * Update compares the player's position with the centre tile and calls RecyleTerrain, which moves
 * tiles and reorders m_gridTerrain so that index [m_centerIndex][m_centerIndex] always holds the
 * middle tile. A sphere is kept under the player at y = 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainTest : MonoBehaviour {

    public Transform m_player;
    public Transform m_sphere;
    public GameObject pattern;
    private int m_size = 3;

    enum Direction {
        FRONT,
        BACK,
        LEFT,
        RIGHT
    }

    private List<List<GameObject>> m_gridTerrain;
    private GameObject m_terrainPrefab;

    private float m_terrainSize;

    private int m_centerIndex;

    private Object[] terrainAssets;
    private int terrainAssetsCount;

    void Awake() {
        m_gridTerrain = new List<List<GameObject>>();
        m_terrainSize = 2560f;
    }

    void OnEnable() {
        // Guards against rebuilding the grid when the component is re-enabled.
        if (m_gridTerrain.Count > 0) return;
        // Only nonzero multiples of 3 are kept, and anything else falls back to 3.
        m_size = (m_size % 3 == 0 && m_size != 0) ? m_size : 3;
        // Integer division: 3 / 2 = 1, so the loops run from -1 to 1 and build a 3 x 3 grid with
        // its centre at index 1.
        m_centerIndex = Mathf.RoundToInt(m_size / 2);
        for (int row = -m_centerIndex; row < m_centerIndex + 1; row++) {
            List<GameObject> column = new List<GameObject>();
            for (int col = -m_centerIndex; col < m_centerIndex + 1; col++) {
                GameObject terrainObject = Instantiate(pattern);
                terrainAssetsCount++;
                terrainObject.name = "x: " + row + " y: " + col;
                terrainObject.transform.SetParent(transform);

                // The outer index maps to x and the inner index to z. Tile (-1, 1) sits at x =
                // -2560, z = 2560, and both lists stay sorted by increasing position.
                Vector3 pos = new Vector3(row * m_terrainSize, 0, col * m_terrainSize);
                terrainObject.transform.localPosition = pos;

                column.Add(terrainObject);
            }
            m_gridTerrain.Add(column);
        }
    }

    Transform GetCenterTerrain() {
        return m_gridTerrain[m_centerIndex][m_centerIndex].transform;
    }

    void RecyleTerrain(Direction direction) {
        GameObject last = null;
        GameObject first = null;
        switch (direction) {
            case Direction.FRONT:
                // For each x column, the tile with the lowest z (index 0) jumps one tile beyond
                // the highest-z tile and moves to the end of the list, so z order is kept.
                for (int colIndex = 0; colIndex < m_size; colIndex++) {
                    last = m_gridTerrain[colIndex][0];
                    first = m_gridTerrain[colIndex][m_size - 1];
                    last.transform.localPosition = first.transform.localPosition + Vector3.forward * m_terrainSize;
                    m_gridTerrain[colIndex].Remove(last);
                    m_gridTerrain[colIndex].Add(last);
                }
                break;
            case Direction.BACK:
                // Reverse of the front case: the highest-z tile goes one tile behind the lowest-z
                // tile and is inserted at index 0.
                for (int colIndex = 0; colIndex < m_size; colIndex++) {
                    last = m_gridTerrain[colIndex][0];
                    first = m_gridTerrain[colIndex][m_size - 1];
                    first.transform.localPosition = last.transform.localPosition - Vector3.forward * m_terrainSize;
                    m_gridTerrain[colIndex].RemoveAt(m_size - 1);
                    m_gridTerrain[colIndex].Insert(0, first);
                }
                break;
            case Direction.LEFT:
                // The whole highest-x column moves one tile left of the lowest-x column. With
                // columns at x = -2560, 0 and 2560, the last one moves to -5120 and becomes the
                // first list entry.
                List<GameObject> tempLeft = m_gridTerrain[m_size - 1];
                for (int colIndex = 0; colIndex < m_size; colIndex++) {
                    last = m_gridTerrain[0][colIndex];
                    first = m_gridTerrain[m_size - 1][colIndex];
                    first.transform.localPosition = last.transform.localPosition - Vector3.right * m_terrainSize;
                }
                m_gridTerrain.RemoveAt(m_size - 1);
                m_gridTerrain.Insert(0, tempLeft);
                break;
            case Direction.RIGHT:
                // The lowest-x column moves one tile beyond the highest-x column and becomes the
                // last list entry.
                List<GameObject> tempRight = m_gridTerrain[0];
                for (int colIndex = 0; colIndex < m_size; colIndex++) {
                    last = m_gridTerrain[0][colIndex];
                    first = m_gridTerrain[m_size - 1][colIndex];
                    last.transform.localPosition = first.transform.localPosition + Vector3.right * m_terrainSize;
                }
                m_gridTerrain.Remove(m_gridTerrain[0]);
                m_gridTerrain.Add(tempRight);
                break;
            default:
                break;
        }
    }

    // Update is called once per frame
    void Update() {
        // Recycles forward once the player is past a point a third of a tile before the centre
        // tile. With the centre at z = 0, that threshold is -853.3, so a player at 0 triggers one
        // shift and the new threshold becomes 2560 - 853.3 = 1706.7. At most one shift happens per
        // frame.
        if (m_player.transform.position.z > GetCenterTerrain().position.z - m_terrainSize / 3) {
            RecyleTerrain(Direction.FRONT);
        }

        // The side thresholds are half a tile, 1280 units, from the centre tile's x.
        if (m_player.transform.position.x > GetCenterTerrain().position.x + m_terrainSize / 2) {
            RecyleTerrain(Direction.RIGHT);
        }

        if (m_player.transform.position.x < GetCenterTerrain().position.x - m_terrainSize / 2) {
            RecyleTerrain(Direction.LEFT);
        }

        Vector3 sphereTarget = m_player.position;
        sphereTarget.y = 0;
        m_sphere.position = sphereTarget;
    }

}
