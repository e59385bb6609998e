/*
 * Drives the pause state. On entry it shows the pause view and re-arms the resume button. A button
 * click restarts the run, returns to the main menu, or starts a countdown that pops the pause
 * state. Restart and main menu both stop the current quest, send the pause-record message and fade
 * the screen over 0.5 s before popping states. Resume waits for the view's countdown to finish.
 */
using Bingo;
using Bingo.Talrorex;
using DG.Tweening;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

public class PauseStateController : StateController<PauseStateModel, PauseStateView>
{
    /// <summary>
    /// Ensures only the first ButtonResume press per pause starts a countdown. It is reset on every
    /// state entry.
    /// </summary>
    private bool resumeOnce;

    #region Funtions

    public override void Awake()
    {
        base.Awake();
    }

    public override void OnMonoStateEnter()
    {
        base.OnMonoStateEnter();

        view.OnEnter();

        // Resetting here means a new pause always accepts a resume press, even after an earlier
        // countdown.
        resumeOnce = false;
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

    protected override void OnUButtonClicked(Bingo.Talrorex.uButton btn)
    {
        base.OnUButtonClicked(btn);
        switch (btn.name)
        {
            case "ButtonRestart":
                Debug.Log("Restart");
                QuestManager.Instance.StopCurrentQuest();
                Messenger.Send(RecordEvent.PAUSERECORD);

                (Bingo.Talrorex.StateMachineController.root as GameStateMachineController).Fade(1, Color.white, 0.5f, Restart);
                break;
            case "ButtonMain":
                Debug.Log("Main");
                QuestManager.Instance.StopCurrentQuest();

                Messenger.Send(GameEventTags.MAINMENU);
                Messenger.Send(RecordEvent.PAUSERECORD);
                (Bingo.Talrorex.StateMachineController.current as InGameStateMachineController).IsPaused = false;
                // Pause flag and time scale are restored before the black fade starts. The root
                // pop happens only when that fade completes.
                Time.timeScale = 1;
                (Bingo.Talrorex.StateMachineController.root as GameStateMachineController).Fade(1, Color.black, 0.5f, ()=>{
                    (Bingo.Talrorex.StateMachineController.root as GameStateMachineController).HideMovieLine(0.5f);
                    Bingo.Talrorex.StateMachineController.root.Pop();
                });
                
                break;
            case "ButtonResume":
                Debug.Log("Resume");
                if (resumeOnce == false)
                {
                    resumeOnce = true;
                    // The blur is lifted before the countdown, so the scene is visible while the
                    // numbers play.
                    view.OnExit();
                    view.StartCountDown(Resume);
                }
                break;
            default:

                break;
        }
    }

    /// <summary>
    /// Runs as the countdown sequence's final callback, so play resumes only after the last number
    /// has shown.
    /// </summary>
    private void Resume()
    {
        Bingo.Talrorex.StateMachineController.current.Pop();
        view.SetActive(false);
        Time.timeScale = 1;
        Messenger.Send(GameEventTags.ONPAUSE, false);
    }

    /// <summary>
    /// Marks the run as game over, fades back from white, then pops the current state with time
    /// restored.
    /// </summary>
    private void Restart()
    {
        (Bingo.Talrorex.StateMachineController.current as InGameStateMachineController).IsPaused = false;
        (Bingo.Talrorex.StateMachineController.current as InGameStateMachineController).IsGameOver = true;
        (Bingo.Talrorex.StateMachineController.root as GameStateMachineController).Fade(0, Color.white, 0.5f, null);
        Bingo.Talrorex.StateMachineController.current.Pop();
        Time.timeScale = 1;
    }
    #endregion
}
