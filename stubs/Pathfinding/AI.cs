// Stand-in for the A* Pathfinding Project's movement scripts: IAstarAI, AIBase, AIPath (moves its transform along the found path), AutoRepathPolicy, AIDestinationSetter.
using System;
using System.Collections.Generic;
using UnityEngine;
using Pathfinding.RVO;
using Pathfinding.Util;

namespace Pathfinding
{
    public enum OrientationMode
    {
        ZAxisForward,
        YAxisForward
    }

    public enum CloseToDestinationMode
    {
        Stop,
        ContinueToExactDestination
    }

    public interface IAstarAI
    {
        Vector3 position { get; }
        Quaternion rotation { get; set; }
        float maxSpeed { get; set; }
        Vector3 velocity { get; }
        float remainingDistance { get; }
        bool reachedDestination { get; }
        bool reachedEndOfPath { get; }
        Vector3 endOfPath { get; }
        Vector3 destination { get; set; }
        bool canSearch { get; set; }
        bool canMove { get; set; }
        bool hasPath { get; }
        bool pathPending { get; }
        bool isStopped { get; set; }
        Vector3 steeringTarget { get; }
        Action onSearchPath { get; set; }
        void GetRemainingPath(List<Vector3> buffer, out bool stale);
        void SearchPath();
        void SetPath(Path path, bool updateDestinationFromPath = true);
        void Teleport(Vector3 newPosition, bool clearPath = true);
        void MovementUpdate(float deltaTime, out Vector3 nextPosition, out Quaternion nextRotation);
        void FinalizeMovement(Vector3 nextPosition, Quaternion nextRotation);
    }

    /// <summary>Base of A*'s components (gizmo drawing hook).</summary>
    public abstract class VersionedMonoBehaviour : Pathfinding.Drawing.MonoBehaviourGizmos
    {
    }

    /// <summary>When an agent searches for a new path on its own.</summary>
    [Serializable]
    public class AutoRepathPolicy
    {
        public enum Mode
        {
            Never,
            EveryNSeconds,
            Dynamic
        }

        public Mode mode = Mode.Dynamic;
        public float period = 2f;
        public float sensitivity = 10f;
        public float maximumPeriod = 2f;

        private Vector3 lastDestination = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
        private float lastRepathTime = float.NegativeInfinity;

        /// <summary>
        /// EveryNSeconds: every period seconds. Dynamic: at least every maximumPeriod seconds, and
        /// sooner when the destination has moved by more than distance/sensitivity.
        /// </summary>
        public virtual bool ShouldRecalculatePath(Vector3 position, float radius, Vector3 destination)
        {
            if (mode == Mode.Never || float.IsPositiveInfinity(destination.x))
            {
                return false;
            }
            float timeSinceLast = Time.time - lastRepathTime;
            if (mode == Mode.EveryNSeconds)
            {
                return timeSinceLast >= period;
            }
            if (float.IsPositiveInfinity(lastDestination.x) || timeSinceLast >= maximumPeriod)
            {
                return true;
            }
            float moved = (destination - lastDestination).magnitude;
            float distanceToTarget = Mathf.Max((position - lastDestination).magnitude - radius, 0.01f);
            return moved * sensitivity > distanceToTarget;
        }

        public virtual void Reset()
        {
            lastRepathTime = float.NegativeInfinity;
            lastDestination = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
        }

        public virtual void DidRecalculatePath(Vector3 destination)
        {
            lastRepathTime = Time.time;
            lastDestination = destination;
        }

        /// <summary>
        /// Draws nothing in this stub, while the library's AutoRepathPolicy draws a gizmo for its
        /// dynamic repath setting.
        /// </summary>
        public void DrawGizmos(Vector3 position, float radius)
        {
        }
    }

    /// <summary>
    /// Common part of the movement scripts. Paths its Seeker completes (its own searches and
    /// requests made straight on the Seeker) become the path it follows. Movement runs in Update:
    /// on the XZ plane, the height of the transform is left to other scripts.
    /// </summary>
    [RequireComponent(typeof(Seeker))]
    public abstract class AIBase : VersionedMonoBehaviour
    {
        public float radius = 0.5f;
        public float height = 2f;
        public bool canMove = true;
        public bool canSearch = true;
        public float maxSpeed = 1f;
        public OrientationMode orientation = OrientationMode.ZAxisForward;
        public bool enableRotation = true;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public AutoRepathPolicy autoRepath = new AutoRepathPolicy();
        /// <summary>
        /// Nothing in this stub's movement reads this setting. The library's AIPath uses it with an
        /// attached RVOController to stop agents early at a crowded destination.
        /// </summary>
        public RVODestinationCrowdedBehavior rvoDensityBehavior = new RVODestinationCrowdedBehavior(true, 0.5f, false);

        [NonSerialized]
        public Action onSearchPath;

        protected Transform tr;
        protected Seeker seeker;
        protected RVOController rvoController;
        protected bool waitingForPathCalculation;
        protected bool startHasRun;
        protected Vector3 velocity2D;
        protected float lastDeltaTime;

        private Vector3 destinationField = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
        private Seeker subscribedSeeker;

        protected static readonly Color ShapeGizmoColor = new Color(240 / 255f, 213 / 255f, 30 / 255f);

        public Vector3 position { get { return tr != null ? tr.position : transform.position; } }

        public Quaternion rotation
        {
            get { return tr != null ? tr.rotation : transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>Positive infinity in x means no destination.</summary>
        public virtual Vector3 destination
        {
            get { return destinationField; }
            set { destinationField = value; }
        }

        public Vector3 velocity { get { return lastDeltaTime > 0.000001f ? velocity2D : Vector3.zero; } }
        public bool reachedEndOfPath { get; protected set; }
        public bool pathPending { get { return waitingForPathCalculation; } }
        public bool isStopped { get; set; }

        public abstract Vector3 endOfPath { get; }

        public float speed
        {
            get { return maxSpeed; }
            set { maxSpeed = value; }
        }

        protected virtual bool shouldRecalculatePath
        {
            get { return canSearch && !waitingForPathCalculation && autoRepath.ShouldRecalculatePath(position, radius, destination); }
        }

        public Vector3 GetFeetPosition()
        {
            return position;
        }

        protected virtual void FindComponents()
        {
            tr = transform;
            seeker = GetComponent<Seeker>();
            rvoController = GetComponent<RVOController>();
        }

        private void SubscribeToSeeker()
        {
            if (seeker != null && subscribedSeeker != seeker)
            {
                if (subscribedSeeker != null)
                {
                    subscribedSeeker.pathCallback -= OnPathComplete;
                }
                seeker.pathCallback += OnPathComplete;
                subscribedSeeker = seeker;
            }
        }

        protected virtual void OnEnable()
        {
            FindComponents();
            SubscribeToSeeker();
            Init();
        }

        protected virtual void Start()
        {
            startHasRun = true;
            Init();
        }

        private void Init()
        {
            if (startHasRun)
            {
                if (canMove)
                {
                    Teleport(position, false);
                }
                autoRepath.Reset();
                if (shouldRecalculatePath)
                {
                    SearchPath();
                }
            }
        }

        protected virtual void OnDisable()
        {
            ClearPath();
            if (subscribedSeeker != null)
            {
                subscribedSeeker.CancelCurrentPathRequest();
                subscribedSeeker.pathCallback -= OnPathComplete;
                subscribedSeeker = null;
            }
            velocity2D = Vector3.zero;
        }

        protected virtual void Update()
        {
            OnUpdate(Time.deltaTime);
        }

        /// <summary>One movement step: automatic repath, then movement when canMove.</summary>
        protected void OnUpdate(float dt)
        {
            if (tr == null || seeker == null)
            {
                FindComponents();
                SubscribeToSeeker();
            }
            if (shouldRecalculatePath)
            {
                SearchPath();
            }
            if (canMove)
            {
                MovementUpdate(dt, out Vector3 nextPosition, out Quaternion nextRotation);
                FinalizeMovement(nextPosition, nextRotation);
            }
        }

        public virtual void SearchPath()
        {
            if (float.IsPositiveInfinity(destination.x))
            {
                return;
            }
            onSearchPath?.Invoke();
            SetPath(ABPath.Construct(GetFeetPosition(), destination, null), false);
        }

        /// <summary>
        /// null clears the path; a new path is calculated by the Seeker; a calculated path is
        /// used at once.
        /// </summary>
        public void SetPath(Path path, bool updateDestinationFromPath = true)
        {
            if (seeker == null)
            {
                FindComponents();
                SubscribeToSeeker();
            }
            if (path == null)
            {
                CancelCurrentPathRequest();
                ClearPath();
            }
            else if (path.PipelineState == PathState.Created)
            {
                waitingForPathCalculation = true;
                seeker.CancelCurrentPathRequest();
                seeker.StartPath(path);
                autoRepath.DidRecalculatePath(destination);
            }
            else if (path.PipelineState == PathState.Returned)
            {
                if (seeker.GetCurrentPath() != path)
                {
                    seeker.CancelCurrentPathRequest();
                }
                else
                {
                    throw new ArgumentException("If you calculate the path using seeker.StartPath then this script will pick up the calculated path anyway as it listens for all paths the Seeker finishes calculating. You should not call SetPath in that case.");
                }
                OnPathComplete(path);
            }
            else
            {
                throw new ArgumentException("You must call the SetPath method with a path that either has been completely calculated or one whose path calculation has not been started at all.");
            }
        }

        protected void CancelCurrentPathRequest()
        {
            waitingForPathCalculation = false;
            if (seeker != null)
            {
                seeker.CancelCurrentPathRequest();
            }
        }

        protected abstract void OnPathComplete(Path newPath);

        protected abstract void ClearPath();

        public virtual void Teleport(Vector3 newPosition, bool clearPath = true)
        {
            if (clearPath)
            {
                ClearPath();
            }
            if (updatePosition)
            {
                transform.position = newPosition;
            }
            if (clearPath)
            {
                SearchPath();
            }
        }

        public void MovementUpdate(float deltaTime, out Vector3 nextPosition, out Quaternion nextRotation)
        {
            lastDeltaTime = deltaTime;
            MovementUpdateInternal(deltaTime, out nextPosition, out nextRotation);
        }

        protected abstract void MovementUpdateInternal(float deltaTime, out Vector3 nextPosition, out Quaternion nextRotation);

        /// <summary>Applies the rotation (only when enableRotation) and the position.</summary>
        public virtual void FinalizeMovement(Vector3 nextPosition, Quaternion nextRotation)
        {
            if (enableRotation && updateRotation)
            {
                tr.rotation = nextRotation;
            }
            if (updatePosition)
            {
                tr.position = nextPosition;
            }
        }
    }

    /// <summary>Follows its path at up to maxSpeed, steering at a point pickNextWaypointDist ahead on the path.</summary>
    public class AIPath : AIBase, IAstarAI
    {
        /// <summary>Degrees per second.</summary>
        public float rotationSpeed = 360f;
        public float slowdownDistance = 0.6f;
        public float pickNextWaypointDist = 2f;
        public float endReachedDistance = 0.2f;
        public CloseToDestinationMode whenCloseToDestination = CloseToDestinationMode.Stop;

        protected Path path;
        protected PathInterpolator interpolator = new PathInterpolator();

        public float remainingDistance
        {
            get { return interpolator.valid ? interpolator.remainingDistance + DistanceXZ(interpolator.position, position) : float.PositiveInfinity; }
        }

        public bool reachedDestination
        {
            get
            {
                if (!reachedEndOfPath || float.IsPositiveInfinity(destination.x))
                {
                    return false;
                }
                return remainingDistance + DistanceXZ(destination, interpolator.endPoint) < endReachedDistance;
            }
        }

        public bool hasPath { get { return interpolator.valid; } }

        public Vector3 steeringTarget
        {
            get { return interpolator.valid ? interpolator.PointAtDistance(interpolator.distance + pickNextWaypointDist) : position; }
        }

        public override Vector3 endOfPath
        {
            get
            {
                if (interpolator.valid)
                {
                    return interpolator.endPoint;
                }
                return float.IsPositiveInfinity(destination.x) ? position : destination;
            }
        }

        Quaternion IAstarAI.rotation
        {
            get { return rotation; }
            set { rotation = value; }
        }

        float IAstarAI.maxSpeed
        {
            get { return maxSpeed; }
            set { maxSpeed = value; }
        }

        bool IAstarAI.canSearch
        {
            get { return canSearch; }
            set { canSearch = value; }
        }

        bool IAstarAI.canMove
        {
            get { return canMove; }
            set { canMove = value; }
        }

        Action IAstarAI.onSearchPath
        {
            get { return onSearchPath; }
            set { onSearchPath = value; }
        }

        /// <summary>Called when the end of the path is reached (once per path).</summary>
        public virtual void OnTargetReached()
        {
        }

        /// <summary>buffer = current position + the rest of the path; stale when there is no path.</summary>
        public void GetRemainingPath(List<Vector3> buffer, out bool stale)
        {
            buffer.Clear();
            buffer.Add(position);
            if (!interpolator.valid)
            {
                stale = true;
                return;
            }
            stale = false;
            interpolator.GetRemainingPath(buffer);
        }

        public override void Teleport(Vector3 newPosition, bool clearPath = true)
        {
            reachedEndOfPath = false;
            base.Teleport(newPosition, clearPath);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            if (path != null)
            {
                path.Release(this);
            }
            path = null;
            interpolator.SetPath(null);
            reachedEndOfPath = false;
        }

        protected override void OnPathComplete(Path newPath)
        {
            ABPath p = newPath as ABPath;
            if (p == null)
            {
                throw new Exception("This function only handles ABPaths, do not use special path types");
            }
            waitingForPathCalculation = false;
            p.Claim(this);
            if (p.error)
            {
                p.Release(this);
                SetPath(null);
                return;
            }
            if (path != null)
            {
                path.Release(this);
            }
            path = p;
            if (path.vectorPath.Count == 1)
            {
                path.vectorPath.Add(path.vectorPath[0]);
            }
            interpolator.SetPath(path.vectorPath);
            reachedEndOfPath = false;
            interpolator.MoveToLocallyClosestPoint(GetFeetPosition());
            if (remainingDistance <= endReachedDistance)
            {
                reachedEndOfPath = true;
                OnTargetReached();
            }
        }

        protected override void ClearPath()
        {
            CancelCurrentPathRequest();
            if (path != null)
            {
                path.Release(this);
            }
            path = null;
            interpolator.SetPath(null);
            reachedEndOfPath = false;
        }

        /// <summary>
        /// The agent jumps straight to full speed toward steeringTarget in the XZ plane and keeps
        /// its current y. No acceleration, gravity or RVO avoidance is applied. The library's
        /// AIPath accelerates with maxAcceleration, can use a movement plane other than XZ, applies
        /// gravity and passes its velocity to an attached RVOController.
        /// </summary>
        protected override void MovementUpdateInternal(float deltaTime, out Vector3 nextPosition, out Quaternion nextRotation)
        {
            Vector3 current = tr.position;
            nextRotation = tr.rotation;
            if (!interpolator.valid)
            {
                velocity2D = Vector3.zero;
                nextPosition = current;
                return;
            }

            interpolator.MoveToLocallyClosestPoint(current);
            float remaining = remainingDistance;
            if (remaining <= endReachedDistance && !reachedEndOfPath)
            {
                reachedEndOfPath = true;
                OnTargetReached();
            }

            float speedNow = isStopped ? 0f : maxSpeed;
            if (reachedEndOfPath && whenCloseToDestination == CloseToDestinationMode.Stop)
            {
                speedNow = 0f;
            }
            else if (slowdownDistance > 0f && remaining < slowdownDistance)
            {
                speedNow *= Mathf.Max(remaining / slowdownDistance, 0.1f);
            }

            Vector3 target = steeringTarget;
            Vector2 from = new Vector2(current.x, current.z);
            Vector2 to = new Vector2(target.x, target.z);
            Vector2 next = Vector2.MoveTowards(from, to, speedNow * deltaTime);
            nextPosition = new Vector3(next.x, current.y, next.y);
            velocity2D = deltaTime > 0f ? (nextPosition - current) / deltaTime : Vector3.zero;

            Vector2 dir = to - from;
            if (enableRotation && dir.sqrMagnitude > 0.000001f)
            {
                Quaternion look = orientation == OrientationMode.YAxisForward
                    ? Quaternion.LookRotation(Vector3.forward, new Vector3(dir.x, dir.y, 0f))
                    : Quaternion.LookRotation(new Vector3(dir.x, 0f, dir.y));
                nextRotation = Quaternion.RotateTowards(tr.rotation, look, rotationSpeed * deltaTime);
            }
        }

        private static float DistanceXZ(Vector3 a, Vector3 b)
        {
            float dx = a.x - b.x;
            float dz = a.z - b.z;
            return Mathf.Sqrt(dx * dx + dz * dz);
        }
    }

    /// <summary>Keeps the agent's destination on the target's position.</summary>
    public class AIDestinationSetter : VersionedMonoBehaviour
    {
        public Transform target;
        private IAstarAI ai;

        protected virtual void OnEnable()
        {
            ai = FindAI();
            if (ai != null)
            {
                ai.onSearchPath += Update;
            }
        }

        protected virtual void OnDisable()
        {
            if (ai != null)
            {
                ai.onSearchPath -= Update;
            }
        }

        private IAstarAI FindAI()
        {
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                if (mb is IAstarAI found)
                {
                    return found;
                }
            }
            return null;
        }

        protected virtual void Update()
        {
            if (ai == null)
            {
                ai = FindAI();
            }
            if (target != null && ai != null)
            {
                ai.destination = target.position;
            }
        }
    }
}
