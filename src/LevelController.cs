/*
 * Moves a run forward by distance. Each frame it compares the ship's distance with a threshold
 * that keeps growing. Each time the ship passes it, the ship speeds up and the view's level
 * counter moves on, and every third pass completes a sector. On completion it aims the sector end
 * line at the terrain exit point. In FixedUpdate the end line, last-run line and best-score line
 * are pinned just ahead of the ship once the ship is near them. Orbs, boosts and power-ups come
 * from a coroutine that messenger events start and stop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Bingo;
using Bingo.Talrorex;
using DG.Tweening;

public class LevelController : Bingo.Controller<SonicSurge, LevelModel, LevelView>
{
    public float baseSectorDistance { get; set; }

    /// <summary>
    /// Ship distance at which the next level step fires. It starts at model.distanceValue and gains
    /// baseDistance twice per step.
    /// </summary>
    private float distanceValue;
    /// <summary>
    /// Step added to distanceValue. It grows by 1000 at each sector completion.
    /// </summary>
    private float baseDistance;
	/// <summary>
	/// Saved distances loaded in Initialize. A zero last-run or best score turns off its marker.
	/// </summary>
	private float lastRunScore;
	private float lastShipDistance;
	private float distanceBestScore;
    /// <summary>
    /// World z the sector end line aims at: the terrain exit point plus 130.
    /// </summary>
    private float sectorDistance;
    private float cachedSectorDistance;

    private bool gameStarted;
    private bool displayEndLine;
	private bool displayLastRun;
	/// <summary>
	/// Once-per-approach guards, so each line's grow tween and text animation start a single time.
	/// </summary>
	private bool animateEndLineOnce;
	private bool animateLastRunOnce;
	private bool animateHighScoreOnce;
    private bool checkNextLevel;
    private bool checkNextObstacle;
    private bool placeOrbs;

    private BoxController boxController;
    private InGameStateMachineController ingameController;
    private ShipController shipController;
	private DataController dataController;
	private PlayerData playerData;

    /// <summary>
    /// When set, Start registers no listeners. The game-started, orb and sector events then never
    /// reach this controller, so Update stays idle.
    /// </summary>
    public bool noObstacles;

    // Use this for initialization
    void Start()
    {
        if(!noObstacles)
        {
            Messenger.AddListener<GameEventTags>(GameEventTags.ONGAMESTARTED, OnGameStarted);
            Messenger.AddListener<GameEventTags>(GameEventTags.PLACEORBS, OnPlaceOrbs);
            Messenger.AddListener<GameEventTags>(GameEventTags.ONCHANGESECTOR, OnChangeSector);
        }
    }

    /// <summary>
    /// Resets the thresholds from the model and reloads the last-run and best-score distances from
    /// saved player and level data.
    /// </summary>
    public void Initialize()
    {
        distanceValue = model.distanceValue;
        baseDistance = model.distanceValue;

        checkNextLevel = false;
        checkNextObstacle = false;
        animateEndLineOnce = false;

		lastRunScore = 0;
		distanceBestScore = 0;

		ingameController = StateMachineController.current as InGameStateMachineController;

        shipController = ingameController.shipController;
        boxController = ingameController.boxController;

		// DataController
		dataController = MonoSingleton<DataController>.Instance;
		playerData = dataController.playerData;
		lastShipDistance = playerData.shipLastPosition;
		lastRunScore = playerData.lastRunScore;
		distanceBestScore = dataController.levelData.distanceBestScore;

        // Tweens are killed before the reset. Completing a running scale tween afterwards would
        // jump the line back to width 5000.
        KillObjectTween();
        ResetLineIndicator();

        view.Initialize(model, shipController.shipWorld);
    }

    /// <summary>
    /// Passing true completes each running tween before killing it, so the lines land on their end
    /// values. The camera's tweens are killed without completing.
    /// </summary>
    void KillObjectTween()
    {
        model.sectorEndLine.transform.DOKill(true);
		model.LastRunLine.transform.DOKill(true);
		model.HighScoreLine.transform.DOKill(true);
        Camera.main.DOKill();
    }

    /// <summary>
    /// DOScaleX with duration 0 collapses each line to zero width. It stays hidden until a Show
    /// method scales it back to 5000.
    /// </summary>
    void ResetLineIndicator()
    {
        displayEndLine = false;
		animateLastRunOnce = false;
		animateHighScoreOnce = false;
        model.InitEndLine();
        model.sectorEndLine.transform.DOScaleX(0, 0);
		model.LastRunLine.transform.DOScaleX(0, 0);
		model.HighScoreLine.transform.DOScaleX(0, 0);
    }

    void Update()
    {
        if (!gameStarted)
            return;

		playerData.totalTimePlayed += Time.deltaTime;
		GameManager.ingameTimer += Time.deltaTime;

        // Example with a model value of 3000: crossing 3000 sets the next threshold to 9000, and
        // crossing 9000 sets it to 15000. Crossing 15000 completes the sector, raises the step to
        // 4000 and gives 22000.
        if(ingameController.GetShipDistance() >= distanceValue)
        {
            distanceValue += baseDistance;
            view.OnChangeLevel();
            shipController.IncreaseShipSpeed(model.shipSpeedRate);

            // baseDistance grows here before the second addition below, so the new threshold
            // already uses the longer step.
            if (view.isSectorComplete)
            {
                // Cleared at once so this completion is handled a single time.
                view.isSectorComplete = false;
                checkNextLevel = true;

                Messenger.Send(GameEventTags.ONOBSTACLEEXIT);

                sectorDistance = ingameController.terrainController.GetExitPointPosition().z + 130;

                cachedSectorDistance = sectorDistance;
                displayEndLine = true;

                checkNextObstacle = view.obstacleIsPredefine;
                baseDistance += 1000;
            }
            else
            {
                Messenger.Send(GameEventTags.ONOBSTACLEENTRY);
            }

            distanceValue += baseDistance;

        }

        // Runs every frame after start, not just on threshold crossings.
        ingameController.UpdateSectorProgress();
    }

    void FixedUpdate()
    {
        // Markers keep updating while the game has started or ship control is enabled. The method
        // returns early only when both are false.
        if (!gameStarted && !shipController.IsControlEnabled())
            return;

        DisplayEndline();
		DisplayLastRun();
		DisplayHighScore();
    }

    /// <summary>
    /// args[0] is the started flag and args[1] says whether to place orbs. Both are cast unchecked,
    /// so senders must pass two bools. LevelView sends (true, false) at sector completion, which
    /// stops orb placement.
    /// </summary>
    public void OnGameStarted(params object[] args)
    {
        gameStarted = (bool)args[0];

        placeOrbs = (bool)args[1];
        if (placeOrbs)
        {
            PlaceOrbs();
        }
        else
        {
            // A string-named stop only matches coroutines started by name, as PlaceOrbs does.
            StopCoroutine("PlaceOrb");
        }

        if (gameStarted)
        {
            Messenger.Send(GameEventTags.SHOWINGAME, true, 1.0f);
        }
    }

    public void OnPlaceOrbs(params object[] args)
    {
        PlaceOrbs();
    }

    /// <summary>
    /// Hides the end line instantly and re-arms its one-time animation for the next sector.
    /// </summary>
    public void OnChangeSector(params object[] args)
    {
        view.ChangeSector();

        model.sectorEndLine.transform.DOScaleX(0, 0);
        animateEndLineOnce = false;
        displayEndLine = false;
    }

    private void PlaceOrbs()
    {
        // Stopping first keeps at most one PlaceOrb loop running.
        StopCoroutine("PlaceOrb");
        StartCoroutine("PlaceOrb");
        CancelInvoke("UpdateObstacle");
    }

    public int GetCurrentLevel()
    {
        return model.sector;
    }

    /// <summary>
    /// Adds the same term three times: twice baseDistance plus 1100 in sector 1, or plus 200 later.
    /// With baseDistance 3000 in sector 1 this gives 3 × 7100 = 21300.
    /// </summary>
    public float GetSectorDistance()
    {
        float distance = 0;
        float distVal = baseDistance;
        float inc = (model.sector == 1) ? 1100 : 200;
        for (int i = 0; i < 3; i++)
        {
            distance += (distVal * 2) + inc;
        }
        return distance;
    }

    public float GetUpdatedDistance()
    {
        return sectorDistance - ingameController.sectorDistanceOffset - ingameController.shipZoffset;
    }

    /// <summary>
    /// Runs only after a sector completion. From 90% of sectorDistance the line is pinned 500 ahead
    /// of the ship and 200 to its left. Once the ship is within 500 of sectorDistance, display
    /// stops and the end text is hidden. With sectorDistance 20000 the line follows from z 18000
    /// until z passes 19500.
    /// </summary>
    void DisplayEndline()
    {
        if (!displayEndLine)
            return;

        ingameController.DisplayEndText(model.sectorEndLine.transform.position);

        if (ingameController.GetShipTransform().position.z + 500 > sectorDistance)
        {
            displayEndLine = false;
            ingameController.AnimateEndText(false);
        }
        else if(ingameController.GetShipTransform().position.z >= sectorDistance * 0.9f)
        {
            ShowSectorEnd();
            Vector3 pos = model.sectorEndLine.transform.position;
            pos.z = shipController.shipWorld.position.z + 500;
            pos.x = shipController.shipWorld.position.x - 200;
            model.sectorEndLine.transform.position = pos;
        }
    }

    void ShowSectorEnd()
    {
        if (animateEndLineOnce)
            return;

        animateEndLineOnce = true;

        // Freezes the remaining sector distance into the in-game controller once per sector.
        ingameController.sectorDistance = GetUpdatedDistance();
        model.sectorEndLine.transform.DOScaleX(5000, 0.3f);
        ingameController.AnimateEndText(true);
    }

	/// <summary>
	/// Measured by ship distance rather than world z. With lastRunScore 10000 the line follows the
	/// ship from distance 6000 up to 9700, and beyond that its text is hidden on every tick.
	/// </summary>
	void DisplayLastRun()
	{
		if (lastRunScore == 0)
			return;

		ingameController.DisplayLastRun(model.LastRunLine.transform.position, lastRunScore);

		if (ingameController.GetShipDistance() + 300 > lastRunScore)
		{
			ingameController.AnimateLastRunText(false);
		}
	    else if(lastRunScore - ingameController.GetShipDistance() <= 4000)
        {
			ShowLastRun();
	        Vector3 pos = model.LastRunLine.transform.position;
	        pos.z = shipController.shipWorld.position.z + 500;
	        // Keeps the line from passing the saved last ship position.
	        pos.z = Mathf.Clamp(pos.z, 0, lastShipDistance);
	        pos.x = shipController.shipWorld.position.x + 200;
	        model.LastRunLine.transform.position = pos;
        }
	}

	void ShowLastRun() 
	{
		if (animateLastRunOnce)
			return;

		animateLastRunOnce = true;
		model.LastRunLine.transform.DOScaleX(5000, 0.3f);
		ingameController.AnimateLastRunText(true);
	}

	/// <summary>
	/// Same pattern as the last-run line, using the level's best distance. It is clamped to the
	/// player's best ship distance and centred on the ship's x.
	/// </summary>
	void DisplayHighScore()
	{
		if (distanceBestScore == 0)
			return;

		ingameController.DisplayHighScore(model.HighScoreLine.transform.position, distanceBestScore);

		if (ingameController.GetShipDistance() + 300 > distanceBestScore)
		{
			ingameController.AnimateHighScoreText(false);
		}
	    else if(distanceBestScore - ingameController.GetShipDistance() <= 4000)
        {
			ShowHighScore();
	        Vector3 pos = model.HighScoreLine.transform.position;
	        pos.z = shipController.shipWorld.position.z + 500;
	        pos.z = Mathf.Clamp(pos.z, 0, dataController.playerData.shipBestDistance);
	        pos.x = shipController.shipWorld.position.x + 0;
	        model.HighScoreLine.transform.position = pos;
        }
	}

    void ShowHighScore() 
	{
		if (animateHighScoreOnce)
			return;

		animateHighScoreOnce = true;
		model.HighScoreLine.transform.DOScaleX(5000, 0.3f);
		ingameController.AnimateHighScoreText(true);
	}

    /// <summary>
    /// Loops until game over. Integer Random.Range excludes its max, so the wait is 3 or 4 seconds
    /// and 1 or 2 boosts are placed. Boosts and the power-up go 1500 to 2999 ahead of the ship,
    /// within 400 or 300 sideways.
    /// </summary>
    IEnumerator PlaceOrb()
    {
        float xpos = 0;
        while (!ingameController.IsGameOver)
        {
            yield return new WaitForSeconds(Random.Range(3, 5));

            Vector3 playerPos = shipController.shipWorld.position;

            //Top Orbs
            ingameController.orbController.PlaceOrb(new Vector3(playerPos.x, 5, playerPos.z + 600), 30);

            // Boosts			
            int count = Random.Range(1, 3);
            for (int i = 0; i < count; i++)
            {
                xpos = Random.Range(playerPos.x - 400, playerPos.x + 400);
                ingameController.boostController.PlaceBoost(new Vector3(xpos, 0, playerPos.z + Random.Range(1500, 3000)));
            }

            xpos = Random.Range(playerPos.x - 300, playerPos.x + 300);
            ingameController.powerupController.PlacePowerup(new Vector3(xpos, 0, playerPos.z + Random.Range(1500, 3000)));
        }
    }

}
