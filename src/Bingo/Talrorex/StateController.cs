/*
 * Controller of a state that a StateMachineController stacks. Its state runs the OnMonoState*
 * hooks, which by default start the view's transitions. When the model says isAllButtonDelegate,
 * every uButton under its view is routed to OnUButtonClicked while the state is active. root is
 * the root machine and current the innermost machine that was entered or resumed last.
 */
namespace Bingo.Talrorex {
	public abstract class StateController : Controller, IMonoState {
		public static StateMachineController root { get; protected set; }
		public static StateMachineController current { get; protected set; }

		IState _state;

		protected abstract StateModel stateModel { get; }
		protected abstract StateView stateView { get; }

		public IState state {
			get {
				if (_state == null) {
					_state = CreateState();
					_state.onEnter = () => { OnMonoStateEnter(); OnEntered(); };
					_state.onSuspend = OnMonoStateSuspend;
					_state.onResume = OnMonoStateResume;
					_state.onUpdate = OnMonoStateUpdate;
					_state.onExit = OnMonoStateExit;
				}
				return _state;
			}
		}

		public IMonoStateMachine monoParent { get; set; }

		protected virtual IState CreateState() { return new State(stateModel.stateName); }

		protected virtual void OnEntered() {
		}

		public override void Awake() {
			base.Awake();
			if (!stateModel.isAllButtonDelegate) { return; }
			foreach (var button in stateView.GetComponentsInChildren<uButton>(true)) {
				if (button.onUClick == null) { button.onUClick = new uButton.uButtonClickedEvent(); }
				button.onUClick.AddListener(OnClicked);
			}
		}

		void OnClicked(uButton button) {
			if (state.isActive) { OnUButtonClicked(button); }
		}

		public IState OnPush() { return state; }
		public IState OnChange() { return state; }
		public void OnPop() { }

		public virtual void OnMonoStateEnter() { stateView.StartTransitionEnter(); }
		public virtual void OnMonoStateSuspend() { stateView.StartTransitionSuspend(); }
		public virtual void OnMonoStateResume() { stateView.StartTransitionResume(); }
		public virtual void OnMonoStateUpdate() { }
		public virtual void OnMonoStateExit(bool forced) { stateView.StartTransitionExit(); }

		protected virtual void OnUButtonClicked(uButton btn) {
		}
	}

	public class StateController<TModel, TView> : StateController where TModel : StateModel where TView : StateView {
		TModel _model;
		TView _view;

		public TModel model { get { return _model ?? (_model = Lookup<TModel>()); } }
		public TView view { get { return _view ?? (_view = Lookup<TView>()); } }

		protected override StateModel stateModel { get { return model; } }
		protected override StateView stateView { get { return view; } }
	}
}
