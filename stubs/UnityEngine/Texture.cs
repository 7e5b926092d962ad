// Stand-in for UnityEngine.Texture and Texture2D: a size and no pixels, since nothing is drawn.
namespace UnityEngine
{
    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; }

        /// <summary>The screen shows nothing, so there are no pixels to read.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>There is no GPU copy to upload to.</summary>
        public void Apply() { }
    }
}
