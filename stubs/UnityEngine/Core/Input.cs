// Stand-in for UnityEngine's Input, Touch, TouchPhase, KeyCode; the host feeds it (SetKey, QueueTouches, SetAxis, mousePosition, acceleration).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { None = 0, Tab = 9, Space = 32, A = 97, D = 100, K = 107, Q = 113, Mouse0 = 323 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly Queue<Touch[]> touchQueue = new Queue<Touch[]>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] touches = new Touch[0];

        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 acceleration { get; set; }
        public static Vector3 mousePosition { get; set; }
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        /// <summary>
        /// An axis that was never set reads 0 here, whereas Unity throws an ArgumentException for
        /// an axis that is not set up in its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;

        public static void SetKey(KeyCode key, bool isDown)
        {
            if (!isDown) held.Remove(key);
            else if (held.Add(key)) pressed.Add(key);
        }
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void QueueTouches(params Touch[] frame) => touchQueue.Enqueue(frame);

        internal static void NextFrame()
        {
            down.Clear(); down.UnionWith(pressed); pressed.Clear();
            touches = touchQueue.Count > 0 ? touchQueue.Dequeue() : new Touch[0];
        }

        internal static void Reset()
        {
            foreach (var s in new[] { held, pressed, down }) s.Clear();
            touchQueue.Clear();
            axes.Clear();
            touches = new Touch[0];
            acceleration = mousePosition = default;
        }
    }
}
