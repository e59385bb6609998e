/*
 * Loads the terrain resources once and keeps them as inactive instances under this transform.
 * These are the per-sector pattern prefabs with 12 pooled copies of each, three copies of each
 * entry-point asset, three exit points, the dome, a reference terrain prefab and a blank pattern.
 * LoadResources runs only while dome is null, so the calls from Awake and TerrainController.Start
 * load once, and it sends LoaderStatus.Complete after all pools exist. patternAssets and
 * patternDictionary are built in the same sector order, which lets one id index both. The dome's
 * tint goes through a MaterialPropertyBlock.
 */
using UnityEngine;
using System.Collections.Generic;

public class TerrainManager : MonoSingleton<TerrainManager>
{
    public GameObject dome { get; set; }
    public GameObject terrainPrefab { get; set; }
    public GameObject blankPattern { get; set; }
    public Object[] terrainAssets { get; set; }
    public Object[] entryAssets { get; set; }
    public MaterialPropertyBlock domeMaterial;
    private MeshRenderer domeMesh;

    /// <summary>
    /// Number of SectorN folders loaded, starting at Sector1. LoadPatternData expects patternAssets
    /// to hold this many entries.
    /// </summary>
    public int maxSector = 8;
    public List<PatternData> patternDictionary = new List<PatternData>();
    public List<ObjectPatternData> patternAssets = new List<ObjectPatternData>();

    [HideInInspector]
    public List<GameObject> blankPatterns = new List<GameObject>();
    [HideInInspector]
    public List<List<GameObject>> entryPoints = new List<List<GameObject>>();
    [HideInInspector]
    public List<GameObject> exitPoints = new List<GameObject>();

    /// <summary>
    /// Parking z for every hidden pooled object.
    /// </summary>
    private float initZpos = -2000;

    private void Awake()
    {
        // Resources must load first, because the dome used below is created there, and its first
        // child needs a MeshRenderer.
        Initialize();
        domeMaterial = new MaterialPropertyBlock();
        domeMaterial.SetColor("_TintColor", Color.white);
        domeMesh = dome.transform.GetChild(0).GetComponent<MeshRenderer>();
        domeMesh.SetPropertyBlock(domeMaterial);
    }


    public void Initialize()
    {
        LoadResources();
    }

    private void LoadResources()
    {
        if (dome == null)
        {
            for (int i = 1; i <= maxSector; i++ )
            {
                var data = new ObjectPatternData();
                data.objectData = Resources.LoadAll("WorldEditor/Patterns2/Sector" + i.ToString(), typeof(GameObject));

                patternAssets.Add(data);
            }

            entryAssets = Resources.LoadAll("WorldEditor/EntryPoint/", typeof(GameObject));

            dome = InstantiateObject("Prefabs/Dome");
            dome.transform.localPosition = Vector3.zero;

            // A hidden, instantiated copy of one pattern, kept as the size reference that
            // TerrainController measures.
            terrainPrefab = InstantiateObject("WorldEditor/Patterns2/Sector1/p1_1");
            terrainPrefab.transform.localScale = Vector3.one;
            terrainPrefab.transform.localPosition = new Vector3(0, 0, initZpos);
            terrainPrefab.SetActive(false);

            blankPattern = InstantiateObject("WorldEditor/pBlank");

            // LoadPatternData needs the patternAssets filled above, and the completion message
            // goes out only after all pools exist.
            LoadEntryPoint();
            LoadExitPoint();
            LoadPatternData();
            Bingo.Messenger.Send(LoaderStatus.Complete);
        }
    }

    //To Call Only when needed
    public void ResetPosition()
    {
        for (int i = 0; i < entryPoints.Count; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                entryPoints[i][j].transform.localPosition = new Vector3(0, 0, initZpos);
            }
        }

        for (int i = 0; i < exitPoints.Count; i++)
        {
            exitPoints[i].transform.localPosition = new Vector3(0, 0, initZpos);
        }

        dome.transform.localPosition = Vector3.zero;
        blankPattern.transform.localPosition = new Vector3(0, 0, 2560);
    }

    private void LoadPatternData()
    {
        for (int i = 0; i < maxSector; i++)
        {
            var data = new PatternData();
            data.name = string.Format("Sector{0}", i + 1);
            data.patterns = new List<PatternPool>();

            for (int j = 0; j < patternAssets[i].objectData.Length; j++)
            {
                // Instance count grows as sectors times patterns times 12: eight sectors of ten
                // patterns make 960 instances.
                var subdata = new PatternPool();
                subdata.name = string.Format("Pattern{0}", j + 1);
                subdata.patternPool = new List<GameObject>();

                //Pool of 12 GameObjects for each pattern
                for (int x = 0; x < 12; x++)
                {
                    var copy = Instantiate(patternAssets[i].objectData[j]) as GameObject;
                    copy.transform.SetParent(this.transform);
                    copy.transform.localPosition = new Vector3(0, 0, initZpos);
                    copy.gameObject.SetActive(false);

                    subdata.patternPool.Add(copy);
                }

                data.patterns.Add(subdata);
            }

            patternDictionary.Add(data);
        }
    }

    private void LoadEntryPoint()
    {
        //Obstacle Points
        for (int i = 0; i < entryAssets.Length; i++)
        {
            List<GameObject> sector = new List<GameObject>();

            // Three copies per asset, one for each grid column.
            for (int j = 0; j < 3; j++)
            {
                GameObject go = Instantiate(entryAssets[i]) as GameObject;
                go.transform.SetParent(this.transform);
                go.transform.localPosition = new Vector3(0, 0, initZpos);
                go.SetActive(false);
                sector.Add(go);
            }

            entryPoints.Add(sector);
        }
    }

    private void LoadBlankPatterns()
    {
        for (int i = 0; i < 3; i++)
        {
            GameObject go = InstantiateObject("WorldEditor/pBlank");
            blankPatterns.Add(go);
        }
    }

    private void LoadExitPoint()
    {
        for (int i = 0; i < 3; i++)
        {
            GameObject go = InstantiateObject("WorldEditor/ExitPoint/ExitPoint");
            go.transform.localPosition = new Vector3(0, 0, initZpos);
            go.SetActive(false);
            exitPoints.Add(go);
        }
    }

    private GameObject InstantiateObject(string path)
    {
        var go = Instantiate(Resources.Load<GameObject>(path));
        go.transform.SetParent(this.transform);
        return go;
    }

    /// <summary>
    /// The block is reapplied with SetPropertyBlock after the colour change, because the renderer
    /// uses only the values it was last given.
    /// </summary>
    public void ChangeDomeColor(Color color)
    {
        domeMaterial.SetColor("_TintColor", color);
        domeMesh.SetPropertyBlock(domeMaterial);
    }
}
