// Stand-in for UnityEngine.Texture and Texture2D: a size and no pixels, since nothing is drawn.
namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

        /// <summary>The screen shows nothing, so there are no pixels to read.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>There is no GPU copy to upload to.</summary>
        public void Apply() { }
    }
}
