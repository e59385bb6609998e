/*
 * A named state whose hooks run the Action callbacks set on it; active from enter or resume until
 * suspend or exit.
 */
using System;

namespace Bingo {
	public class State : IState {
		public Action onEnter { get; set; }
		public Action onSuspend { get; set; }
		public Action onResume { get; set; }
		public Action onUpdate { get; set; }
		public Action<bool> onExit { get; set; }

		public bool isActive { get; set; }
		public string name { get; private set; }
		public IState parent { get; set; }

		public State(string name) {
			this.name = name;
		}

		public virtual void OnStateEnter() { isActive = true; onEnter?.Invoke(); }
		public virtual void OnStateSuspend() { isActive = false; onSuspend?.Invoke(); }
		public virtual void OnStateResume() { isActive = true; onResume?.Invoke(); }
		public virtual void OnStateUpdate() { onUpdate?.Invoke(); }
		public virtual void OnStateExit(bool forced) { isActive = false; onExit?.Invoke(forced); }
	}
}
