/*
 * Marks the Game state as the root machine, active on start, whose first child state is
 * MainMenuStateMachine.
 */
using Bingo.Talrorex;

public class GameStateMachineModel : StateMachineModel
{
    public override string stateName { get { return "Game"; } }

    public override bool isRoot { get { return true; } }

    public override bool activeOnStart { get { return true; } }

    public override string initialMonoStateName { get { return "MainMenuStateMachine"; } }

}
