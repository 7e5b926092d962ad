// Stand-in for UnityEngine.Camera (a simple perspective projection onto the host's screen), GeometryUtility's
// frustum planes and box test, and CullingGroup, which each frame tests its spheres against the target
// camera's view and distance bands (from the camera) and reports the changes through onStateChanged.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        /// <summary>
        /// Always the whole screen: Unity's camera uses its viewport rect, which this stub lacks.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main { get { return allCameras.FirstOrDefault(c => c.CompareTag("MainCamera")); } }

        public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray(); } }

        private float TanHalf { get { return Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        /// <summary>x and y from 0 to 1 across the view; z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = p.z * TanHalf;
            return new Vector3(0.5f + 0.5f * p.x / (h * aspect), 0.5f + 0.5f * p.y / h, p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = position.z * TanHalf;
            var p = new Vector3((position.x - 0.5f) * 2f * h * aspect, (position.y - 0.5f) * 2f * h, position.z);
            return transform.position + transform.rotation * p;
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return Vector3.Scale(WorldToViewportPoint(position), new Vector3(pixelWidth, pixelHeight, 1f)); }

        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / pixelWidth, position.y / pixelHeight, position.z); }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(near, near - transform.position);
        }
    }

    public static class GeometryUtility
    {
        /// <summary>The planes left, right, bottom, top, near, far, their normals pointing into the view.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var planes = new Plane[6];
            CalculateFrustumPlanes(camera, planes);
            return planes;
        }

        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes)
        {
            Transform t = camera.transform;
            Vector3 eye = t.position, forward = t.forward;
            Vector3 inside = eye + forward * ((camera.nearClipPlane + camera.farClipPlane) * 0.5f);
            Vector3 bl = camera.ViewportToWorldPoint(new Vector3(0f, 0f, 1f)), br = camera.ViewportToWorldPoint(new Vector3(1f, 0f, 1f));
            Vector3 tl = camera.ViewportToWorldPoint(new Vector3(0f, 1f, 1f)), tr = camera.ViewportToWorldPoint(new Vector3(1f, 1f, 1f));
            planes[0] = Facing(eye, bl, tl, inside);
            planes[1] = Facing(eye, br, tr, inside);
            planes[2] = Facing(eye, bl, br, inside);
            planes[3] = Facing(eye, tl, tr, inside);
            planes[4] = new Plane(forward, eye + forward * camera.nearClipPlane);
            planes[5] = new Plane(-forward, eye + forward * camera.farClipPlane);
        }

        private static Plane Facing(Vector3 a, Vector3 b, Vector3 c, Vector3 inside)
        {
            var plane = new Plane(Vector3.Cross(b - a, c - a), a);
            return plane.GetDistanceToPoint(inside) >= 0f ? plane : new Plane(-plane.normal, a);
        }

        /// <summary>True unless the box lies wholly behind one of the planes.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (Plane p in planes)
            {
                Vector3 n = p.normal, e = bounds.extents;
                if (p.GetDistanceToPoint(bounds.center) + Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z < 0f) return false;
            }
            return true;
        }
    }

    public struct BoundingSphere
    {
        public Vector3 position;
        public float radius;

        public BoundingSphere(Vector3 pos, float rad) { position = pos; radius = rad; }
    }

    public struct CullingGroupEvent
    {
        public int index { get; internal set; }
        public bool isVisible { get; internal set; }
        public bool wasVisible { get; internal set; }
    }

    public class CullingGroup
    {
        public delegate void StateChanged(CullingGroupEvent sphere);

        private BoundingSphere[] _spheres = new BoundingSphere[0];
        private int _count;
        private float[] _distances = new float[0];
        private bool[] _visible = new bool[0];
        private int[] _bands = new int[0];
        private bool _disposed;

        public CullingGroup()
        {
            EngineHost.FrameStarted += Evaluate;
        }

        public StateChanged onStateChanged;

        public Camera targetCamera { get; set; }

        public bool enabled { get; set; } = true;

        public void SetBoundingSpheres(BoundingSphere[] array)
        {
            _spheres = array;
            _visible = new bool[array.Length];
            _bands = new int[array.Length];
        }

        public void SetBoundingSphereCount(int count) { _count = count; }

        public void SetBoundingDistances(float[] distances) { _distances = (float[])distances.Clone(); }

        public void Dispose()
        {
            _disposed = true;
            EngineHost.FrameStarted -= Evaluate;
        }

        private void Evaluate()
        {
            if (_disposed || !enabled || targetCamera == null || !targetCamera.isActiveAndEnabled) return;
            Plane[] planes = GeometryUtility.CalculateFrustumPlanes(targetCamera);
            // Distance bands are measured from the camera; Unity's CullingGroup measures them from
            // the point set with SetDistanceReferencePoint, which this stub lacks.
            Vector3 reference = targetCamera.transform.position;
            for (int i = 0; i < _count && i < _spheres.Length; i++)
            {
                BoundingSphere s = _spheres[i];
                bool visible = planes.All(p => p.GetDistanceToPoint(s.position) >= -s.radius);
                float distance = Vector3.Distance(reference, s.position) - s.radius;
                int band = _distances.Count(d => distance >= d);
                if (visible == _visible[i] && band == _bands[i]) continue;
                // Band changes raise an event too, but the event carries no distance band, unlike
                // Unity's currentDistance and previousDistance.
                var evt = new CullingGroupEvent { index = i, isVisible = visible, wasVisible = _visible[i] };
                _visible[i] = visible;
                _bands[i] = band;
                onStateChanged?.Invoke(evt);
            }
        }
    }
}
