// Stand-in for the project's BlurCustom image effect (UnityStandardAssets.ImageEffects): a blur amount tweened in and out, no rendering.
using DG.Tweening;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurCustom : MonoBehaviour
    {
        public int iterations = 3;
        public bool freeze;
        public float blurAmount;

        public Tweener BlurIn(float duration, bool ignoreTimeScale = false)
        {
            enabled = true;
            freeze = false;
            return Blur(1f, duration, ignoreTimeScale);
        }

        public Tweener BlurOut(float duration, bool ignoreTimeScale = false)
        {
            freeze = false;
            return Blur(0f, duration, ignoreTimeScale);
        }

        public void DisableBlur()
        {
            blurAmount = 0f;
            enabled = false;
        }

        Tweener Blur(float to, float duration, bool ignoreTimeScale)
        {
            var t = ShortcutExtensions.F(this, () => blurAmount, v => blurAmount = v, to, duration);
            return ignoreTimeScale ? t.SetUpdate(true) : t;
        }
    }
}
