// Stand-in for Unity UI Extensions' VRInputModule and SoftMaskScript: they record what they are given.
namespace UnityEngine.UI.Extensions
{
    public class VRInputModule : EventSystems.UIBehaviour
    {
        public static Vector3 cursorPosition;
        public static GameObject targetObject;
        public static void PointerSubmit(GameObject obj) => targetObject = obj;
        public static void PointerEnter(GameObject obj) => targetObject = obj;
        public static void PointerExit(GameObject obj) { if (targetObject == obj) targetObject = null; }
    }

    public class SoftMaskScript : MonoBehaviour { }
}
