/*
 * Names this state machine "InGameMenu", starting in "InGameState".
 */
using Bingo.Talrorex;

public class InGameStateMachineModel : StateMachineModel
{
	public override string stateName => "InGameMenu";

	public override string initialMonoStateName => "InGameState";
}
