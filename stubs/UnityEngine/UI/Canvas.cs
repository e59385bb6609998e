// Stand-in for Unity's Canvas, CanvasGroup and RenderMode (UnityEngine) and CanvasScaler, GraphicRaycaster (UnityEngine.UI): data only.
namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : EventSystems.UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }

    public class GraphicRaycaster : EventSystems.UIBehaviour { }
}

namespace UnityEngine.Assertions
{
    // Only imported by the game (IntroController); a namespace needs a type to be importable.
    internal static class Assert { }
}
