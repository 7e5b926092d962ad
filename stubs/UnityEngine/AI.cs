// Stand-in for UnityEngine.AI (NavMeshAgent, NavMeshObstacle, NavMeshPath, NavMesh) and the navigation package's
// NavMeshSurface. There is no mesh: every point is walkable, and an agent walks straight to its destination
// at its speed each frame.
using System.Linq;
using UnityEngine;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() { corners = new Vector3[0]; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, mask = areaMask, hit = true };
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        private Vector3 _destination;
        private bool _hasPath;

        public NavMeshAgent()
        {
            EngineHost.FrameStarted -= MoveAll;
            EngineHost.FrameStarted += MoveAll;
        }

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public bool isStopped { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public Vector3 velocity { get; set; }
        public bool pathPending { get { return false; } }
        public bool hasPath { get { return _hasPath && isOnNavMesh; } }
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }

        public Vector3 destination
        {
            get { return _hasPath ? _destination : transform.position; }
            set { SetDestination(value); }
        }

        public float remainingDistance { get { return hasPath ? Vector3.Distance(transform.position, _destination) : 0f; } }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            _destination = target;
            _hasPath = true;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            return NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path);
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        public void ResetPath()
        {
            _hasPath = false;
            velocity = Vector3.zero;
        }

        private static void MoveAll()
        {
            foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>().Where(a => a.hasPath))
            {
                agent.Step(Time.deltaTime);
            }
        }

        private void Step(float dt)
        {
            Vector3 to = _destination - transform.position;
            if (isStopped || to.magnitude <= stoppingDistance || to.magnitude < 1E-04f)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 step = Vector3.ClampMagnitude(to, Mathf.Max(speed * dt, 0f));
            velocity = dt > 0f ? step / dt : Vector3.zero;
            if (updatePosition) transform.position += step;
            Vector3 flat = new Vector3(to.x, 0f, to.z);
            if (updateRotation && flat.sqrMagnitude > 1E-06f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving { get; set; }
    }

    public class NavMeshSurface : Behaviour
    {
        public LayerMask layerMask { get; set; } = -1;

        /// <summary>There is no mesh to bake.</summary>
        public void BuildNavMesh() { }
    }
}
