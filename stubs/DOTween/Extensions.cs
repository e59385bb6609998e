// Stand-in for DOTween's extension methods (DG.Tweening): tween settings, control and the shortcuts on Unity objects.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static Sequence Append(this Sequence s, Tween t)
        {
            s.lastInsert = s.duration;
            s.Add(s.duration, t, null);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            s.Add(s.lastInsert, t, null);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            s.lastInsert = atPosition;
            s.Add(atPosition, t, null);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.lastInsert = s.duration;
            s.duration += interval;
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.Add(s.duration, null, callback);
            return s;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static Tweener SetEase(this Tweener t, Ease ease) { t.ease = ease; t.easeFunction = null; return t; }
        public static Tweener SetEase(this Tweener t, EaseFunction customEase) { t.easeFunction = customEase; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independent = isIndependentUpdate; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween { t.fixedUpdate = updateType == UpdateType.Fixed; return t; }
        public static Tweener SetSpeedBased(this Tweener t, bool isSpeedBased = true) { t.speedBased = isSpeedBased; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static Tweener From(this Tweener t)
        {
            t.from();
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) => t?.DoKill(complete);
        public static bool IsPlaying(this Tween t) => t != null && t.active;
        /// <summary>
        /// Play only hands the tween back in this stub. In DOTween it resumes a paused tween, but
        /// no tween here can be paused: each one runs from the moment it is created.
        /// </summary>
        public static T Play<T>(this T t) where T : Tween => t;
    }

    public static class ShortcutExtensions
    {
        // A tween from the value read at start-up to end; set(a, b, k) applies progress k (eased, loops added).
        internal static Tweener Make<T>(object target, Func<T> get, Action<T, T, float> set, T end, float duration)
        {
            var t = new Tweener { target = target, duration = duration };
            T a = default, b = end;
            bool isFrom = false;
            t.startup = () => { if (!isFrom) a = get(); };
            t.from = () => { isFrom = true; b = get(); a = end; set(a, b, 0f); };
            t.set = k => set(a, b, k);
            // Only float tweens report a distance in this stub. A speed-based vector or rotation
            // tween therefore gets a duration of 0 and jumps to its end, whereas DOTween measures
            // the change of vectors and rotations too.
            t.distance = () => a is float fa && b is float fb ? Math.Abs(fb - fa) : 0f;
            return t;
        }

        internal static Tweener F(object target, Func<float> get, Action<float> set, float end, float duration) =>
            Make(target, get, (a, b, k) => set(a + (b - a) * k), end, duration);

        static Tweener V2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration) =>
            Make(target, get, (a, b, k) => set(a + (b - a) * k), end, duration);

        static Tweener V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            Make(target, get, (a, b, k) => set(a + (b - a) * k), end, duration);

        static Tweener Rotate(object target, Func<Quaternion> get, Action<Quaternion> set, Vector3 end, float duration, RotateMode mode) =>
            mode == RotateMode.LocalAxisAdd
                ? Make(target, get, (a, b, k) => set(a * Quaternion.Euler(end * k)), default, duration)
                : Make(target, () => get().eulerAngles, (a, b, k) => set(Quaternion.Euler(a + (mode == RotateMode.Fast ? Shortest(b - a) : b - a) * k)), end, duration);

        static Vector3 Shortest(Vector3 d) => new Vector3(Wrap(d.x), Wrap(d.y), Wrap(d.z));
        static float Wrap(float a) => ((a % 360f) + 540f) % 360f - 180f;

        // Shakes and punches: a damped oscillation that ends back on the start value.
        static Tweener Shake(object target, Func<Vector3> get, Action<Vector3> set, Vector3 strength, float duration, int vibrato)
        {
            var t = Make(target, get, (a, b, k) => set(a + strength * (MathF.Sin(k * vibrato * MathF.PI) * (1f - k))), default, duration);
            t.ease = Ease.Linear;
            return t;
        }

        // One axis (mask m) of the world or local position.
        static Tweener Axis(Transform tr, bool local, Vector3 m, float end, float duration)
        {
            Func<Vector3> get = () => local ? tr.localPosition : tr.position;
            return F(tr, () => Dot(get(), m), v =>
            {
                var p = get() + m * (v - Dot(get(), m));
                if (local) tr.localPosition = p; else tr.position = p;
            }, end, duration);
        }

        static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => V3(t, () => t.position, v => t.position = v, endValue, duration);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration) => Axis(t, false, new Vector3(1f, 0f, 0f), endValue, duration);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) => Axis(t, false, new Vector3(0f, 1f, 0f), endValue, duration);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) => V3(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) => Axis(t, true, new Vector3(1f, 0f, 0f), endValue, duration);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) => Axis(t, true, new Vector3(0f, 1f, 0f), endValue, duration);
        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration) => Axis(t, true, new Vector3(0f, 0f, 1f), endValue, duration);
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, () => t.rotation, q => t.rotation = q, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(t, () => t.localRotation, q => t.localRotation = q, endValue, duration, mode);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => V3(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScaleX(this Transform t, float endValue, float duration) =>
            F(t, () => t.localScale.x, v => t.localScale = new Vector3(v, t.localScale.y, t.localScale.z), endValue, duration);
        public static Tweener DOScaleY(this Transform t, float endValue, float duration) =>
            F(t, () => t.localScale.y, v => t.localScale = new Vector3(t.localScale.x, v, t.localScale.z), endValue, duration);
        /// <summary>
        /// elasticity is ignored in this stub. DOTween uses it to set how far the punch swings back
        /// past the start value.
        /// </summary>
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity) =>
            Shake(t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 endValue, float duration) =>
            V2(t, () => t.anchoredPosition, v => t.anchoredPosition = v, endValue, duration);
        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration) =>
            V2(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration);

        /// <summary>
        /// This stub sets the body's position and rotation directly, unlike DOTween's Rigidbody
        /// shortcuts, which move the body through MovePosition and MoveRotation.
        /// </summary>
        public static Tweener DOMove(this Rigidbody r, Vector3 endValue, float duration) => V3(r, () => r.position, v => r.position = v, endValue, duration);
        public static Tweener DOMoveX(this Rigidbody r, float endValue, float duration) =>
            F(r, () => r.position.x, v => r.position = new Vector3(v, r.position.y, r.position.z), endValue, duration);
        public static Tweener DORotate(this Rigidbody r, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            Rotate(r, () => r.rotation, q => r.rotation = q, endValue, duration, mode);

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => F(g, () => g.alpha, v => g.alpha = v, endValue, duration);
        public static Tweener DOFade(this Graphic g, float endValue, float duration) =>
            F(g, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, endValue, duration);
        public static Tweener DOFillAmount(this Image i, float endValue, float duration) => F(i, () => i.fillAmount, v => i.fillAmount = v, endValue, duration);

        // Reveals endValue letter by letter over what the text held when the tween started.
        public static Tweener DOText(this Text t, string endValue, float duration) =>
            Make(t, () => t.text ?? "", (a, b, k) =>
            {
                int n = Math.Clamp((int)MathF.Round(k * b.Length), 0, b.Length);
                t.text = n == b.Length ? b : b.Substring(0, n) + (a.Length > n ? a.Substring(n) : "");
            }, endValue, duration);

        public static Tweener DOFieldOfView(this Camera c, float endValue, float duration) => F(c, () => c.fieldOfView, v => c.fieldOfView = v, endValue, duration);
        public static Tweener DOShakePosition(this Camera c, float duration, float strength, int vibrato) =>
            Shake(c, () => c.transform.localPosition, v => c.transform.localPosition = v, new Vector3(strength, strength, 0f), duration, vibrato);
        /// <summary>
        /// randomness is ignored in this stub, so the shake follows the one fixed direction given
        /// by strength, whereas DOTween picks random directions within that angle.
        /// </summary>
        public static Tweener DOShakeRotation(this Camera c, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f) =>
            Shake(c, () => c.transform.localRotation.eulerAngles, v => c.transform.localRotation = Quaternion.Euler(v), strength, duration, vibrato);

        public static int DOKill(this Component target, bool complete = false) => DOTween.KillTarget(target, complete);
    }
}
