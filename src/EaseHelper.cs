/*
 * Custom DOTween ease curve with a fading sine wobble; clamped progress 0 maps to 0 and 1 maps to
 * 1.
 */
using DG.Tweening;
using DG.Tweening.Core.Enums;
using UnityEngine;

public class EaseHelper
{
    private static float spring(float time, float duration, float overshootOrAmplitude, float period)
    {
        float t = time / duration;
        t = Mathf.Clamp01(t);
        return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
    }

    public static EaseFunction Spring = spring;
}
