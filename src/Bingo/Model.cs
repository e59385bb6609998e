/*
 * Base of the models in Bingo's model-view-controller split; TApp names the application.
 */
namespace Bingo {
	public class Model : EMonoBehaviour {
	}

	public class Model<TApp> : Model {
	}
}
