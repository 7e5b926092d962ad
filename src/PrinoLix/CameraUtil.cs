using UnityEngine;

namespace PrinoLix
{
    public static class CameraUtil
    {
        /// <summary>
        /// The point in the frame's normalised space: the frame's min corner is (0, 0), its max (1, 1).
        /// </summary>
        public static Vector2 GetNormalisedViewSpace(Rect frame, Vector2 point)
        {
            return new Vector2((point.x - frame.x) / frame.width, (point.y - frame.y) / frame.height);
        }
    }
}
