// The engine stand-in's driver (Engine, not a Unity type) and Unity's Time, Coroutine and yield instructions: frame loop, messages, Invoke, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 60f;
        public static event Action FixedTick, FrameTick, Resetting;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<(MonoBehaviour mb, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static void Run(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));

        public static void Step(int frames = 1)
        {
            for (int f = 0; f < frames; f++)
            {
                Time.frameCount++;
                Time.dt = FrameTime * Time.timeScale;
                Time.now += Time.dt;
                Time.unscaledNow += FrameTime;
                Input.NextFrame();
                behaviours.RemoveAll(b => b.destroyed);
                RunStarts();
                // No cap like Unity's Time.maximumDeltaTime applies: every fixed step owed runs,
                // so a FrameTime of 1 at timeScale 1 gives 50 FixedUpdates in one frame.
                while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
                {
                    Time.fixedNow += Time.fixedDeltaTime;
                    Time.inFixed = true;
                    Broadcast("FixedUpdate");
                    FixedTick?.Invoke();
                    Resume(c => c.wait is WaitForFixedUpdate);
                    Time.inFixed = false;
                }
                RunStarts();
                Broadcast("Update");
                Resume(c => c.frame < Time.frameCount && !(c.wait is WaitForFixedUpdate || c.wait is WaitForEndOfFrame)
                    && (c.wait is Coroutine w ? w.done : Time.now >= c.until - 1e-6));
                foreach (var i in invokes.Where(i => Time.now >= i.at - 1e-6).ToArray())
                    if (invokes.Remove(i) && !i.mb.destroyed) Call(i.mb, i.method);
                FrameTick?.Invoke();
                Broadcast("LateUpdate");
                // OnGUI is sent once per frame here, while Unity sends it once per GUI event, so
                // at least for layout and for repaint each frame.
                Broadcast("OnGUI");
                Resume(c => c.wait is WaitForEndOfFrame);
                foreach (var d in doomed.Where(d => Time.now >= d.at - 1e-6).ToArray())
                    if (doomed.Remove(d)) DestroyNow(d.obj);
            }
        }

        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            invokes.Clear();
            routines.Clear();
            doomed.Clear();
            Time.Reset();
            Input.Reset();
            Resetting?.Invoke();
        }

        static void RunStarts()
        {
            foreach (var mb in behaviours.ToArray())
                if (!mb.started && mb.live && !mb.destroyed)
                {
                    mb.started = true;
                    // Start's return value is dropped, so an IEnumerator Start only creates its
                    // iterator and its body never runs; Unity runs such a Start as a coroutine.
                    Send(mb, "Start");
                }
        }

        static void Broadcast(string message)
        {
            foreach (var mb in behaviours.ToArray())
                if (mb.started && mb.live && !mb.destroyed) Send(mb, message);
        }

        static MethodInfo Method(Type type, string name, int maxArgs)
        {
            if (!methods.TryGetValue((type, name, maxArgs), out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(x => x.Name == name && x.GetParameters().Length <= maxArgs && !x.ContainsGenericParameters)
                        .OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
                methods[(type, name, maxArgs)] = m;
            }
            return m;
        }

        internal static object Call(MonoBehaviour mb, string name) { Send(mb, name, null, 0, out var r); return r; }
        internal static bool Send(MonoBehaviour mb, string name, object arg = null, int maxArgs = 0) => Send(mb, name, arg, maxArgs, out _);
        static bool Send(MonoBehaviour mb, string name, object arg, int maxArgs, out object result)
        {
            result = null;
            var m = Method(mb.GetType(), name, maxArgs);
            if (m == null) return false;
            try { result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
            return true;
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed || !c.go.activeInHierarchy) return;
            var mb = c as MonoBehaviour;
            if (mb != null && !mb.awake)
            {
                mb.awake = true;
                Send(mb, "Awake");
            }
            if (c is Behaviour b && b.enabled && !b.live && !c.destroyed && c.go.activeInHierarchy)
            {
                b.live = true;
                if (mb != null) Send(mb, "OnEnable");
            }
        }

        internal static void Sleep(Component c)
        {
            if (c is Behaviour b && b.live)
            {
                b.live = false;
                if (c is MonoBehaviour mb) Send(mb, "OnDisable");
            }
        }

        internal static void Propagate(GameObject go, bool on)
        {
            foreach (var c in go.components.ToArray())
                if (on) Wake(c);
                else
                {
                    Sleep(c);
                    if (c is MonoBehaviour mb) StopRoutines(mb, null);
                }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Propagate(child.gameObject, on);
        }

        internal static IEnumerable<Object> Find(Type type) => type == typeof(GameObject)
            ? objects.Where(g => g.activeInHierarchy)
            : objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType);

        internal static void DestroyLater(Object obj, float t)
        {
            doomed.Add((obj, Time.now + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj)) return;
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (var c in g.components.ToArray()) Kill(c);
                g.transform.parent?.children.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c)
            {
                Kill(c);
                c.go.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void Kill(Component c)
        {
            Sleep(c);
            if (c is MonoBehaviour mb)
            {
                StopRoutines(mb, null);
                invokes.RemoveAll(i => i.mb == mb);
                if (mb.awake) Send(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!mb.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, name = name };
            c.stack.Push(routine);
            routines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopRoutines(MonoBehaviour mb, string name)
        {
            foreach (var c in routines)
                if (c.owner == mb && (name == null || c.name == name)) c.done = true;
        }

        static void Resume(Func<Coroutine, bool> due)
        {
            foreach (var c in routines.ToArray())
                if (!c.done && due(c)) Advance(c);
            routines.RemoveAll(c => c.done);
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogError(ex); c.done = true; return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                if (e.Current is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = e.Current;
                c.frame = Time.frameCount;
                c.until = Time.now + (c.wait is WaitForSeconds w ? w.seconds : 0);
                return;
            }
        }
    }

    public static class Time
    {
        internal static double now, unscaledNow, fixedNow;
        internal static float dt;
        internal static bool inFixed;
        public static float deltaTime => inFixed ? fixedDeltaTime : dt;
        public static float unscaledDeltaTime => Engine.FrameTime;
        public static float time => (float)(inFixed ? fixedNow : now);
        public static float unscaledTime => (float)unscaledNow;
        /// <summary>
        /// This is simulated time that only moves inside Step, by FrameTime per frame, not the
        /// wall-clock time Unity reports.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledNow;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
        internal static void Reset()
        {
            now = unscaledNow = fixedNow = dt = 0;
            inFixed = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
}
