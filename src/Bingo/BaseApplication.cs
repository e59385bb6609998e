/*
 * Application root that joins a model, a view and a controller.
 */
namespace Bingo {
	public class BaseApplication<TModel, TView, TController> : EMonoBehaviour
		where TModel : Model where TView : View where TController : Controller {
	}
}
