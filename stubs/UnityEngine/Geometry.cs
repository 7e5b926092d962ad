// Stand-in for UnityEngine.Ray, Plane, Bounds and Vector2Int: the geometry that physics, cameras and meshes share.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        private Vector3 _direction;

        public Vector3 origin { get; set; }

        public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }

        public Vector3 GetPoint(float distance) { return origin + _direction * distance; }
    }

    public struct Plane
    {
        public Vector3 normal { get; set; }

        /// <summary>Points on the plane satisfy Dot(normal, p) + distance == 0.</summary>
        public float distance { get; set; }

        public Plane(Vector3 inNormal, Vector3 inPoint) { normal = inNormal.normalized; distance = -Vector3.Dot(normal, inPoint); }

        public Plane(Vector3 inNormal, float d) { normal = inNormal.normalized; distance = d; }

        public float GetDistanceToPoint(Vector3 point) { return Vector3.Dot(normal, point) + distance; }

        public bool Raycast(Ray ray, out float enter)
        {
            float along = Vector3.Dot(ray.direction, normal);
            // A dot below 1E-06 in size counts as parallel here, so nearly grazing rays miss;
            // Unity compares it with zero through Mathf.Approximately, which treats only values
            // within a few float epsilons of zero as parallel.
            if (Mathf.Abs(along) < 1E-06f)
            {
                enter = 0f;
                return false;
            }
            enter = -GetDistanceToPoint(ray.origin) / along;
            return enter > 0f;
        }
    }

    public struct Bounds
    {
        public Vector3 center { get; set; }

        public Vector3 extents { get; set; }

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }

        public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }

        public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

        public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }

        public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

        public void Encapsulate(Bounds bounds) { Encapsulate(bounds.min); Encapsulate(bounds.max); }

        public void Expand(float amount) { extents += Vector3.one * (amount * 0.5f); }

        public Vector3 ClosestPoint(Vector3 p) { return Vector3.Min(Vector3.Max(p, min), max); }

        public float SqrDistance(Vector3 p) { return (ClosestPoint(p) - p).sqrMagnitude; }

        public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
    }

    [Serializable]
    public struct Vector2Int
    {
        public int x, y;

        public Vector2Int(int x, int y) { this.x = x; this.y = y; }

        public static implicit operator Vector2(Vector2Int v) { return new Vector2(v.x, v.y); }

        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }
}
