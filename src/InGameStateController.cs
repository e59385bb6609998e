/*
 * Runs the in-game state. Initialize resets game data, starts looping background music, registers
 * the quest and mission notifiers, loads the daily missions into the HUD and then fades the screen
 * in to play the intro. Lifecycle hooks pause, stop or rebuild that setup: resuming after game
 * over, or on a fresh start, reinitializes every gameplay controller; resuming from pause restores
 * the HUD and music; resuming a continue revives the ship. The inGameStateMachineController field
 * is captured on entry and read by most later handlers, and most remaining public methods forward
 * HUD and intro requests to the view or the IntroController.
 */
using System;
using Bingo;
using Bingo.Talrorex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InGameStateController : StateController<InGameStateModel, InGameStateView>
{
    [Inject]
    public IntroController introController { get; private set; }

    private InGameStateMachineController inGameStateMachineController;

    /// <summary>
    /// Target values are read from the view on each access rather than cached here.
    /// </summary>
    public float targetDistance
    {
        get { return view.targetDistance; }
    }

    public float targetOrb
    {
        get { return view.targetOrb; }
    }

    public float targetMultiplier
    {
        get { return view.targetMultiplier; }
    }

    public float targetSector
    {
        get { return view.targetSector; }
    }

    public float targetJump
    {
        get { return view.targetJump; }
    }

    public float targetNearMiss
    {
        get { return view.targetNearMiss; }
    }

    private float zOffset;

    private AudioSource ingameBGM;

    public float startTime;
    public float currentTime;

    public float fStartTime;
    public float fCurrentTime;

    public int currentFrame;

    public float continueCounter;

    public override void Awake()
    {
        base.Awake();
    }

    public void Initialize()
    {
        System.GC.Collect();
        view.Initialize();
        introController.Initialize();
        // A new run starts with continueCounter at 0; only the continue branch of
        // OnMonoStateResume sets it to 1.
        continueCounter = 0;

        GameManager.Reset();

        // Music starts only when no source is held, so reinitializing while the track is still
        // referenced keeps it playing instead of starting a second copy. OnMonoStateExit and the
        // game-over resume path clear the reference, so the next call starts a fresh looped track.
        if (ingameBGM == null)
        {
			ingameBGM = AudioManager.Play(MonoSingleton<GameManager>.Instance.GetInGameBGM(), "BGM", loop: true);
        }

        Messenger.AddListener(GameEventTags.ONCOMPLETEDQUEST, OnQuestCompleted);
        Messenger.AddListener(GameEventTags.ONCOMPLETEDMISSION, OnMissionCompleted);

        Debug.Log("ingamestate init");
        // Each daily mission is copied into a local list and handed to the view as a HUD target.
        var missions = new System.Collections.Generic.List<DataMission>();
        missions.AddRange(MonoSingleton<MissionManager>.Instance.GetDailyMissions());
        for (int i = 0; i < missions.Count; i++) view.InitializeTargetMission(missions[i]);
        // FadeOut comes last because its completion callback starts the intro chain that ends in
        // StartGame.
        FadeOut();
        Debug.Log("ingamestate initialized");
    }

    private void FadeOut()
    {
        // Root must be the GameStateMachineController for this cast to work. The screen fades to
        // alpha 0 with a white image over 1 second, then AnimateIntro runs the pre-intro and
        // finally StartGame.
        var gameStateMachineController = root as GameStateMachineController;
        gameStateMachineController.Fade(0, Color.white, 1, AnimateIntro);
    }



    public override void OnMonoStateEnter()
    {
        base.OnMonoStateEnter();
        // Captured here because the resume, exit, pause and button handlers all reach the in-game
        // machine through this field.
        this.inGameStateMachineController = (current as InGameStateMachineController);

        this.inGameStateMachineController.getOffsetOnce = false;
        Debug.Log("On Enter In Game");

        model.time = 0;
    }

    public override void OnMonoStateSuspend()
    {
        base.OnMonoStateSuspend();
        // Pausing rather than stopping lets ResumeBGM continue the same source, and the HUD is
        // hidden with zero fade time.
        if (ingameBGM != null)
        {
            ingameBGM.Pause();
        }
        view.ShowIngamePanel(false, 0f);
    }

    public override void OnMonoStateExit(bool forced)
    {
        base.OnMonoStateExit(forced);

        if (ingameBGM != null)
        {
            ingameBGM.Stop();
            ingameBGM = null;
        }

        // Detaches the ship's Turn handler from tap input, so taps after leaving the state no
        // longer steer the ship.
        inGameStateMachineController.inputController.OnTapDirection -= inGameStateMachineController.shipController.Turn;

        if (inGameStateMachineController.IsGameOver)
        {
            inGameStateMachineController.IsGameOver = false;
        }
    }

    public override void OnMonoStateResume()
    {
        base.OnMonoStateResume();
        // Branches are checked in order: game over, then pause, then continue, and otherwise a
        // full reinit. Game over clears the run flags and the music reference, then rebuilds every
        // controller, which restarts the intro through Initialize.
        if (inGameStateMachineController.IsGameOver)
        {
            //reset to intro
            inGameStateMachineController.IsGameOver = false;
            inGameStateMachineController.getOffsetOnce = false;
            continueCounter = 0f;
            ingameBGM = null;

            view.ShowIngamePanel(false, 0f);

            InitializeControllers();
        }
        else if (inGameStateMachineController.IsPaused)
        {
            inGameStateMachineController.IsPaused = false;

            view.PlaySliderParticle(true);
            view.ShowIngamePanel(true, 1f);

            ResumeBGM();
        }
        else if (inGameStateMachineController.IsContinue)
        {
            // On a continue, the HUD is hidden instantly and the ship resumes without any
            // controller being reinitialized.
            ShowIngame(false, 0f);
            inGameStateMachineController.shipController.OnGameContinue();
            continueCounter = 1f;
        }
        else
        {
            InitializeControllers();
        }
        
    }

    public void ResumeBGM()
    {
        if (ingameBGM != null)
        {
            ingameBGM.UnPause();
        }

        // If there is no source, or it is still not playing after UnPause, a new looped BGM track
        // is requested from AudioManager.
        if (ingameBGM == null || !ingameBGM.isPlaying)
        {
            ingameBGM = AudioManager.Play(MonoSingleton<GameManager>.Instance.GetInGameBGM(), "BGM", loop: true);
        }
    }

    public override void OnMonoStateUpdate()
	{
		base.OnMonoStateUpdate();
	}

	protected override void OnUButtonClicked(uButton btn)
	{
		base.OnUButtonClicked(btn);
		switch (btn.name)
		{
			case "ButtonPause":
                Debug.Log("Pause");
                OnClickBtnPause();
			break;
			case "ButtonTap":
                // The second intro animation calls StartGame when it finishes, and the button is
                // disabled so further taps cannot start it again.
                introController.AnimateIntro2(StartGame);
                btn.interactable = false;

			break;
            case "ButtonJump":
                // The jump happens first, then the count drops and is floored at 0 by the clamp,
                // whose upper bound is the value itself. For example, 1 becomes 0, while 0 becomes
                // -1 and is clamped back to 0.
                inGameStateMachineController.shipController.Jump();
                GameManager.jumpPowerUpCount -= 1;
                GameManager.jumpPowerUpCount = Mathf.Clamp(GameManager.jumpPowerUpCount, 0, GameManager.jumpPowerUpCount);

                view.UpdateJumpCount(GameManager.jumpPowerUpCount);
                break;
        }
	}

	private void OnClickBtnPause()
	{
        view.PlaySliderParticle(false);

        // Pushes PauseState on the active machine and flags the pause so OnMonoStateResume takes
        // its pause branch. It then freezes scaled time with timeScale 0 and broadcasts ONPAUSE
        // with true.
        Bingo.Talrorex.StateMachineController.current.Push("PauseState");
        inGameStateMachineController.IsPaused = true;
        Time.timeScale = 0;

        Messenger.Send<GameEventTags>(GameEventTags.ONPAUSE, new object[] { true });
    }


    /// <summary>
    /// Unity calls this with true when the application pauses and false when it resumes; only a
    /// pause while the in-game machine is active opens the pause flow.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus && inGameStateMachineController.isActive)
        {
            OnClickBtnPause();
        }
    }

    private void InitializeControllers()
	{

        //controllers
        UnityEngine.Camera.main.DOKill(true);
        // DOKill(true) completes and then removes the tweens on the main camera and its transform,
        // so any leftover camera motion ends at its final values before the controllers reset.
        UnityEngine.Camera.main.transform.DOKill(true);

		// Each gameplay controller is reset in this sequence, and Initialize runs last so the fade
		// and intro start only after all of them are reset.
		inGameStateMachineController.shipController.Initialize();
		inGameStateMachineController.boxController.Initialize();
		inGameStateMachineController.levelController.Initialize();
		inGameStateMachineController.terrainController.Initialize();
		inGameStateMachineController.orbController.Initialize();
		inGameStateMachineController.boostController.Initialize();
		inGameStateMachineController.projectileController.Initialize();
		inGameStateMachineController.powerupController.Initialize();

        Initialize();
	}



    //Ingame UI

    public void DisplayDistance(Transform shipTransform, float distance)
	{
		view.DisplayDistance(shipTransform, distance);
	}

	public void DisplayTargetHUD(Vector3 targetPos, bool display)
	{
		view.DisplayTargetHUD(targetPos, display);
	}

	public void UpdateCollectedOrbs()
	{
		view.UpdateCollectedOrbs();
	}

	public void IncreaseMultiplier()
	{
		view.IncreaseMultiplier();
	}

	public void DisplayStatusInfo(PowerupType type)
	{
		view.DisplayStatusInfo(type);
	}

    public void SetIngameRotation(float rotation, int status)
    {
        view.RotateInGamePanel(rotation);
    }

    public void ShowPowerupInfo(PowerupType poweruptype, float duration)
    {
        view.ShowPowerupInfo(poweruptype, duration);
    }

    public void UpdateSectorProgress(float shipDistance, float sectorDistance)
    {
        view.UpdateSectorProgress(shipDistance, sectorDistance);
    }

    public float GetSectorProgressValue()
    {
        return view.GetSectorProgressValue();
    }
    
    public void AnimateOnCompleteSector()
    {
        view.AnimateOnCompleteSector();
    }

    public bool ShowIngame(bool status, float fadeTime)
    {
        return view.ShowIngamePanel(status, fadeTime);
    }


    public void UpdateIngameSectorText(int value)
    {
        view.UpdateIngameSectorText(value);
    }

    public void DisplayEndText(Vector3 pos)
    {
        view.DisplayEndText(pos);
    }

    public void AnimateEndText(bool onShowAnimation)
    {
        view.AnimateEndText(onShowAnimation);
    }

    public void DisplayLastRun(Vector3 pos, float distanceValue)
    {
        view.DisplayLastRun(pos, distanceValue);
    }

    public void AnimateLastRunText(bool onShowAnimation)
    {
        view.AnimateLastRunText(onShowAnimation);
    }

    public void DisplayHighScore(Vector3 pos, float score)
    {
        view.DisplayHighScore(pos, score);
    }

    public void AnimateHighScoreText(bool onShowAnimation)
    {
        view.AnimateHighScoreText(onShowAnimation);
    }

    public void DisplayEnemyScore(Vector3 pos)
    {
        view.DisplayEnemyScore(pos);
    }

    public void ShowShipGhostUI(bool showLastRun, bool showBestRun, Vector3 lastRunPos, Vector3 bestRunPos)
    {
        view.ShowShipGhostUI(showLastRun, showBestRun, lastRunPos, bestRunPos);
    }

    /// <summary>
    /// This is the fade's completion callback; it passes StartGame to the pre-intro so the run
    /// begins when the pre-intro finishes.
    /// </summary>
    private void AnimateIntro()
    {
        introController.AnimatePreIntro(StartGame);
    }

    public void SetIntroSectorText(int sector, float distance)
    {
        introController.SetIntroSectorText(sector, distance);
    }

    public void DisplaySectorIntro(int sector, float distance)
    {
        introController.DisplaySectorIntro(sector, distance);
    }

    public void StartGame()
    {
        // Broadcasts ONGAMESTARTED with the arguments true and false; both intro paths, the
        // pre-intro after the fade and the tap button, end here.
        Messenger.Send<GameEventTags>(GameEventTags.ONGAMESTARTED, new object[] { true, false });
        introController.HideMovieLine();
    }


    #region Game Events

    public bool SetFinalScore(float shipDistance)
    {
        return view.SetFinalScore(shipDistance);
    }

    public void OnQuestCompleted(params object[] args)
    {
        Debug.Log("Show Notifier Quest Completed");
        view.ShowQuestCompleted();
    }

    public void OnMissionCompleted(params object[] args)
    {
        Debug.Log("Show Notifier Mission Completed");
        // args[0] must hold a MissionType and args[1] a boxed float; unboxing any other numeric
        // type, such as an int, throws InvalidCastException.
        view.ShowMissionCompleted((MissionType)args[0], (float)args[1]);
    }

    #endregion
}
