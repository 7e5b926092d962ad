/*
 * Projects a viewport point onto a world plane.
 */
using UnityEngine;

namespace PrinoLix
{
    public static class CameraUtils
    {
        /// <summary>
        /// viewPos is in viewport units, 0..1 across the screen. When Plane.Raycast misses,
        /// worldPos is left at default and false is returned.
        /// </summary>
        public static bool ViewToWorldPositionOnPlane(Camera camera, Vector2 viewPos, Plane worldPlane,
            out Vector3 worldPos)
        {
            var ray = camera.ViewportPointToRay(new Vector3(viewPos.x, viewPos.y, 0f));
            if (worldPlane.Raycast(ray, out var enter))
            {
                worldPos = ray.GetPoint(enter);
                return true;
            }

            worldPos = default;
            return false;
        }
    }
}
