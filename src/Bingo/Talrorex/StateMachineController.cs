/*
 * Controller of a state machine, itself a state that can be stacked. Entering makes it current
 * and then pushes the model's initial state; resuming makes it current again; exiting exits its
 * stacked states (forced) and gives current back to its parent. States are found by name among its
 * children: the object's name, or the controller's class name without "Controller". The root
 * (model isRoot) enters itself on Start when the model says activeOnStart and updates the stack
 * every frame.
 */
using System.Collections.Generic;

namespace Bingo.Talrorex {
	public abstract class StateMachineController : StateController, IMonoStateMachine {
		readonly Stack<IMonoState> monoStates = new Stack<IMonoState>();

		StateMachineModel machineModel { get { return (StateMachineModel)stateModel; } }

		public StateMachine stateMachine { get { return (StateMachine)state; } }

		public IMonoState currentMonoState { get { return monoStates.Count > 0 ? monoStates.Peek() : null; } }

		protected override IState CreateState() { return new StateMachine(stateModel.stateName); }

		public override void Awake() {
			base.Awake();
			if (machineModel.isRoot) { root = this; }
		}

		void Start() {
			if (root == this && machineModel.activeOnStart) { state.OnStateEnter(); }
		}

		void Update() {
			if (root == this && state.isActive) { state.OnStateUpdate(); }
		}

		protected override void OnEntered() {
			if (!string.IsNullOrEmpty(machineModel.initialMonoStateName)) { Push(machineModel.initialMonoStateName); }
		}

		public override void OnMonoStateEnter() {
			current = this;
			base.OnMonoStateEnter();
		}

		public override void OnMonoStateResume() {
			current = this;
			base.OnMonoStateResume();
		}

		public override void OnMonoStateExit(bool forced) {
			monoStates.Clear();
			base.OnMonoStateExit(forced);
			current = monoParent as StateMachineController;
		}

		public void Push(IMonoState ms) {
			ms.monoParent = this;
			monoStates.Push(ms);
			stateMachine.Push(ms.OnPush());
		}

		public void Change(IMonoState ms) {
			if (monoStates.Count > 0) { monoStates.Pop(); }
			ms.monoParent = this;
			monoStates.Push(ms);
			stateMachine.Change(ms.OnChange());
		}

		public void Push(string msName) { Push(FindState(msName)); }
		public void Change(string msName) { Change(FindState(msName)); }

		public void Pop() {
			if (monoStates.Count == 0) { return; }
			var ms = monoStates.Pop();
			stateMachine.Pop();
			ms.OnPop();
		}

		IMonoState FindState(string msName) {
			foreach (var ms in GetComponentsInChildren<StateController>(true)) {
				if (ms != this && (ms.name == msName || ms.GetType().Name == msName + "Controller")) { return ms; }
			}
			throw new KeyNotFoundException("No state " + msName + " under " + name);
		}
	}

	public class StateMachineController<TModel, TView> : StateMachineController where TModel : StateMachineModel where TView : StateMachineView {
		TModel _model;
		TView _view;

		public TModel model { get { return _model ?? (_model = Lookup<TModel>()); } }
		public TView view { get { return _view ?? (_view = Lookup<TView>()); } }

		protected override StateModel stateModel { get { return model; } }
		protected override StateView stateView { get { return view; } }
	}
}
