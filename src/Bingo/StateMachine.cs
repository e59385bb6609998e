/*
 * A state holding a stack of states. Push suspends the top and enters the new one; Pop exits the
 * top and resumes the one below; Change exits the top (forced) and enters the new one. Suspend and
 * exit reach the stacked states first (exit forced), resume and update reach them after this one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Bingo {
	public class StateMachine : State {
		readonly Stack<IState> stack = new Stack<IState>();

		public StateMachine(string name) : base(name) {
		}

		public IState current { get { return stack.Count > 0 ? stack.Peek() : null; } }

		public void Push(IState state) {
			current?.OnStateSuspend();
			Enter(state);
		}

		public void Pop() {
			if (stack.Count == 0) { return; }
			stack.Pop().OnStateExit(false);
			current?.OnStateResume();
		}

		public void Change(IState state) {
			if (stack.Count > 0) { stack.Pop().OnStateExit(true); }
			Enter(state);
		}

		void Enter(IState state) {
			state.parent = this;
			stack.Push(state);
			state.OnStateEnter();
		}

		public override void OnStateSuspend() { current?.OnStateSuspend(); base.OnStateSuspend(); }
		public override void OnStateResume() { base.OnStateResume(); current?.OnStateResume(); }
		public override void OnStateUpdate() { base.OnStateUpdate(); current?.OnStateUpdate(); }

		public override void OnStateExit(bool forced) {
			while (stack.Count > 0) { stack.Pop().OnStateExit(true); }
			base.OnStateExit(forced);
		}

		public void DebugStack() {
			Debug.Log("[" + name + "] stack: " + string.Join(" > ", stack.Reverse().Select(s => s.name)));
		}
	}
}
