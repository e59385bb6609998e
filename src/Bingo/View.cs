/*
 * Base of the views in Bingo's model-view-controller split; TApp names the application.
 */
namespace Bingo {
	public class View : EMonoBehaviour {
	}

	public class View<TApp> : View {
	}
}
