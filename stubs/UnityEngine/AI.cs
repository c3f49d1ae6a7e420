// Stand-in for UnityEngine.AI: NavMeshAgent, NavMeshPath, NavMesh queries, NavMeshSurface (no baked mesh: paths are straight lines; agents walk them at their speed each frame).
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public struct NavMeshHit
    {
        public Vector3 position;
        public Vector3 normal;
        public float distance;
        public int mask;
        public bool hit;
    }

    public class NavMeshPath
    {
        internal Vector3[] pathCorners = new Vector3[0];

        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        public Vector3[] corners { get { return (Vector3[])pathCorners.Clone(); } }

        public void ClearCorners()
        {
            pathCorners = new Vector3[0];
            status = NavMeshPathStatus.PathInvalid;
        }

        internal void SetStraight(Vector3 from, Vector3 to)
        {
            pathCorners = new[] { from, to };
            status = NavMeshPathStatus.PathComplete;
        }
    }

    /// <summary>With no baked navigation mesh, every position counts as on the mesh.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// Unlike Unity, maxDistance is ignored: the query never fails and returns the source
        /// position unchanged.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, mask = areaMask, hit = true };
            return true;
        }

        /// <summary>
        /// Unity's version returns false when no path is found; this one always succeeds with a
        /// two-corner straight path.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.SetStraight(sourcePosition, targetPosition);
            return true;
        }
    }

    public class NavMeshData : Object
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
    }

    /// <summary>
    /// A destination's straight path is found at the start of the next frame (pathPending until
    /// then); each frame the agent then walks its path at its speed until it is within its stopping
    /// distance of the end.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        private static readonly List<NavMeshAgent> s_Agents = new List<NavMeshAgent>();

        private Vector3 target;
        private NavMeshPath currentPath = new NavMeshPath();
        private int nextCorner;
        private bool pending;

        static NavMeshAgent()
        {
            EngineCore.FrameStarted += MoveAgents;
        }

        public NavMeshAgent()
        {
            s_Agents.Add(this);
        }

        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public bool updatePosition = true;
        public Vector3 velocity;

        public bool pathPending { get { return pending; } }
        public bool isOnNavMesh { get { return enabled && gameObject.activeInHierarchy; } }

        /// <summary>Along the rest of the path; unknown (infinity) while the path is pending.</summary>
        public float remainingDistance
        {
            get
            {
                if (pending)
                {
                    return float.PositiveInfinity;
                }
                float distance = 0f;
                Vector3 from = transform.position;
                for (int i = nextCorner; i < currentPath.pathCorners.Length; i++)
                {
                    distance += Vector3.Distance(from, currentPath.pathCorners[i]);
                    from = currentPath.pathCorners[i];
                }
                return distance;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            this.target = target;
            pending = true;
            return true;
        }

        public void ResetPath()
        {
            currentPath.ClearCorners();
            pending = false;
            velocity = Vector3.zero;
        }

        /// <summary>Moves the agent (and its transform) and drops its path.</summary>
        public bool Warp(Vector3 newPosition)
        {
            // Unity's Warp returns false for a position off the NavMesh; here it always succeeds.
            transform.position = newPosition;
            ResetPath();
            return true;
        }

        static void MoveAgents()
        {
            s_Agents.RemoveAll(a => a.m_Destroyed);
            foreach (NavMeshAgent agent in s_Agents.ToArray())
            {
                if (agent.isOnNavMesh)
                {
                    agent.Advance(Time.deltaTime);
                }
            }
        }

        void Advance(float deltaTime)
        {
            if (pending)
            {
                currentPath.SetStraight(transform.position, target);
                nextCorner = 1;
                pending = false;
            }
            velocity = Vector3.zero;
            // Unity's agent still advances its simulated position when updatePosition is false;
            // here such an agent does not move along its path at all.
            if (isStopped || !updatePosition || remainingDistance <= stoppingDistance)
            {
                return;
            }
            // No acceleration, braking or turning: the agent moves at full speed from its first
            // step and its rotation is never changed.
            float step = speed * deltaTime;
            Vector3 position = transform.position;
            while (step > 0f && nextCorner < currentPath.pathCorners.Length)
            {
                Vector3 corner = currentPath.pathCorners[nextCorner];
                float toCorner = Vector3.Distance(position, corner);
                if (toCorner > step)
                {
                    velocity = (corner - position) / toCorner * speed;
                    position += (corner - position) * (step / toCorner);
                    break;
                }
                position = corner;
                step -= toCorner;
                nextCorner++;
            }
            transform.position = position;
        }
    }

    /// <summary>Baking is only recorded: a build gives the surface fresh NavMeshData.</summary>
    public class NavMeshSurface : MonoBehaviour
    {
        public NavMeshData navMeshData;
        public int buildCount;

        public void BuildNavMesh()
        {
            NavMeshData data = new NavMeshData();
            data.name = gameObject.name;
            data.position = transform.position;
            data.rotation = transform.rotation;
            navMeshData = data;
            buildCount++;
        }

        /// <summary>Completes at once: there is no mesh to rebuild.</summary>
        public AsyncOperation UpdateNavMesh(NavMeshData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            buildCount++;
            return AsyncOperation.CreateCompleted();
        }
    }
}
