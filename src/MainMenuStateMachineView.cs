/*
 * Main-menu machine view; it adds nothing to StateMachineView.
 */
using Bingo.Talrorex;

public class MainMenuStateMachineView : StateMachineView
{
}
