/*
 * Names this machine "MainMenu" and starts it in "MainState".
 */
using Bingo.Talrorex;

public class MainMenuStateMachineModel : StateMachineModel
{
	public override string stateName => "MainMenu";

	public override string initialMonoStateName => "MainState";
}
