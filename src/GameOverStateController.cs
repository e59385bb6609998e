/*
 * Drives the game-over state by reacting to messenger events that show the game-over and continue
 * panels, and to button clicks that restart, return to the menu or continue the run. On entry the
 * view's panel is reset and on exit the view is told to leave. Continuing, whether free, paid with
 * orbs or after an ad, goes through `OnContinueGame`, which flags the current in-game state
 * machine and hides the movie line. While an ad plays the time scale is held at 0, and both ad
 * callbacks set it back to 1.
 */
using Bingo;
using Bingo.Talrorex;
using UnityEngine;
using DG.Tweening;

public class GameOverStateController : StateController<GameOverStateModel, GameOverStateView>
{
    public override void Awake()
    {
        base.Awake();

        Messenger.AddListener(GameEventTags.SHOWGAMEOVERPANEL, OnShowGameOvePanel);

        Messenger.AddListener(GameEventTags.SHOWCONTINUE, OnShowContinuePanel);

        Messenger.AddListener(GameEventTags.ONCONTINUEGAME, OnContinueGame);
    }

    public override void OnMonoStateEnter()
    {
        base.OnMonoStateEnter();

        view.ResetGameOverPanel();

    }

    public override void OnMonoStateSuspend()
    {
        base.OnMonoStateSuspend();
    }

    public override void OnMonoStateExit(bool forced)
    {
        base.OnMonoStateExit(forced);

        view.OnExit();
    }

    public override void OnMonoStateResume()
    {
        base.OnMonoStateResume();
    }

    public override void OnMonoStateUpdate()
    {
        base.OnMonoStateUpdate();
    }
    public void OnShowGameOvePanel(params object[] args)
    {
        view.ShowGameOverPanel(true);

        UpdateMissions();
    }

    public void OnShowContinuePanel(params object[] args)
    {
        // The event must carry a bool as its first argument; no argument throws an index error and
        // any other type throws a cast error.
        view.ShowContinuePanel((bool)args[0]);
    }

    public void OnContinueGame(params object[] args)
    {
        view.ContinueGame();
        (StateMachineController.current as InGameStateMachineController).IsContinue = true;

        (StateMachineController.root as GameStateMachineController).HideMovieLine(1f);
    }

    public void SetSectorTravelled(int sector)
    {
        view.SetSectorTravelled(sector);
    }

    void UpdateMissions()
    {
        // Reports the run's totals from `GameManager` to the mission manager, one check per
        // mission type, each time the game-over panel is shown.
        MonoSingleton<MissionManager>.Instance.CheckMissionCompletion(MissionType.Distance, GameManager.distance);
        MonoSingleton<MissionManager>.Instance.CheckMissionCompletion(MissionType.Orbs, GameManager.orbs);
        MonoSingleton<MissionManager>.Instance.CheckMissionCompletion(MissionType.Sector, GameManager.sector);
        MonoSingleton<MissionManager>.Instance.CheckMissionCompletion(MissionType.Multiplier, GameManager.mulitplier);
        MonoSingleton<MissionManager>.Instance.CheckMissionCompletion(MissionType.Jump, GameManager.jumpCount);
        MonoSingleton<MissionManager>.Instance.CheckMissionCompletion(MissionType.NearMiss, GameManager.nearMiss);
    }

    #region Units

    void OnShowAdComplete()
    {
        // The time scale was set to 0 when the ad started, so it is put back before the run
        // continues or ends.
        Time.timeScale = 1;
        OnContinueGame();
    }

    void OnShowAdFailed()
    {
        Time.timeScale = 1;
        view.EndRun();
    }

    #endregion

    protected override void OnUButtonClicked(uButton btn)
    {
        base.OnUButtonClicked(btn);

        // Cases match the clicked button's GameObject name, so renaming a button in the scene
        // makes its click fall through with no effect.
        switch (btn.name)
        {
            case "ButtonRestart":
                Debug.Log("Restart");
                MonoSingleton<QuestManager>.Instance.StopCurrentQuest();
                // The restart waits for the panel animation to be skipped or finished, then fades
                // to white over half a second and calls `Restart` at the end.
                view.SkipAnimationOrExecute(() => {

                    (StateMachineController.root as GameStateMachineController).Fade(1, Color.white, 0.5f, Restart);
                });

                break;

            case "ButtonMain":
                Debug.Log("Main: " + StateMachineController.root);
                MonoSingleton<QuestManager>.Instance.StopCurrentQuest();
                view.SkipAnimationOrExecute(null);
                Messenger.Send(GameEventTags.MAINMENU);
                // `Invoke` finds the method by its string name, so renaming `BackToMain` breaks
                // this with no compile error.
                Invoke("BackToMain", 0.5f);
                break;
            case "ButtonEndRun":
                view.EndRun();
                // Disabling the button after use stops a second click from repeating the action.
                btn.interactable = false;
                break;
            case "ButtonFree":
                OnContinueGame();
                btn.interactable = false;
                break;
            case "ButtonAds":
                view.StopContinueTimer();
                Time.timeScale = 0;
                BehaviourSingleton<AdsController>.Instance.ShowAds(() => {
                    OnShowAdComplete();
                }, OnShowAdFailed);
                btn.interactable = false;
                break;
            case "ButtonOrbs":
                // 500 orbs are taken from the saved total before the run continues.
                MonoSingleton<DataController>.Instance.playerData.orbCollected -= 500;
                view.StopContinueTimer();
                OnContinueGame();
                btn.interactable = false;
                break;
        }
    }

    void Restart()
    {
        // Pops the current machine's state, and then hides the game-over panel.
        StateMachineController.current.Pop();

        view.ShowGameOverPanel(false);

        // Counts each restart with the ads controller.
        BehaviourSingleton<AdsController>.Instance.IncrementCounter();
    }
    void BackToMain()
    {
        (StateMachineController.root as GameStateMachineController).Fade(1, Color.black, 0.5f, () =>
        {
            (StateMachineController.root as GameStateMachineController).HideMovieLine(0.5f);
            // The root machine is popped only once the half-second fade to black has finished.
            StateMachineController.root.Pop();
        });
    }
}
