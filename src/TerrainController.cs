/*
 * Builds a three-by-three grid of pooled terrain patterns ahead of the ship. Each frame it keeps
 * the dome under the ship and moves the rear row or a side column to the opposite edge when the
 * ship passes the centre tile. Patterns come from randIndex, a sector table built once from
 * PatternLevelController's seeded stream; currentSector picks the sector and sectorEntry picks one
 * of its three pools. Messenger events place entry and exit points beyond the far edge, advance or
 * reset sectorEntry, and swap patterns, and they pause recycling briefly through onObstacleEntry
 * and changePattternOnce.
 */
using UnityEngine;
using Bingo;
using Bingo.Talrorex;
using System.Collections;
using System.Collections.Generic;

public class TerrainController : Controller<SonicSurge, TerrainModel, View>
{

    #region Unity MonoBehaviour Functions
    private Transform shipTransform;
    public Transform domeTransform;
    private Transform blankTransform;
    private enum Direction { FRONT, BACK, LEFT, RIGHT };

    public List<PatternIndex> randIndex;

    /// <summary>
    /// Indexed [column along x][row along z]. RecyleTerrain keeps index 0 at the lowest coordinate,
    /// so gridTerrain[centerIndex][centerIndex] stays the middle tile.
    /// </summary>
    private List<List<GameObject>> gridTerrain = new List<List<GameObject>>();
    /// <summary>
    /// Copies only the outer list, so it shares the same column lists as gridTerrain and sees any
    /// reordering inside a column.
    /// </summary>
    private List<List<GameObject>> cachedGridTerrain = new List<List<GameObject>>();
    /// <summary>
    /// Holds the entry points last placed by OnObstacleEntry, ordered left to right like the
    /// columns, so side recycling can shift them with the grid.
    /// </summary>
    private List<GameObject> activeEntryPoint = new List<GameObject>();

    private GameObject terrainPrefab;

    private float terrainSize;
    private int size = 3;
    /// <summary>
    /// Sets the gap before the next front row: 2 after an entry and 4 after an exit. It returns to
    /// 1 after one front recycle, which leaves room for the placed points.
    /// </summary>
    private float sizeOffset = 1f;
    private int centerIndex;
    private int entryCount = 0;
    /// <summary>
    /// Selects one of the three pools in the current sector. Each entry advances it, and an exit
    /// sets it back to 0.
    /// </summary>
    private int sectorEntry = 0;
    private int terrainAssetsCount;
    private int currentSector = 1;

    /// <summary>
    /// Makes SetRandIndex build the table once, so later Initialize calls reseed the stream but
    /// keep the existing table.
    /// </summary>
    private bool getValueOnce = false;
    private bool onObstacleEntry;
    private bool isInitialized;

    private int blockCount = 0;
    private TerrainManager terrainManager;
    /// <summary>
    /// Set by OnChangePattern and cleared about 0.01 seconds later by ResetPattern. Update does no
    /// recycling while it is set.
    /// </summary>
    private bool changePattternOnce = false;

    private void Awake()
    {
        Messenger.AddListener<GameEventTags>(GameEventTags.ONOBSTACLEENTRY, OnObstacleEntry);
        Messenger.AddListener<GameEventTags>(GameEventTags.ONOBSTACLEEXIT, OnObstacleExit);
        Messenger.AddListener<GameEventTags>(GameEventTags.ONCHANGEPATTERN, OnChangePattern);

        terrainManager = TerrainManager.Instance;
    }

    // Use this for initialization
    private void Start()
    {
        terrainManager.Initialize();
    }

    public void Initialize()
    {
        ulong seed = ulong.Parse(PlayerPrefs.GetString("WorldSeed", "0"));
        PatternLevelController.Instance.SetSeed(seed);

        terrainManager.ResetPosition();
        terrainSize = terrainManager.terrainPrefab.GetComponent<Pattern>().floor.GetComponent<Renderer>().bounds.size.x;
        Debug.LogWarning("terrainSize : " + terrainSize);

        sizeOffset = 1f;
        entryCount = 0;
        sectorEntry = 0;
        onObstacleEntry = false;
        isInitialized = false;

        domeTransform = terrainManager.dome.transform;
        blankTransform = terrainManager.blankPattern.transform;
        domeTransform.gameObject.SetActive(true);
        shipTransform = (StateMachineController.current as InGameStateMachineController).shipController.shipWorld;

        currentSector = (StateMachineController.current as InGameStateMachineController).levelController.GetCurrentLevel();

        SetRandIndex();
        SetPattern();

        Debug.Log("Terrain Initialized");
    }

    /// <summary>
    /// Builds 100 sectors of 3 pools, each pool holding a pattern folder id and 3 pattern indices
    /// within that folder. Sectors with their own folder use it, so with 8 folders Sector1..Sector8
    /// use ids 0..7 and later sectors draw an id from the stream. Every draw consumes a stream
    /// value, so changing the loop order or counts changes the whole table for a given seed.
    /// GetRandomValue's repeat avoidance also spans the drawn id and the first index.
    /// </summary>
    private void SetRandIndex()
    {
        if (getValueOnce)
        {
            return;
        }

        getValueOnce = true;

        randIndex = new List<PatternIndex>();

        for (int i = 0; i < 100; i++)
        {
            var data = new PatternIndex();
            data.name = string.Format("Sector{0}", i + 1);
            data.pool = new List<PatternIndexPool>();

            for (int j = 0; j < 3; j++)
            {
                var subdata = new PatternIndexPool();
                subdata.name = string.Format("Pattern{0}", j + 1);

                if (i >= terrainManager.patternAssets.Count)
                {
                    subdata.patternID = PatternLevelController.Instance.GetRandomValue(terrainManager.patternAssets.Count);
                }
                else
                {
                    subdata.patternID = i;
                }

                subdata.index = new List<int>();

                // patternAssets and patternDictionary are filled in the same sector order, so
                // patternID indexes both.
                var totalPatternCount = terrainManager.patternAssets[subdata.patternID].objectData.Length;

                for (int k = 0; k < 3; k++)
                {
                    var pickedPattern = PatternLevelController.Instance.GetRandomValue(totalPatternCount);
                    subdata.index.Add(pickedPattern);
                }

                data.pool.Add(subdata);
            }

            randIndex.Add(data);
        }
    }

    /// <summary>
    /// On later calls, the current tiles and entry points are hidden before a new grid is drawn
    /// from the pools.
    /// </summary>
    private void SetPattern()
    {
        if (gridTerrain.Count == 0)
            SetTerrainGrid();
        else
        {
            ResetTerrainGrid();
            ResetEntryPoint();
        }

        isInitialized = true;
    }

    private void SetTerrainGrid()
    {
        size = ((size % 3 == 0) && size != 0) ? size : 3;
        centerIndex = Mathf.RoundToInt(size / 2);

        // A sector past the table's end is replaced by a random one in 1..100, because
        // Random.Range with ints excludes its upper bound.
        if (currentSector - 1 > randIndex.Count - 1)
        {
            currentSector = Random.Range(1, randIndex.Count + 1);
        }

        int listCount = 0;

        for (int i = -centerIndex; i < centerIndex + 1; i++)
        {
            List<GameObject> subfloor = new List<GameObject>();

            terrainAssetsCount = 0;

            for (int j = -centerIndex; j < centerIndex + 1; j++)
            {
                // --- IMPLEMENTATION FOR RANDOM PATTERN USING POOLING -----

                var randPattern = randIndex[currentSector - 1].pool[sectorEntry].index[terrainAssetsCount];
                // terrainAssetsCount restarts for each column, so every column takes index[0],
                // index[1] and index[2] of the same pool along z. A size above 3 would run past
                // those three indices.
                var id = randIndex[currentSector - 1].pool[sectorEntry].patternID;
                // Takes the first copy in that pattern's pool and rotates it to the back. Copies
                // are reused round-robin, so three columns showing one pattern get three different
                // copies.
                var terrainGO = terrainManager.patternDictionary[id].patterns[randPattern].patternPool[0];

                terrainManager.patternDictionary[id].patterns[randPattern].patternPool.RemoveAt(0);
                terrainManager.patternDictionary[id].patterns[randPattern].patternPool.Add(terrainGO);

                terrainAssetsCount++;

                terrainGO.transform.localScale = Vector3.one;

                // Rows start ahead of the ship: with terrainSize 100, x is -100, 0 and 100, and z
                // is 300, 400 and 500.
                Vector3 pos = new Vector3(i * terrainSize, 0, j * terrainSize + terrainSize * 4);
                terrainGO.transform.localPosition = pos;
                terrainGO.SetActive(true);

                subfloor.Add(terrainGO);
            }
            gridTerrain.Add(subfloor);
            listCount++;
        }

        cachedGridTerrain.Clear();
        cachedGridTerrain.AddRange(gridTerrain);
    }

    /// <summary>
    /// Shows every pooled copy of a sector and hides the copy at the same pattern and pool index in
    /// the previous sector. This assumes the previous sector has at least as many patterns.
    /// </summary>
    private void ActivateSectorPatterns(int sector)
    {
        int x = terrainManager.patternDictionary[sector].patterns.Count;

        for (int i = 0; i < x; i++)
        {
            int y = terrainManager.patternDictionary[sector].patterns[i].patternPool.Count;

            for (int j = 0; j < y; j++)
            {
                terrainManager.patternDictionary[sector].patterns[i].patternPool[j].SetActive(true);

                if (sector - 1 >= 0)
                {
                    terrainManager.patternDictionary[sector - 1].patterns[i].patternPool[j].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Parks the grid tiles at z -2000 and empties gridTerrain, so the next SetPattern goes through
    /// SetTerrainGrid instead of ResetTerrainGrid.
    /// </summary>
    public void Reset()
    {
        if (gridTerrain.Count == 0)
            return;

        for (int i = 0; i < gridTerrain.Count; i++)
        {
            for(int j = 0; j < size; j++)
            {
                gridTerrain[i][j].transform.position = new Vector3(0, 0, -2000f);
            }
        }
        
        gridTerrain.Clear();

        terrainManager.ResetPosition();
        isInitialized = false;
    }

    private void ResetTerrainGrid()
    {
        for (int i = 0; i < gridTerrain.Count; i++)
        {
            for (int j = 0; j < size; j++)
            {
                gridTerrain[i][j].gameObject.SetActive(false);
            }
        }
        
        gridTerrain.Clear();

        SetTerrainGrid();
    }

    public Vector3 GetExitPointPosition()
    {
        return terrainManager.exitPoints[0].transform.position;
    }
    private Transform GetCenterTerrain()
    {
        return gridTerrain[centerIndex][centerIndex].transform;
    }

    private void RecyleTerrain(Direction direction)
    {
        GameObject terrainGO = null;
        GameObject referenceTerrainGO = null;

        switch (direction)
        {
            case Direction.FRONT:

                for (int i = 0; i < size; i++)
                {
                    terrainGO = gridTerrain[i][0];
                    referenceTerrainGO = gridTerrain[i][size - 1];
                    // Example with terrainSize 100: a far row at z 500 and sizeOffset 2 put this
                    // row at 700, leaving z 600 for the entry points placed just before.
                    // sizeOffset then returns to 1.
                    terrainGO.transform.localPosition = referenceTerrainGO.transform.localPosition + Vector3.forward * (terrainSize * sizeOffset);

                    terrainGO.SetActive(true);

                    gridTerrain[i].Remove(terrainGO);
                    gridTerrain[i].Add(terrainGO);
                }

                sizeOffset = 1;
                break;

            case Direction.BACK:

                for (int i = 0; i < size; i++)
                {
                    terrainGO = gridTerrain[i][0];
                    referenceTerrainGO = gridTerrain[i][size - 1];
                    referenceTerrainGO.transform.localPosition = terrainGO.transform.localPosition - Vector3.forward * terrainSize;


                    gridTerrain[i].RemoveAt(size - 1);
                    gridTerrain[i].Insert(0, referenceTerrainGO);
                }
                break;

            case Direction.LEFT:
                List<GameObject> leftTerrain = gridTerrain[size - 1];

                for (int i = 0; i < size; i++)
                {
                    terrainGO = gridTerrain[0][i];
                    referenceTerrainGO = gridTerrain[size - 1][i];

                    referenceTerrainGO.transform.localPosition = terrainGO.transform.localPosition - Vector3.right * terrainSize;
                }

                gridTerrain.RemoveAt(size - 1);
                gridTerrain.Insert(0, leftTerrain);
                break;

            case Direction.RIGHT:
                List<GameObject> rightTerrain = gridTerrain[0];

                for (int i = 0; i < size; i++)
                {
                    terrainGO = gridTerrain[0][i];
                    referenceTerrainGO = gridTerrain[size - 1][i];

                    terrainGO.transform.localPosition = referenceTerrainGO.transform.localPosition + Vector3.right * terrainSize;
                }

                gridTerrain.Remove(gridTerrain[0]);
                gridTerrain.Add(rightTerrain);
                break;
        }
    }

    /// <summary>
    /// Shifts a left-to-right row of objects the way a side recycle shifts the grid, so entry and
    /// exit points stay over their columns. It needs at least size entries and does nothing on an
    /// empty list.
    /// </summary>
    private void RecycleObstaclePoints(Direction direction, ref List<GameObject> gList)
    {
        if (gList.Count == 0)
        {
            return;
        }

        GameObject gameObj = null;
        GameObject referenceGo = null;

        switch (direction)
        {
            case Direction.LEFT:
                gameObj = gList[0];
                referenceGo = gList[size - 1];
                referenceGo.transform.localPosition = gameObj.transform.localPosition - Vector3.right * terrainSize;

                gList.RemoveAt(size - 1);
                gList.Insert(0, referenceGo);
                break;

            case Direction.RIGHT:
                gameObj = gList[0];
                referenceGo = gList[size - 1];
                gameObj.transform.localPosition = referenceGo.transform.localPosition + Vector3.right * terrainSize;

                gList.RemoveAt(0);
                gList.Add(gameObj);
                break;
        }
    }

    /// <summary>
    /// Places the current entry-point set one per column beyond the far row, records it as active,
    /// then advances entryCount (wrapping to 0) and sectorEntry. onObstacleEntry stops Update's
    /// recycling until OnObstacleCallBack runs about 0.01 seconds later. Invoke finds that method
    /// by its name string, so renaming it breaks the call without a compile error.
    /// </summary>
    public void OnObstacleEntry(params object[] args)
    {
        onObstacleEntry = true;

        for (int i = 0; i < size; i++)
        {
            //Get Front Terrain
            GameObject terrainGO = gridTerrain[i][0];
            //Get Reference Terrain
            GameObject referenceTerrainGO = gridTerrain[i][size - 1];

            terrainManager.entryPoints[entryCount][i].transform.localPosition = referenceTerrainGO.transform.localPosition + Vector3.forward * (terrainSize * sizeOffset);
            terrainManager.entryPoints[entryCount][i].SetActive(true);
        }

        activeEntryPoint.Clear();
        activeEntryPoint.AddRange(terrainManager.entryPoints[entryCount]);

        entryCount++;
        sectorEntry++;

        if (entryCount > terrainManager.entryPoints.Count - 1)
        {
            entryCount = 0;
        }
        Invoke("OnObstacleCallBack", 0.01f);

        sizeOffset = 2;
    }

    private void ResetEntryPoint()
    {
        if (activeEntryPoint.Count == 0)
        {
            return;
        }

        for (int i = 0; i < activeEntryPoint.Count; i++)
        {
            activeEntryPoint[i].SetActive(false);
        }
    }

    /// <summary>
    /// Places the three exit points beyond the far row, moves the blank pattern one tile past them,
    /// and returns sectorEntry to the first pool. It pauses recycling with the same flag and
    /// callback as an entry.
    /// </summary>
    public void OnObstacleExit(params object[] args)
    {
        onObstacleEntry = true;

        for (int i = 0; i < size; i++)
        {
            GameObject terrainGO = gridTerrain[i][0];
            GameObject referenceTerrainGO = gridTerrain[i][size - 1];

            terrainManager.exitPoints[i].transform.localPosition = referenceTerrainGO.transform.localPosition + Vector3.forward * (terrainSize * sizeOffset);
            terrainManager.exitPoints[i].SetActive(true);
        }

        var pos = blankTransform.position;
        pos.z = terrainManager.exitPoints[0].transform.localPosition.z + terrainSize;
        blankTransform.position = pos;

        Invoke("OnObstacleCallBack", 0.01f);
        sectorEntry = 0;
        // If sizeOffset was 1 at the exit, with the far row at z 500 and terrainSize 100, the exit
        // points sit at 600 and the blank at 700. The next front row then lands at 900.
        sizeOffset = 4f;
    }

    /// <summary>
    /// Replaces every grid tile with a pooled copy from the current sector and the pool chosen by
    /// sectorEntry, keeping each tile's position. Row j takes index[j], so all columns show the
    /// same three patterns along z. Replaced tiles are hidden and parked at z -2000. Repeat events
    /// are ignored until ResetPattern, invoked by name after 0.01 seconds, clears the flag.
    /// </summary>
    public void OnChangePattern(params object[] args)
    {
        if (changePattternOnce)
            return;

        changePattternOnce = true;
        currentSector = (StateMachineController.current as InGameStateMachineController).levelController.GetCurrentLevel();

        for (int i = 0; i < gridTerrain.Count; i++)
        {
            for (int j = 0; j < size; j++)
            {
                if (currentSector - 1 > randIndex.Count - 1)
                {
                    currentSector = Random.Range(1, randIndex.Count + 1);
                }

                var randPattern = randIndex[currentSector - 1].pool[sectorEntry].index[j];
                var id = randIndex[currentSector - 1].pool[sectorEntry].patternID;
                var terrainGO = terrainManager.patternDictionary[id].patterns[randPattern].patternPool[0];

                terrainManager.patternDictionary[id].patterns[randPattern].patternPool.RemoveAt(0);
                terrainManager.patternDictionary[id].patterns[randPattern].patternPool.Add(terrainGO);

                var pos = gridTerrain[i][j].transform.localPosition;

                gridTerrain[i][j].gameObject.SetActive(false);
                gridTerrain[i][j].transform.localPosition = new Vector3(0, 0, -2000);
                terrainGO.transform.localPosition = pos;
                terrainGO.SetActive(true);

                gridTerrain[i][j] = terrainGO;

            }
        }
        cachedGridTerrain.Clear();
        cachedGridTerrain.AddRange(gridTerrain);
        Invoke("ResetPattern", 0.01f);
    }

    private IEnumerator ChangeNewPattern()
    {
        currentSector = (StateMachineController.current as InGameStateMachineController).levelController.GetCurrentLevel();

        for (int i = 0; i < gridTerrain.Count; i++)
        {
            for (int k = 0; k < size; k++)
            {
                if (currentSector - 1 > randIndex.Count - 1)
                {
                    currentSector = Random.Range(1, randIndex.Count + 1);
                }

                var randPattern = randIndex[currentSector - 1].pool[sectorEntry].index[k];
                var id = randIndex[currentSector - 1].pool[sectorEntry].patternID;
                var terrainGO = terrainManager.patternDictionary[id].patterns[randPattern].patternPool[0];

                terrainManager.patternDictionary[id].patterns[randPattern].patternPool.RemoveAt(0);
                terrainManager.patternDictionary[id].patterns[randPattern].patternPool.Add(terrainGO);

                var pos = gridTerrain[i][k].transform.localPosition;

                gridTerrain[i][k].transform.localPosition = new Vector3(0, 0, -2000);
                gridTerrain[i][k].gameObject.SetActive(false);
                terrainGO.transform.localPosition = pos;
                terrainGO.SetActive(true);

                gridTerrain[i][k] = terrainGO;


                yield return new WaitForEndOfFrame();
            }
        }
        cachedGridTerrain.Clear();
        cachedGridTerrain.AddRange(gridTerrain);

        ResetPattern();
    }

    private void ResetPattern()
    {
        changePattternOnce = false;
    }

    private void OnObstacleCallBack()
    {
        onObstacleEntry = false;
    }

    private void Update()
    {
        if (shipTransform == null || !isInitialized)
            return;

        //Get Ship Pos, Set to Current Dome
        var pos = shipTransform.position;
        pos.y = 0;
        domeTransform.position = pos;

        // The blank pattern follows the ship's x until the ship is 7000 or more units past it on
        // z.
        if (shipTransform.transform.position.z < (blankTransform.position.z + 7000))
        {
            blankTransform.position = new Vector3(shipTransform.position.x, blankTransform.position.y, blankTransform.position.z);
        }

        if (onObstacleEntry)
            return;

        if (changePattternOnce)
            return;

        // A front recycle starts once the ship comes within a third of a tile of the centre row:
        // with the centre at z 400 and terrainSize 300, at any z above 300. Each recycle moves the
        // centre one tile on, so this test fires at most once per frame.
        if (shipTransform.transform.position.z > GetCenterTerrain().position.z - (terrainSize / 3))
        {
            RecyleTerrain(Direction.FRONT);
        }

        // Side recycles trigger once the ship is more than half a tile from the centre column.
        // They also shift the active entry points and the exit points so these stay aligned with
        // the columns.
        if (shipTransform.transform.position.x > (GetCenterTerrain().position.x + (terrainSize / 2)))
        {
            RecyleTerrain(Direction.RIGHT);
            RecycleObstaclePoints(Direction.RIGHT, ref activeEntryPoint);
            RecycleObstaclePoints(Direction.RIGHT, ref terrainManager.exitPoints);
        }

        if (shipTransform.transform.position.x < (GetCenterTerrain().position.x - (terrainSize / 2)))
        {
            RecyleTerrain(Direction.LEFT);
            RecycleObstaclePoints(Direction.LEFT, ref activeEntryPoint);
            RecycleObstaclePoints(Direction.LEFT, ref terrainManager.exitPoints);
        }
    }
    #endregion
}
