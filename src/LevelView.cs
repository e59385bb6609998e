/*
 * Counts level steps inside a sector and flags the sector complete on every third step. On a
 * sector change it raises the sector number, records the farthest sector reached and fades fog,
 * main light and dome towards the sector colour. LevelController calls OnChangeLevel at each
 * distance threshold, reads and clears isSectorComplete, and forwards the sector-change event to
 * ChangeSector.
 */
using System.Collections;
using UnityEngine;
using Bingo;

public class LevelView : Bingo.View<SonicSurge>
{
    [HideInInspector]
    public bool isSectorComplete;

    [HideInInspector]
    public bool obstacleIsPredefine;
    [HideInInspector]
    public Light mainLight;

    private ObstacleType obstacleType;
    private BoxType boxType;
    private BoxModel boxModel;
    private TextMesh txtLevel;
    private LevelModel levelModel;

    private int obstacleIndex;
    private int levelIndex;
    private int obstacleCount;
    private int levelCount;
    private int initialSector;
    private float radius;

    bool updateOnce;
    bool isInitialized;
    Color32 ambientColor = new Color32(54, 58, 66, 255);

    private Transform shipTransform;
    private TerrainManager terrainManager;
    private InGameStateMachineController ingameController;

    void Awake()
    {
        mainLight = transform.GetChild(0).GetComponent<Light>();
    }

    // Use this for initialization
    void Start()
    {
        ingameController = Bingo.Talrorex.StateMachineController.current as InGameStateMachineController;
    }

    /// <summary>
    /// The first call captures the ship, the terrain manager and the starting sector. Later calls
    /// reset the sector to that start, so each run counts from it again.
    /// </summary>
    public void Initialize(LevelModel model, Transform ship = null)
    {
        if (shipTransform == null)
        {
            shipTransform = ship;
            terrainManager = MonoSingleton<TerrainManager>.Instance;
            initialSector = model.sector;
        }
        levelIndex = 0;
        obstacleIndex = 0;
        obstacleCount = MonoSingleton<TerrainManager>.Instance.maxSector - 1;
        levelCount = 2;
        isSectorComplete = false;

        levelModel = model;
        levelModel.sector = initialSector;
        GameManager.sector = levelModel.sector;

        // The colour index follows obstacleIndex, which starts one below the sector and advances
        // in OnChangeLevel.
        obstacleIndex = levelModel.sector - 1;
        SetLevel(levelModel.sector);

        StopCoroutine("ChangeLevelColor");
        StartCoroutine("ChangeLevelColor");
    }

    public void OnChangeLevel()
    {
        levelIndex++;

        // levelIndex goes 1, 2, 3 and exceeds levelCount 2 on the third call. That completes the
        // sector and resets the count.
        if (levelIndex > levelCount)
        {
            obstacleIndex++;
            levelIndex = 0;
            isSectorComplete = true;
            // Re-arms ChangeSector so it acts once for this completion.
            updateOnce = false;

            // Restarts the game-started flow with orb placement off, which stops the orb coroutine
            // in LevelController.
            Messenger.Send(GameEventTags.ONGAMESTARTED, true, false);
        }
    }

    public void ChangeSector()
    {
        if (!updateOnce)
        {
            updateOnce = true;

            levelModel.sector++;
            GameManager.sector = levelModel.sector;
            SetLevel(levelModel.sector);

            ingameController.DisplaySectorIntro();

            StopCoroutine("ChangeLevelColor");
            StartCoroutine("ChangeLevelColor");

            Messenger.Send(GameEventTags.ONCHANGEPATTERN);
        }
    }

    void UpdateObstacleRadius()
    {
        radius -= 5;
        boxModel.obstacleRadius = radius;
    }

    void SetLevel(int level)
    {
        if (level > MonoSingleton<DataController>.Instance.playerData.farthestSector)
        {
            MonoSingleton<DataController>.Instance.playerData.farthestSector = level;
        }
    }

    /// <summary>
    /// The lerp factor is the elapsed time itself, so from one second on every value equals the
    /// target. The rest of the ten seconds just keeps setting it. The dome uses half the target
    /// colour with alpha forced to 1.
    /// </summary>
    IEnumerator ChangeLevelColor()
    {
        float lerpTime = 10.0f;
        float time = 0.0f;
        Color newColor = levelModel.GetSectorColor(obstacleIndex);
        Color domeNewColor = newColor * 0.5f;
        domeNewColor.a = 1;

        Color domeColor = RenderSettings.fogColor * 0.5f;
        while (time < lerpTime)
        {
            time += Time.deltaTime;
            RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, newColor, time);
            mainLight.color = Color.Lerp(mainLight.color, newColor, time);

            domeColor = Color.Lerp(domeColor, domeNewColor, time);
            terrainManager.ChangeDomeColor(domeColor);

            yield return new WaitForEndOfFrame();
        }
    }


}
