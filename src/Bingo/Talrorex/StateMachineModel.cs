/*
 * Model of a state machine: whether it is the root, whether the root enters itself on Start, and
 * the state it pushes when entered.
 */
namespace Bingo.Talrorex {
	public class StateMachineModel : StateModel {
		public virtual bool isRoot { get { return false; } }

		public virtual bool activeOnStart { get { return false; } }

		public virtual string initialMonoStateName { get { return null; } }
	}
}
