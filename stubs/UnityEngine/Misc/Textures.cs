// Stand-in for UnityEngine's Texture, Texture2D and Sprite: they hold their size, pixels and rects.
namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        Color[] px;
        public Texture2D() : this(0, 0) { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; px = new Color[width * height]; }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var r = new Color[blockWidth * blockHeight];
            // A block reaching past the right edge reads on into the next row instead of failing
            // as Unity's GetPixels does.
            for (int j = 0; j < blockHeight; j++) System.Array.Copy(px, (y + j) * width + x, r, j * blockWidth, blockWidth);
            return r;
        }
        public void SetPixels(Color[] colors) => px = (Color[])colors.Clone();
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; set; }
        public Rect rect { get; set; }
        public Rect textureRect { get; set; }
    }
}
