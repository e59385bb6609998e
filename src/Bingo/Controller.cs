/*
 * Base of the controllers in Bingo's model-view-controller split. The typed form finds its model
 * and view on first use (not in Awake, which subclasses may hide): on its own object, else its
 * children (inactive too), else its active parents.
 */
using UnityEngine;

namespace Bingo {
	public class Controller : EMonoBehaviour {
		protected static void InjectProperties(Component target) {
			Bingo.Inject.Injector.InjectProperties(target);
		}

		protected T Lookup<T>() where T : Component {
			return GetComponent<T>() ?? GetComponentInChildren<T>(true) ?? GetComponentInParent<T>();
		}
	}

	public class Controller<TApp> : Controller {
	}

	public class Controller<TApp, TModel, TView> : Controller<TApp> where TModel : Model where TView : View {
		TModel _model;
		TView _view;

		public TModel model { get { return _model ?? (_model = Lookup<TModel>()); } }
		public TView view { get { return _view ?? (_view = Lookup<TView>()); } }
	}
}
