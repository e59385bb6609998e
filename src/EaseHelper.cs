using DG.Tweening;
using DG.Tweening.Core.Enums;
using UnityEngine;

public class EaseHelper
{
    private static EaseFunction ke;
    

    private static float spring(float time, float duration, float overshootOrAmplitude, float period)
    {
        float num = time / duration;
        num = Mathf.Clamp01(num);
        num = (Mathf.Sin(num * 3.14159274f * (0.2f + 2.5f * num * num * num)) * Mathf.Pow(1f - num, 2.2f) + num) * (1f + 1.2f * (1f - num));
        return num;
    }

    public static EaseFunction Spring = spring;
}
