/*
 * Root Game state machine controller that gives its child states access to screen effects. Fade,
 * blink and movie-line calls go to the injected LoadingController, and the sector intro goes to
 * the injected InGameStateMachineController. Child states reach it through their root reference,
 * as InGameStateController does for its opening fade.
 */
using Bingo;
using Bingo.Talrorex;
using DG.Tweening;
using UnityEngine;

public class GameStateMachineController : StateMachineController<GameStateMachineModel, GameStateMachineView>
{
    //auto injected
    [Inject]
    public LoadingController loadingController { get; private set; }

    [Inject]
    public InGameStateMachineController inGameStateMachineController { get; private set; }

    [Inject]
    public MainMenuStateMachineController mainMenuStateMachineController { get; private set; }

    public override void Awake()
    {
        base.Awake();
        stateMachine.DebugStack();
    }

    public override void OnMonoStateEnter()
    {
        base.OnMonoStateEnter();
        Debug.Log("On Enter Game");
    }

    /// <summary>
    /// LoadingController.Fade takes the duration before the color, so the arguments are reordered
    /// when forwarded.
    /// </summary>
    public void Fade(float alphaValue, Color imgColor, float time = 0.5f, TweenCallback callback = null)
    {
        loadingController.Fade(alphaValue, time, imgColor, callback);
    }

    public void Blink(float fadeinTime = 0.1f, float fadeoutTime = 0.5f)
    {
        loadingController.Blink(fadeinTime, fadeoutTime);    
    }

    public void HideMovieLine(float time = 1)
    {
        loadingController.HideMovieLine(time);
    }

    public void ShowMovieLine(float time = 0.5f)
    {
        loadingController.ShowMovieLine(time);
    }

    /// <summary>
    /// This goes to the in-game state machine controller, not to the LoadingController.
    /// </summary>
    public void DisplaySectorIntro()
    {
        inGameStateMachineController.DisplaySectorIntro();
    }
}
