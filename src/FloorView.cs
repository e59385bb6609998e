/*
 * Keeps a square grid of floor tiles made from the model's prefab, plus one dome object, under
 * this transform. It slides the grid one tile at a time by moving a whole edge line of tiles to
 * the opposite side instead of instantiating new ones. Initialize depends on Awake having created
 * floorList: the first call instantiates the tiles, and later calls only rename and reposition
 * them. RecyleFloor reorders floorList after each move, so CenterFloorTransform keeps returning
 * the middle tile.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloorView : Bingo.View
{

    #region Unity MonoBehaviour Functions

    private GameObject floorPrefab;
    private GameObject domePrefab;

    /// <summary>
    /// Indexed [column along x][row along z]. Index 0 holds the lowest coordinate on its axis, and
    /// every RecyleFloor case keeps that true.
    /// </summary>
    private List<List<GameObject>> floorList;
    private float floorSize;
    private int centerIndex;
    private int tileSize;

    private GameObject domeGO;
    public GameObject dome
    {
        get { return domeGO; }
    }

    public Transform CenterFloorTransform
    {
        get { return floorList[centerIndex][centerIndex].transform; }
    }

    private void Awake()
    {
        floorList = new List<List<GameObject>>();
    }

    public void Initialize(FloorModel model)
    {
        if (domeGO == null)
        {
            domeGO = Instantiate(model.domePrefab);
            domeGO.transform.SetParent(transform);
        }

        // The x extent of the prefab's world bounds is used as the step on both x and z, so tiles
        // are treated as square.
        floorSize = model.floorPrefab.GetComponent<Renderer>().bounds.size.x;
        // Non-zero multiples of 3 are kept and anything else becomes 3, so 4 gives 3 and 6 gives
        // 6. tileSize / 2 is integer division, so 3 gives centerIndex 1 and 6 gives 3, which makes
        // an even grid span -3..2.
        tileSize = ((model.tileSize % 3 == 0) && model.tileSize != 0) ? model.tileSize : 3;
        centerIndex = Mathf.RoundToInt(tileSize / 2);

        // ResetFloor reuses the existing tiles and expects floorList to already hold tileSize by
        // tileSize of them.
        if (floorList.Count > 0)
            ResetFloor();
        else
            InitFloor(model.floorPrefab);
    }

    private void InitFloor(GameObject prefab)
    {
        for (int i = -centerIndex; i < tileSize - centerIndex; i++)
        {
            List<GameObject> subfloor = new List<GameObject>();

            for (int j = -centerIndex; j < tileSize - centerIndex; j++)
            {
                GameObject floorGO = Instantiate(prefab);
                floorGO.name = "x: " + i + " y: " + j;
                floorGO.transform.SetParent(transform);

                Vector3 pos = new Vector3(i * floorSize, 0, j * floorSize);
                floorGO.transform.localPosition = pos;

                subfloor.Add(floorGO);
            }
            floorList.Add(subfloor);
        }
    }

    private void ResetFloor()
    {
        for (int i = -centerIndex; i < tileSize - centerIndex; i++)
        {
            for (int j = -centerIndex; j < tileSize - centerIndex; j++)
            {
                GameObject floorGO = floorList[i + centerIndex][j + centerIndex];
                floorGO.name = "x: " + i + " y: " + j;
                floorGO.transform.SetParent(transform);

                Vector3 pos = new Vector3(i * floorSize, 0, j * floorSize);
                floorGO.transform.localPosition = pos;
            }
        }
    }

    public void RecyleFloor(Direction direction)
    {
        GameObject floorGO = null;
        GameObject referenceFloorGO = null;

        switch (direction)
        {
            case Direction.Front:
                for (int i = 0; i < tileSize; i++)
                {
                    // Front: the nearest tile of each column jumps one tile past the farthest,
                    // then moves to the end of its column list. Back does the reverse.
                    floorGO = floorList[i][0];
                    referenceFloorGO = floorList[i][tileSize - 1];
                    floorGO.transform.localPosition = referenceFloorGO.transform.localPosition + Vector3.forward * floorSize;

                    floorList[i].Remove(floorGO);
                    floorList[i].Add(floorGO);
                }
                break;

            case Direction.Back:
                for (int i = 0; i < tileSize; i++)
                {
                    floorGO = floorList[i][0];
                    referenceFloorGO = floorList[i][tileSize - 1];
                    referenceFloorGO.transform.localPosition = floorGO.transform.localPosition - Vector3.forward * floorSize;

                    floorList[i].RemoveAt(tileSize - 1);
                    floorList[i].Insert(0, referenceFloorGO);
                }
                break;

            case Direction.Left:
                // Left places the highest-x column one tile left of column 0 and makes it the
                // first list. Right moves column 0 past the last column and appends it.
                List<GameObject> leftSubfloor = floorList[tileSize - 1];

                for (int i = 0; i < tileSize; i++)
                {
                    floorGO = floorList[0][i];
                    referenceFloorGO = floorList[tileSize - 1][i];

                    referenceFloorGO.transform.localPosition = floorGO.transform.localPosition - Vector3.right * floorSize;
                }

                floorList.RemoveAt(tileSize - 1);
                floorList.Insert(0, leftSubfloor);
                break;

            case Direction.Right:
                List<GameObject> rightSubfloor = floorList[0];

                for (int i = 0; i < tileSize; i++)
                {
                    floorGO = floorList[0][i];
                    referenceFloorGO = floorList[tileSize - 1][i];

                    floorGO.transform.localPosition = referenceFloorGO.transform.localPosition + Vector3.right * floorSize;
                }

                floorList.Remove(floorList[0]);
                floorList.Add(rightSubfloor);
                break;
        }
    }
    #endregion
}
