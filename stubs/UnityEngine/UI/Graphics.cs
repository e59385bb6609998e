// Stand-in for UnityEngine.UI's Graphic, Image, RawImage and Text: they hold their values.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform => transform as RectTransform;
        /// <summary>
        /// The body is empty in this stub, so the graphic's alpha never changes; Unity's
        /// CrossFadeAlpha fades the alpha of the graphic's CanvasRenderer to the given value over
        /// the duration, on scaled or unscaled time as the last argument says.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
    }

    public class Text : Graphic
    {
        string t = "";
        public virtual string text { get => t; set => t = value ?? ""; }
    }
}
