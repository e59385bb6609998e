/*
 * Adds nothing to StateMachineView; it serves as the view type.
 */
using Bingo.Talrorex;

public class InGameStateMachineView : StateMachineView
{
}
