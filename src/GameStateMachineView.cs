/*
 * View for the Game state machine; it adds nothing to StateMachineView.
 */
using Bingo.Talrorex;

public class GameStateMachineView : StateMachineView
{

}
