// Stand-in for Unity's renderers, materials, lights, RenderSettings, TextMesh, AnimationCurve, GL, Gizmos and GUILayout: data only (GUILayout takes clicks fed by the host).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public bool SetPass(int pass) => true;
    }

    public class MaterialPropertyBlock
    {
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : default;
    }

    public class Renderer : Component
    {
        readonly MaterialPropertyBlock block = new MaterialPropertyBlock();
        Bounds? b;
        // Unset bounds: a unit mesh under this transform (Unity's default cube is 1 x 1 x 1).
        public Bounds bounds { get => b ?? new Bounds(transform.position, transform.lossyScale); set => b = value; }
        public void SetPropertyBlock(MaterialPropertyBlock properties) => block.colors = new Dictionary<string, Color>(properties.colors);
        public void GetPropertyBlock(MaterialPropertyBlock dest) => dest.colors = new Dictionary<string, Color>(block.colors);
    }

    public class MeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float endWidth { get; set; } = 1f;
    }

    public enum LightShadows { None, Hard, Soft }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public LightShadows shadows { get; set; }
    }

    public static class RenderSettings
    {
        static RenderSettings() { Engine.Resetting += Defaults; Defaults(); }
        static void Defaults() { fogColor = ambientLight = Color.gray; fogEndDistance = 300f; }
        public static Color fogColor { get; set; }
        public static Color ambientLight { get; set; }
        public static float fogEndDistance { get; set; }
    }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    [System.Serializable]
    public class AnimationCurve { }

    public static class GL
    {
        public const int LINES = 1, QUADS = 7;
        public static void Begin(int mode) { }
        public static void End() { }
        public static void Color(Color c) { }
        public static void Vertex(Vector3 v) { }
        public static void Vertex3(float x, float y, float z) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        // The host's feed (not Unity's API): buttons clicked and where the slider is dragged at the next GUI pass.
        static readonly HashSet<string> clicks = new HashSet<string>();
        static float? drag;
        static GUILayout() { Engine.Resetting += () => { clicks.Clear(); drag = null; }; }
        public static void Click(string label) => clicks.Add(label);
        public static void Drag(float value) => drag = value;

        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) => clicks.Remove(text);
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static float HorizontalSlider(float value, float leftValue, float rightValue, params GUILayoutOption[] options)
        {
            // The dragged value is not clamped to leftValue..rightValue, unlike Unity's slider,
            // which keeps the value in that range.
            value = drag ?? value;
            drag = null;
            return value;
        }
    }
}
