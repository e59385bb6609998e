/*
 * View of a state machine.
 */
namespace Bingo.Talrorex {
	public class StateMachineView : StateView {
	}
}
