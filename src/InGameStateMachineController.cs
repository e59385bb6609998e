/*
 * Runs the in-game state: on entry it initializes each injected gameplay controller, registers the
 * ghost ships as replay playback actors, loads a saved best-run film and connects input to the
 * ship. Messenger events drive each run. Showing the game the first time moves the ship to a fixed
 * Z, starts recording the player's ship and, when a best distance exists, starts ghost playback.
 * Game over either pauses recording for a revive or stops it and, on a new best score, saves the
 * film with the world seed. FixedUpdate tweens the ghosts into place and then steps both films
 * each physics tick, while distances everywhere are ship Z minus shipZoffset.
 */
using Bingo;
using Bingo.Talrorex;
using DG.Tweening;
using System.IO;
using UnityEngine;

public class InGameStateMachineController : StateMachineController<InGameStateMachineModel, InGameStateMachineView>
{
	[Inject]
	public TerrainController terrainController
	{
		get;
		private set;
	}

	[Inject]
	public LevelController levelController
	{
		get;
		private set;
	}

	[Inject]
	public InputController inputController
	{
		get;
		private set;
	}

	[Inject]
	public ProjectileController projectileController
	{
		get;
		private set;
	}

	[Inject]
	public EnemyController enemyController
	{
		get;
		private set;
	}

	[Inject]
	public FloorController floorController
	{
		get;
		private set;
	}

	[Inject]
	public BoxController boxController
	{
		get;
		private set;
	}

	[Inject]
	public OrbController orbController
	{
		get;
		private set;
	}

	[Inject]
	public BoostController boostController
	{
		get;
		private set;
	}

	[Inject]
	public PowerupController powerupController
	{
		get;
		private set;
	}

	[Inject]
	public PauseStateController pauseStateController
	{
		get;
		private set;
	}

	[Inject]
	public GameOverStateController gameOverStateController
	{
		get;
		private set;
	}

	[Inject]
	public InGameStateController inGameStateController
	{
		get;
		private set;
	}

	/// <summary>
	/// The recording films hold the latest finished run and the best run; the playback films are
	/// the ones FixedUpdate is stepping, and each is set to null once its playback ends.
	/// </summary>
	public Film recordingLastRunFilm;

	public Film recordingBestRunFilm;

	public Film playbackLastRunFilm;

	public Film playbackBestRunFilm;

	public ReplayRecorder replayLastRunRecorder
	{
		get;
		private set;
	}

	public ReplayRecorder replayBestRunRecorder
	{
		get;
		private set;
	}

	public ReplayShipController replayLastRunShipController
	{
		get;
		private set;
	}

	public ReplayShipController replayBestRunShipController
	{
		get;
		private set;
	}

	public ShipController shipController
	{
		get;
		private set;
	}

	/// <summary>
	/// Seconds added to the playback clock, so the ghosts replay slightly ahead of elapsed time;
	/// the best-run ghost runs a further 0.1 s ahead.
	/// </summary>
	public float ghostTimeGap = 0.5f;

	/// <summary>
	/// World Z the ship and dome are moved to on the first show; it is also copied into shipZoffset
	/// so distance starts at 0.
	/// </summary>
	private float startGhostPosition = 5000f;

	/// <summary>
	/// Playback clock in seconds: set to the tween delay when the ghosts arrive, then advanced by
	/// Time.fixedDeltaTime while playback runs and the game is not paused.
	/// </summary>
	private float currentPlaybackTime;

	private bool isGhostPlayingBack;

	/// <summary>
	/// Latch that keeps OnStartPlayback from restarting the ghost intro; pausing, stopping or
	/// ending recording clears it.
	/// </summary>
	private bool onStartGhostPlayback;

	/// <summary>
	/// One-shot request set by OnStartPlayback and consumed by the next FixedUpdate, which starts
	/// the ghost intro tween.
	/// </summary>
	private bool onLerpReplayShip;

	private bool startGhostPlayback;

	private bool _isGameOver;

	private bool _isPaused;

	private bool _isContinue;

	private bool _isGameStarted;

	private int currentLevel = 1;

	public float sectorDistanceOffset;

	public float endLineOffset;

	public float sectorDistance;

	/// <summary>
	/// Set on the first show and never reset in this class, so InitGhostRecorder runs only once per
	/// component lifetime, not once per state entry.
	/// </summary>
	private bool firstPlay;

	private bool finishedDistanceMission;

	private const string filmTextFilePath = "Data/Film";

	private TextAsset filmTextData;

	private string currentSeed;

	public bool isActive;

	private Film bestRunFilm;

	/// <summary>
	/// Culling mask captured in Awake and restored on each state entry.
	/// </summary>
	private int cameraLayerMask;

	/// <summary>
	/// Latch so the sector-complete animation plays once per sector; it is cleared on each resuming
	/// show.
	/// </summary>
	private bool onUpdateSectorProgress;

	private float shipEndSectorPos;

	private bool showLastRun;

	private bool showBestRun;

	/// <summary>
	/// World Z subtracted from the ship's Z to get travelled distance: 0 after entry,
	/// startGhostPosition after the first show.
	/// </summary>
	public float shipZoffset
	{
		get;
		set;
	}

	/// <summary>
	/// True after the first show in this state entry; it gates the per-frame distance and mission
	/// updates.
	/// </summary>
	public bool getOffsetOnce
	{
		get;
		set;
	}

	public bool onShowSectorInfo
	{
		get;
		set;
	}

	public bool IsGameOver
	{
		get
		{
			return _isGameOver;
		}
		set
		{
			_isGameOver = value;
		}
	}

	public bool IsPaused
	{
		get
		{
			return _isPaused;
		}
		set
		{
			_isPaused = value;
		}
	}

	public bool IsContinue
	{
		get
		{
			return _isContinue;
		}
		set
		{
			_isContinue = value;
		}
	}

	public bool IsGameStarted
	{
		get
		{
			return _isGameStarted;
		}
		set
		{
			_isGameStarted = value;
		}
	}

	public override void Awake()
	{
		base.Awake();
		InjectProperties(this);
		shipController = GetComponentInChildren<ShipController>();
		// The child at index 1 must contain GhostController with these named children; if one is
		// missing, Find returns null and GetComponent throws.
		replayLastRunShipController = transform.GetChild(1).Find("GhostController/LastRunShip").GetComponent<ReplayShipController>();
		replayBestRunShipController = transform.GetChild(1).Find("GhostController/BestShip").GetComponent<ReplayShipController>();
		replayLastRunRecorder = transform.GetChild(1).Find("GhostController/ReplayLastRunRecorder").GetComponent<ReplayRecorder>();
		replayBestRunRecorder = transform.GetChild(1).Find("GhostController/ReplayBestRunRecorder").GetComponent<ReplayRecorder>();
		Messenger.AddListener(GameEventTags.GAMEOVER, OnGameOver);
		Messenger.AddListener(GameEventTags.SHOWINGAME, OnShowIngame);
		Messenger.AddListener(RecordEvent.STARTRECORD, OnStartRecord);
		Messenger.AddListener(RecordEvent.STOPRECORD, OnStopRecord);
		Messenger.AddListener(RecordEvent.STARTPLAYBACK, OnStartPlayback);
		Messenger.AddListener(RecordEvent.STOPPLAYBACK, OnStopPlayback);
		Messenger.AddListener(RecordEvent.PAUSERECORD, OnPauseRecord);
		Messenger.AddListener(RecordEvent.RESUMERECORD, OnResumeRecord);
		// Camera.main must exist when Awake runs.
		cameraLayerMask = Camera.main.cullingMask;
	}

	public override void OnMonoStateEnter()
	{
		base.OnMonoStateEnter();
		isActive = true;
		Camera.main.cullingMask = cameraLayerMask;
		// Ship and world controllers are initialized before sector distance and level are read,
		// and both values are read before SetIntroSectorText uses them.
		shipController.Initialize();
		boxController.Initialize();
		levelController.Initialize();
		terrainController.Initialize();
		orbController.Initialize();
		boostController.Initialize();
		powerupController.Initialize();
		projectileController.Initialize();
		enemyController.Initialize();
		inGameStateController.Initialize();
		getOffsetOnce = false;
		shipZoffset = 0f;
		sectorDistance = levelController.GetSectorDistance();
		currentLevel = levelController.GetCurrentLevel();
		SetIntroSectorText();
		// The "ShipR" and "ShipT" names match the actors OnStartRecord records, so a film's tracks
		// drive the ghost ship root and its child.
		replayLastRunRecorder.AddPlaybackActor("ShipR", replayLastRunShipController.shipTransform, false, false, false);
		replayLastRunRecorder.AddPlaybackActor("ShipT", replayLastRunShipController.shipChildTransform, true, false, false);
		replayBestRunRecorder.AddPlaybackActor("ShipR", replayBestRunShipController.shipTransform, false, false, false);
		replayBestRunRecorder.AddPlaybackActor("ShipT", replayBestRunShipController.shipChildTransform, true, false, false);
		// The playback actors must be registered before a film is imported and later played.
		LoadGhostData();
		finishedDistanceMission = false;
		inputController.OnTapDirection += shipController.Turn;
		inputController.OnShipTurning += shipController.StopTurn;
	}

	public override void OnMonoStateUpdate()
	{
		base.OnMonoStateUpdate();
		// No updates happen before the first show or after a final game over.
		if (getOffsetOnce && !IsGameOver)
		{
			inGameStateController.DisplayDistance(GetShipTransform(), GetShipDistance());
			projectileController.UpdatePosition(shipController.shipLocal.position);
			GameManager.distance = GetShipDistance();
			// A targetDistance of 0 disables the mission. Example: with a target of 1000, the
			// event is sent on the first frame the distance reaches 1000 and never again in this
			// entry.
			if (GameManager.distance >= inGameStateController.targetDistance && inGameStateController.targetDistance != 0f && !finishedDistanceMission)
			{
				Messenger.Send(GameEventTags.ONCOMPLETEDMISSION, MissionType.Distance, GameManager.distance);
				finishedDistanceMission = true;
			}
		}
	}

	public override void OnMonoStateExit(bool forced)
	{
		base.OnMonoStateExit(forced);
	}

	public override void OnMonoStateSuspend()
	{
		base.OnMonoStateSuspend();
	}

	public override void OnMonoStateResume()
	{
		base.OnMonoStateResume();
	}

	private void OnGameOver(params object[] args)
	{
		isActive = false;
		// args[0] must be a boxed bool, or the cast throws.
		bool isReviving = (bool)args[0];
		enemyController.SpawnEnemy(false);
		// On a revive, only recording is paused and the game-over state is pushed; score, film and
		// flags stay untouched so the run can continue.
		if (isReviving)
		{
			OnPauseRecord();
			StateMachineController.current.Push("GameOverState");
			return;
		}
		bool isNewBestScore = inGameStateController.SetFinalScore(shipController.shipWorld.position.z);
		MonoSingleton<DataController>.Instance.playerData.shipDestroyed += enemyController.killedEnemyCount;
		gameOverStateController.SetSectorTravelled(levelController.GetCurrentLevel());
		_isGameOver = true;
		replayBestRunShipController.Reset();
		replayLastRunShipController.Reset();
		GameManager.sector = levelController.GetCurrentLevel();
		// OnStopRecord only stops and keeps the film while IsRecording is true, so a recording
		// paused by an earlier revive is resumed first. isNewBestScore is passed as its args[0].
		OnResumeRecord();
		OnStopRecord(isNewBestScore);
	}

	private void OnShowIngame(params object[] args)
	{
		bool showIngame = (bool)args[0];
		// The unboxing cast requires args[1] to be a boxed float exactly; a boxed int or double
		// throws.
		float timeScale = (float)args[1];
		bool doNotResume = inGameStateController.ShowIngame(showIngame, timeScale);
		// First show of this entry: ship and dome are placed at startGhostPosition and shipZoffset
		// takes the same value. Example: ship Z 5000 gives distance 0, and Z 5250 gives 250.
		if (!getOffsetOnce && showIngame)
		{
			MonoSingleton<QuestManager>.Instance.PlayCurrentQuest();
			getOffsetOnce = true;
			onLerpReplayShip = false;
			isGhostPlayingBack = false;
			Vector3 position = shipController.shipWorld.position;
			position.z = startGhostPosition;
			shipController.shipWorld.position = position;
			Vector3 domePosition = terrainController.domeTransform.position;
			domePosition.z = startGhostPosition;
			terrainController.domeTransform.localPosition = domePosition;
			shipZoffset = startGhostPosition;
			endLineOffset = 0f;
			if (!firstPlay)
			{
				firstPlay = true;
				InitGhostRecorder();
			}
			// Both ghosts start at the ship's position; FixedUpdate later moves them into their
			// intro places.
			replayBestRunShipController.shipTransform.position = position;
			replayLastRunShipController.shipTransform.position = position;
			Messenger.Send(GameEventTags.PLACEORBS, true);
			// Ghosts appear only if a best distance was ever saved; otherwise control is enabled
			// at once. OnStartPlayback reads only the second argument, the best-run film, and
			// enables control itself when that film is null.
			if (MonoSingleton<DataController>.Instance.playerData.shipBestDistance > 0f)
			{
				OnStartPlayback(recordingLastRunFilm, recordingBestRunFilm);
			}
			else
			{
				shipController.EnableControl();
			}
			OnStartRecord();
			if (MonoSingleton<DailyRewardManager>.Instance.useBooster)
			{
				shipController.PlayHeadStart();
			}
		}
		else if (showIngame)
		{
			startGhostPlayback = false;
		}
		// Every show that resumes play, and is not a continue, starts a new sector leg. Example:
		// at distance 1200, sectorDistanceOffset becomes 1200 and endLineOffset becomes 1700.
		if (showIngame && !doNotResume && !IsContinue)
		{
			onShowSectorInfo = false;
			enemyController.SpawnEnemy(true);
			sectorDistanceOffset = GetShipDistance();
			endLineOffset = sectorDistanceOffset + 500f;
			sectorDistance = levelController.GetSectorDistance();
			onUpdateSectorProgress = false;
			// Invoke waits 1 second of scaled time before comparing the sector with the mission
			// target.
			Invoke("CheckSectorMission", 1f);
		}
	}

	private void CheckSectorMission()
	{
		if (GameManager.sector == inGameStateController.targetSector)
		{
			Messenger.Send(GameEventTags.ONCOMPLETEDMISSION, MissionType.Sector, GameManager.sector);
		}
	}

	public float GetShipDistance()
	{
		float distance = shipController.shipWorld.position.z - shipZoffset;
		// Clamping to [0, distance] keeps only the lower bound. Example: Z 4990 with offset 5000
		// gives -10, which becomes 0.
		distance = Mathf.Clamp(distance, 0f, distance);
		return distance;
	}

	public Transform GetShipTransform()
	{
		return shipController.shipWorld;
	}

	public void UpdateCollectedOrbs()
	{
		inGameStateController.UpdateCollectedOrbs();
	}

	public void SetIntroSectorText()
	{
		inGameStateController.SetIntroSectorText(currentLevel, sectorDistance);
	}

	public void DisplaySectorIntro()
	{
		currentLevel = levelController.GetCurrentLevel();
		inGameStateController.DisplaySectorIntro(currentLevel, levelController.GetSectorDistance());
		inGameStateController.UpdateIngameSectorText(currentLevel);
		onShowSectorInfo = true;
		enemyController.SpawnEnemy(false);
	}

	public void DisplayStatusInfo(PowerupType type)
	{
		inGameStateController.DisplayStatusInfo(type);
	}

	public void DisplayEndText(Vector3 pos)
	{
		inGameStateController.DisplayEndText(pos);
	}

	public void AnimateEndText(bool onShowAnimation)
	{
		inGameStateController.AnimateEndText(onShowAnimation);
	}

	public void DisplayLastRun(Vector3 pos, float distanceValue)
	{
		inGameStateController.DisplayLastRun(pos, distanceValue);
	}

	public void AnimateLastRunText(bool onShowAnimation)
	{
		inGameStateController.AnimateLastRunText(onShowAnimation);
	}

	public void DisplayHighScore(Vector3 pos, float score)
	{
		inGameStateController.DisplayHighScore(pos, score);
	}

	public void AnimateHighScoreText(bool onShowAnimation)
	{
		inGameStateController.AnimateHighScoreText(onShowAnimation);
	}

	public void UpdateSectorProgress()
	{
		if (shipController.IsControlEnabled())
		{
			// Progress is measured from where the current sector leg began. Example: offset 1200,
			// sectorDistance 800 and distance 2000 give 800/800 = 1, which triggers the completion
			// animation once. A sectorDistance of 0 gives infinity and triggers it at once, unless
			// the numerator is also 0.
			float shipDistance = GetShipDistance() - sectorDistanceOffset;
			inGameStateController.UpdateSectorProgress(shipDistance, sectorDistance);
			if (shipDistance / sectorDistance >= 1f && !onUpdateSectorProgress)
			{
				onUpdateSectorProgress = true;
				shipEndSectorPos = GetShipDistance();
				inGameStateController.AnimateOnCompleteSector();
			}
		}
	}

	private void LoadGhostData()
	{
		// Film.txt holds the film JSON followed by the 16-character seed suffix that OnStopRecord
		// appends.
		string filmPath = Application.persistentDataPath + "/Film.txt";
		string filmText = null;
		// The "WorldSeed" pref is parsed as a ulong and formatted as 16 zero-padded uppercase hex
		// digits. Example: "255" becomes "00000000000000FF".
		currentSeed = ulong.Parse(PlayerPrefs.GetString("WorldSeed", "0")).ToString("X16");
		if (!File.Exists(filmPath))
		{
			// A missing file is created empty and treated as no best run.
			File.Create(filmPath).Dispose();
			filmText = string.Empty;
		}
		else
		{
			filmText = File.ReadAllText(filmPath);
		}
		if (string.IsNullOrEmpty(filmText.Trim()))
		{
			bestRunFilm = null;
			return;
		}
		string filmSeed = filmText.Substring(filmText.Length - 16, 16);
		// The film is imported only if the seed suffix matches the current world seed.
		if (filmSeed.Equals(currentSeed))
		{
			string json = filmText.Substring(0, filmText.Length - 16);
			bestRunFilm = replayBestRunRecorder.ImportFilmFromJSON(json);
		}
	}

	private void InitGhostRecorder()
	{
		// The loaded best run becomes the film handed to playback on the first show; both ghosts
		// are hidden until the intro tween reveals them.
		recordingBestRunFilm = bestRunFilm;
		replayBestRunShipController.shipChildTransform.gameObject.SetActive(false);
		replayLastRunShipController.shipChildTransform.gameObject.SetActive(false);
		playbackLastRunFilm = null;
		playbackBestRunFilm = null;
		recordingLastRunFilm = null;
	}

	private void FixedUpdate()
	{
		// Example with the ship at Z 5000: both ghosts start at 4990. The best-run ghost moves to
		// 5490. The last-run ghost moves to 5390 when a last-run film exists; otherwise its target
		// stays at 4990.
		if (onLerpReplayShip)
		{
			onLerpReplayShip = false;
			Vector3 position = shipController.shipWorld.position;
			position.z -= 10f;
			Vector3 initReplayLastRunPos = position;
			Vector3 initReplayBestRunPos = position;
			float delay = 0.5f;
			if (playbackBestRunFilm != null)
			{
				InitPlaybackShips(replayBestRunShipController, position);
				showBestRun = true;
			}
			if (playbackLastRunFilm != null)
			{
				InitPlaybackShips(replayLastRunShipController, position);
				showLastRun = true;
			}
			else
			{
				playbackLastRunFilm = null;
			}
			position.z += 500f;
			initReplayBestRunPos = position;
			position.z -= ((playbackLastRunFilm != null) ? 100f : 500f);
			initReplayLastRunPos = position;
			// Both moves take 0.5 s with InSine easing. Only after they finish does the clock
			// start at 0.5 s, playback begin and the player get control.
			DOTween.Sequence().Append(replayBestRunShipController.shipTransform.DOMove(initReplayBestRunPos, delay).SetEase(Ease.InSine)).Join(replayLastRunShipController.shipTransform.DOMove(initReplayLastRunPos, delay).SetEase(Ease.InSine)).AppendCallback(delegate
			{
				currentPlaybackTime = delay;
				isGhostPlayingBack = true;
				shipController.EnableControl();
			});
		}
		// On each fixed tick the ghost UI markers are updated from the ghosts' current positions.
		if (isGhostPlayingBack && !IsPaused)
		{
			currentPlaybackTime += Time.fixedDeltaTime;
			inGameStateController.ShowShipGhostUI(showLastRun, showBestRun, replayLastRunShipController.shipTransform.position, replayBestRunShipController.shipTransform.position);
			if (playbackLastRunFilm != null)
			{
				// Example: clock 2.0 s with gap 0.5 s plays the last run at 2.5 s and the best run
				// at 2.6 s.
				replayLastRunRecorder.PlayAt(playbackLastRunFilm, currentPlaybackTime + ghostTimeGap, true);
				// Clearing the film stops further PlayAt calls, so each ghost explodes only once.
				if (isPlayBackEnded(playbackLastRunFilm))
				{
					playbackLastRunFilm = null;
					replayLastRunShipController.PlayExplosion();
				}
			}
			if (playbackBestRunFilm != null)
			{
				replayBestRunRecorder.PlayAt(playbackBestRunFilm, currentPlaybackTime + ghostTimeGap + 0.1f, true);
				if (isPlayBackEnded(playbackBestRunFilm))
				{
					playbackBestRunFilm = null;
					replayBestRunShipController.PlayExplosion();
				}
			}
		}
	}

	/// <summary>
	/// The ghost is placed, turned 180 degrees about Y and shown.
	/// </summary>
	private void InitPlaybackShips(ReplayShipController controller, Vector3 initPos)
	{
		controller.shipTransform.position = initPos;
		controller.shipChildTransform.localEulerAngles = new Vector3(0f, 180f, 0f);
		controller.shipChildTransform.gameObject.SetActive(true);
	}

	private Vector3 InitPlayBack(ReplayRecorder recorder, ReplayShipController controller, Film film, Vector3 initPos, float delay, float timeGapOffset = 0f)
	{
		Film.TransformInfo info;
		recorder.GetTransformInfoAt(playbackBestRunFilm, "ShipR", 0.1f, out info);
		controller.shipTransform.position = initPos;
		controller.shipChildTransform.localEulerAngles = new Vector3(0f, 180f, 0f);
		recorder.GetTransformInfoAt(film, "ShipR", delay + timeGapOffset + 0.1f, out info);
		controller.shipChildTransform.gameObject.SetActive(true);
		return info.position;
	}

	private bool isPlayBackEnded(Film playBackFilm)
	{
		// Example: a 30 s film counts as ended once the clock reaches 29.98 s.
		if (currentPlaybackTime >= playBackFilm.Duration - 0.02f)
		{
			return true;
		}
		return false;
	}

	private void OnStartRecord(params object[] args)
	{
		// Recording starts only if none is in progress. The best-run recorder gets the same actors
		// but is not started; in this class it only exports and imports films.
		if (!replayLastRunRecorder.IsRecording)
		{
			recordingLastRunFilm = null;
			replayLastRunRecorder.AddActor("ShipT", shipController.view.shipTransform, true, true, true);
			replayLastRunRecorder.AddActor("ShipR", shipController.view.shipRigidBody.transform, false, true, true);
			replayLastRunRecorder.StartRecording();
			replayBestRunRecorder.AddActor("ShipT", shipController.view.shipTransform, true, true, true);
			replayBestRunRecorder.AddActor("ShipR", shipController.view.shipRigidBody.transform, false, true, true);
		}
	}

	private void OnStopRecord(params object[] args)
	{
		// args[0] must be a boxed bool, or the cast throws.
		bool isNewBestScore = (bool)args[0];
		if (replayLastRunRecorder.IsRecording)
		{
			recordingLastRunFilm = replayLastRunRecorder.StopRecording();
			// The run just recorded becomes the last-run ghost for the next run.
			playbackLastRunFilm = recordingLastRunFilm;
			if (isNewBestScore)
			{
				recordingBestRunFilm = recordingLastRunFilm;
				string filmText = replayBestRunRecorder.ExportFilmAsJSON(recordingBestRunFilm);
				// The seed is appended after the JSON so LoadGhostData can split off the last 16
				// characters.
				filmText += currentSeed;
				File.WriteAllText(Application.persistentDataPath + "/Film.txt", filmText);
			}
		}
		isGhostPlayingBack = false;
		onStartGhostPlayback = false;
	}

	private void OnPauseRecord(params object[] args)
	{
		if (replayLastRunRecorder.IsRecording)
		{
			replayLastRunRecorder.PauseRecording();
		}
		// Both flags are cleared, so FixedUpdate stops advancing ghosts and OnStartPlayback may
		// start the intro again.
		isGhostPlayingBack = false;
		onStartGhostPlayback = false;
	}

	private void OnResumeRecord(params object[] args)
	{
		if (!replayLastRunRecorder.IsRecording)
		{
			replayLastRunRecorder.ResumeRecording();
		}
		// Resuming restarts ghost stepping; FixedUpdate skips any film already null.
		isGhostPlayingBack = true;
		onStartGhostPlayback = true;
	}

	private void OnStartPlayback(params object[] args)
	{
		// Only args[1] is read, so at least two arguments are needed.
		playbackBestRunFilm = args[1] as Film;
		if (!onStartGhostPlayback && playbackBestRunFilm != null)
		{
			currentPlaybackTime = 0f;
			onStartGhostPlayback = true;
			onLerpReplayShip = true;
			replayBestRunShipController.ResetTrail(false);
			replayLastRunShipController.ResetTrail(false);
		}
		else
		{
			shipController.EnableControl();
		}
	}

	private void OnStopPlayback(params object[] args)
	{
		// This only clears flags; the ghost films and positions stay as they are.
		if (onStartGhostPlayback)
		{
			isGhostPlayingBack = false;
			onStartGhostPlayback = false;
		}
	}
}
