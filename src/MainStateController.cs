/*
 * Runs the main-menu state. It starts the menu music and loads settings on entry. On the Play
 * button it fades to white, then pushes the in-game machine. When that machine returns, it
 * rebuilds the menu UI and fades back in. mainBGM doubles as a flag: LoadIngame clears it so the
 * music restarts on resume. The obstacle reset runs on both suspend and exit.
 */
using Bingo;
using Bingo.Talrorex;
using DG.Tweening;
using UnityEngine;

public class MainStateController : StateController<MainStateModel, MainStateView>
{
	private AudioSource mainBGM;

	private MainMenuStateMachineController mainMenuStateMachineController;

	private MainMenuUIController mainMenuUIController;

	private void Start()
	{
		// Found once at Start; OnMonoStateResume depends on it.
		mainMenuUIController = GetComponentInChildren<MainMenuUIController>();
	}

	public override void OnMonoStateEnter()
	{
		base.OnMonoStateEnter();
		// Cached on enter so that suspend, resume and exit can reach the box controller.
		mainMenuStateMachineController = StateMachineController.current as MainMenuStateMachineController;
		AudioManager instance = MonoSingleton<AudioManager>.Instance;
		SettingsController.LoadSettings();
		// The null check stops the music from starting a second time if this state is entered
		// while the music is still held.
		if (mainBGM == null)
		{
			mainBGM = AudioManager.Play("MenuBGM", "BGM", loop: true);
		}
	}

	public override void OnMonoStateUpdate()
	{
		base.OnMonoStateUpdate();
	}

	public override void OnMonoStateSuspend()
	{
		base.OnMonoStateSuspend();
		mainMenuStateMachineController.mainMenuBoxController.ResetObstacle();
	}

	public override void OnMonoStateResume()
	{
		base.OnMonoStateResume();
		if (mainBGM == null)
		{
			mainBGM = AudioManager.Play("MenuBGM", "BGM", loop: true);
		}
		// Rebuilds the view, box, missions and profile for the return from the game, then fades
		// the root overlay out over 0.5 s.
		view.IntroView();
		mainMenuStateMachineController.mainMenuBoxController.Initialize();
		mainMenuUIController.InitializeCurrentMissions();
		mainMenuUIController.InitializeProfile();
		(StateMachineController.root as GameStateMachineController).Fade(0f, Color.black, 0.5f);
	}

	public override void OnMonoStateExit(bool forced)
	{
		base.OnMonoStateExit(forced);
		mainMenuStateMachineController.mainMenuBoxController.ResetObstacle();
	}

	protected override void OnUButtonClicked(uButton btn)
	{
		base.OnUButtonClicked(btn);
		switch (btn.name)
		{
		case "Play":
			Debug.LogWarning("State Machine" + StateMachineController.root.state.name);
			(StateMachineController.root as GameStateMachineController).Fade(1f, Color.white, 0.5f, LoadIngame);
			break;
		}
		Debug.Log(btn);
	}

	public void Initialize()
	{
	}

	private void LoadIngame()
	{
		// The reference is cleared right after the volume fade starts, so the next resume plays
		// the music again from the start.
		MonoSingleton<AudioManager>.Instance.VolumeFade(mainBGM, 0f, 0.5f);
		mainBGM = null;
		StateMachineController.root.Push("InGameStateMachine");
	}

	public void OnReadyForRecording(bool enabled)
	{
		if (enabled)
		{
			Debug.Log("Ready for recording");
		}
	}
}
