// Stand-in for UnityEngine.Sprite: an art asset that shows nothing; it keeps its rectangle.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        public Rect rect { get; internal set; }
    }
}
