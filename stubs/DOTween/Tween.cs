// Stand-in for DOTween's core (DG.Tweening): tweens, sequences, eases and the update loop, ticked by the engine stand-in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Core.Enums
{
    // EaseHelper imports this namespace but uses nothing from it; a type makes it visible to other assemblies.
    internal enum UpdateNotice { None }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate float EaseFunction(float time, float duration, float overshootOrAmplitude, float period);

    /// <summary>
    /// Only these eases exist in this stub; DOTween also has Expo, Circ, Elastic and Flash kinds,
    /// among others.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce
    }
    public enum LoopType { Restart, Yoyo, Incremental }
    /// <summary>
    /// DOTween's WorldAxisAdd mode does not exist in this stub.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    /// <summary>
    /// DOTween's Late and Manual update types do not exist in this stub.
    /// </summary>
    public enum UpdateType { Normal, Fixed }

    public abstract class Tween
    {
        internal object target;
        internal float delay, duration, time;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool independent = DOTween.defaultTimeScaleIndependent, fixedUpdate, sequenced;
        internal bool active = true, started, done, quiet;
        internal TweenCallback onStart, onComplete;

        protected Tween() { DOTween.Add(this); }

        internal float Full => loops < 0 ? float.PositiveInfinity : delay + duration * loops;

        // Moves the tween to time t of its own timeline (delay included).
        internal void Goto(float t)
        {
            if (done) return;
            time = t;
            if (t < delay) return;
            if (target is UnityEngine.Object o && o == null) { done = true; active = false; return; }
            if (!started)
            {
                started = true;
                Startup();
                if (!quiet) DOTween.Call(onStart);
            }
            float local = t - delay;
            bool end = loops >= 0 && local >= duration * loops;
            int loop = end ? loops - 1 : duration > 0 ? (int)(local / duration) : 0;
            Apply(loop, end ? duration : local - loop * duration);
            if (end && active) { done = true; DOTween.Call(onComplete); }
        }

        internal void DoKill(bool complete)
        {
            if (!active || sequenced) return;
            if (complete && loops >= 0) { quiet = true; Goto(Full); }
            active = false;
        }

        internal virtual void Startup() { }
        internal abstract void Apply(int loop, float pos);
    }

    public sealed class Tweener : Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal EaseFunction easeFunction;
        internal bool speedBased;
        internal Action startup, from;
        internal Action<float> set;
        internal Func<float> distance;

        internal override void Startup()
        {
            startup();
            if (speedBased) duration = distance() / duration;
        }

        internal override void Apply(int loop, float pos)
        {
            float p = duration > 0 ? pos / duration : 1f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            float e = duration <= 0 ? p : easeFunction != null ? easeFunction(p * duration, duration, 1.70158f, 0f) : Eases.Evaluate(ease, p);
            set(loopType == LoopType.Incremental ? loop + e : e);
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback callback)> items = new List<(float, Tween, TweenCallback)>();
        readonly HashSet<int> fired = new HashSet<int>();
        internal float lastInsert;

        internal void Add(float at, Tween t, TweenCallback cb)
        {
            int i = items.Count;
            while (i > 0 && items[i - 1].at > at) i--;
            items.Insert(i, (at, t, cb));
            if (t != null)
            {
                t.sequenced = true;
                duration = Math.Max(duration, at + t.Full);
            }
            duration = Math.Max(duration, at);
        }

        internal override void Apply(int loop, float pos)
        {
            for (int i = 0; i < items.Count && active; i++)
            {
                var (at, t, cb) = items[i];
                if (pos < at) break;
                if (t != null) { t.quiet = quiet; t.Goto(pos >= duration && t.loops >= 0 ? t.Full : pos - at); } // the end completes every tween in it
                else if (fired.Add(i) && !quiet) DOTween.Call(cb);
            }
        }
    }

    public static class DOTween
    {
        public static bool defaultTimeScaleIndependent;
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Engine.FrameTick += () => Tick(false);
            Engine.FixedTick += () => Tick(true);
            Engine.Resetting += () =>
            {
                foreach (var t in tweens) t.active = false;
                tweens.Clear();
                defaultTimeScaleIndependent = false;
            };
        }

        internal static void Add(Tween t) => tweens.Add(t);

        static void Tick(bool fixedStep)
        {
            for (int i = 0, n = tweens.Count; i < n; i++)
            {
                var t = tweens[i];
                if (!t.active || t.sequenced || t.fixedUpdate != fixedStep) continue;
                t.Goto(t.time + (fixedStep ? Time.fixedDeltaTime : t.independent ? Time.unscaledDeltaTime : Time.deltaTime));
                if (t.done) t.active = false;
            }
            tweens.RemoveAll(t => !t.active || t.sequenced);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (t.active && !t.sequenced && t.target == target) { t.DoKill(complete); n++; }
            return n;
        }

        internal static void Call(TweenCallback cb)
        {
            if (cb == null) return;
            try { cb(); }
            catch (Exception e) { Debug.LogError(e.ToString()); }
        }

        public static Sequence Sequence() => new Sequence();

        public static Tweener To(Core.DOGetter<float> getter, Core.DOSetter<float> setter, float endValue, float duration) =>
            ShortcutExtensions.F(null, () => getter(), v => setter(v), endValue, duration);
    }

    static class Eases
    {
        internal static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.Unset) ease = Ease.OutQuad;
            if (ease == Ease.Linear) return t;
            int family = ((int)ease - 2) / 3, kind = ((int)ease - 2) % 3;
            // This stub builds InOutBack from two plain Back halves with an overshoot of 1.70158.
            // DOTween scales the overshoot by 1.525 for that ease, so its curve swings further
            // past both ends.
            return kind == 0 ? In(family, t) : kind == 1 ? 1f - In(family, 1f - t)
                : t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
        }

        // family: 0 sine, 1-4 quad..quint, 5 back, 6 bounce
        static float In(int family, float t)
        {
            switch (family)
            {
                case 0: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case 5: return t * t * (2.70158f * t - 1.70158f);
                case 6: return 1f - OutBounce(1f - t);
                default: return MathF.Pow(t, family + 1);
            }
        }

        static float OutBounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
