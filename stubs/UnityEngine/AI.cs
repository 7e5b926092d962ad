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
    }

    public class NavMeshPath
    {
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// Always succeeds with the source point itself, whatever maxDistance and areaMask are,
        /// while Unity returns false when no mesh lies within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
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
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public bool updateRotation { get; set; } = true;

        public Vector3 destination
        {
            get { return _hasPath ? _destination : transform.position; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            _destination = target;
            _hasPath = true;
            return true;
        }

        private static void MoveAll()
        {
            foreach (NavMeshAgent agent in Object.FindObjectsOfType<NavMeshAgent>().Where(a => a._hasPath && a.isActiveAndEnabled))
            {
                agent.Step(Time.deltaTime);
            }
        }

        /// <summary>
        /// Moves in a straight line with no acceleration or stoppingDistance, unlike Unity's agent.
        /// </summary>
        private void Step(float dt)
        {
            Vector3 to = _destination - transform.position;
            if (to.magnitude < 1E-04f)
            {
                return;
            }
            transform.position += Vector3.ClampMagnitude(to, Mathf.Max(speed * dt, 0f));
            Vector3 flat = new Vector3(to.x, 0f, to.z);
            if (updateRotation && flat.sqrMagnitude > 1E-06f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }

    public class NavMeshObstacle : Behaviour
    {
    }

    public class NavMeshSurface : Behaviour
    {
        public LayerMask layerMask { get; set; } = -1;
    }
}
