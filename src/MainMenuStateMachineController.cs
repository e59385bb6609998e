/*
 * Runs the main-menu state machine. It gets its box controller and main-state controller as
 * properties, and it reinitialises the menu box whenever the machine is entered.
 */
using Bingo;
using Bingo.Talrorex;
using UnityEngine;

public class MainMenuStateMachineController : StateMachineController<MainMenuStateMachineModel, MainMenuStateMachineView>
{
	[Inject]
	public MainMenuBoxController mainMenuBoxController
	{
		get;
		private set;
	}

	[Inject]
	public MainStateController mainStateController
	{
		get;
		private set;
	}

	public TerrainController terrainController
	{
		get;
		private set;
	}

	public override void Awake()
	{
		base.Awake();
	}

	public override void OnMonoStateEnter()
	{
		base.OnMonoStateEnter();
		// mainMenuBoxController must already be set here, before the first entry.
		mainMenuBoxController.Initialize();
		Debug.Log("On Enter Main");
	}

	public override void OnMonoStateSuspend()
	{
		base.OnMonoStateSuspend();
	}

	public override void OnMonoStateExit(bool forced)
	{
		base.OnMonoStateExit(forced);
	}
}
