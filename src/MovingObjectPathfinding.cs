/*
 * Extends the Pathfinding library's AIPath to move units and animals. When the agent's own
 * rotation is off and a ControllableUnit is present, it turns the agent toward a point further
 * along the remaining path and tracks which path node the agent is on. On the first arrival it
 * stops movement and path searching and notifies the ControllableUnit and AnimalClickableObject on
 * the same object. Nothing here resets targetReached, canMove or canSearch afterwards. Animal
 * states poll targetReached to choose their next destination.
 */
using System.Collections.Generic;
using UnityEngine;
using Pathfinding;
using Pathfinding.Drawing;
using Pathfinding.Jobs;
using Pathfinding.RVO;
using Pathfinding.Util;
using UnityEngine.Profiling;

public class MovingObjectPathfinding : AIPath
{
    public AIDestinationSetter destinationSetter;
    public ControllableUnit controllableUnit;
    public AnimalClickableObject currentAnimalClickableObject;
    private Seeker seekerComp;
    public bool targetReached;
    public int currentNodeIndex;
    private bool mopStartHasRun;
    /// <summary>
    /// Reused buffer that GetRemainingPath refills each frame, so rotation needs no new list per
    /// frame.
    /// </summary>
    private List<Vector3> remainingPoints = new List<Vector3>(0);

    void Awake()
    {
        seekerComp = GetComponent<Seeker>();
        controllableUnit = GetComponent<ControllableUnit>();
        currentAnimalClickableObject = GetComponent<AnimalClickableObject>();
    }

    /// <summary>
    /// Replaces the base Start; Init teleports the agent to its current position without clearing
    /// its path, resets auto-repath timing, and searches for a path if one is due.
    /// </summary>
    protected override void Start()
    {
        mopStartHasRun = true;
        Init();
    }

    private void Init()
    {
        if (mopStartHasRun)
        {
            if (canMove)
            {
                Vector3 pos = position;
                Teleport(pos, false);
            }

            autoRepath.Reset();
            if (shouldRecalculatePath) SearchPath();
        }
    }
    
    /// <summary>
    /// NNConstraint.None drops walkability and tag filtering for the nearest-node lookup of start
    /// and end, while constrainDistance keeps the lookup within the maximum nearest-node distance.
    /// The finished path goes to onPathDelegate through the Seeker.
    /// </summary>
    public void StartPath(Vector3 start, Vector3 end, OnPathDelegate onPathDelegate)
    {
        var abPath = ABPath.Construct(start, end, null);
        abPath.nnConstraint = NNConstraint.None;
        abPath.nnConstraint.constrainDistance = true;
        seekerComp.StartPath(abPath, onPathDelegate);
    }

    public override void FinalizeMovement(Vector3 nextPosition, Quaternion nextRotation)
    {
        if (!enableRotation && controllableUnit != null)
        {
            GetRemainingPath(remainingPoints, out bool stale);
            if (path != null)
            {
                // Estimates how many smoothed path points fall on each graph node. For example, 30
                // vector points over 10 nodes give 3, so segment 7 maps to node 2; 4 points over
                // 10 nodes round to 0 and are raised to 1.
                int currentPathVectorNodeRatio = Mathf.Max(1, Mathf.RoundToInt((float)path.vectorPath.Count / (float)path.path.Count));
                // The ratio is kept at least 1 so this division stays defined.
                int newCurrentIndex = Mathf.FloorToInt(interpolator.segmentIndex / currentPathVectorNodeRatio);
                // An index past the node list is ignored, so the previous node index is kept.
                if (newCurrentIndex < path.path.Count)
                {
                    currentNodeIndex = newCurrentIndex;
                }
            }

            // Aims at the first remaining point by default, and at the point targetPathPoint steps
            // along when enough points remain; for example, targetPathPoint 2 needs at least 3
            // points.
            Vector3 dir = remainingPoints[0] - transform.position;
            if (remainingPoints.Count > controllableUnit.targetPathPoint)
            {
                dir = remainingPoints[controllableUnit.targetPathPoint] - transform.position;
            }

            // Flattening the direction keeps the turn about the vertical axis only.
            dir.y = 0;
            // We want to rotate by an angle which would be
            // rotationSpeed * Time.deltaTime in degrees, but we have to convert it to radians
            float maxRadiansDelta = rotationSpeed * Mathf.Deg2Rad * Time.deltaTime;
            // A magnitude delta of 0 keeps the forward vector's length, and the turn is capped per
            // frame; for example, rotationSpeed 360 at 0.02 s allows 7.2 degrees.
            Vector3 slerpDir = Vector3.RotateTowards(transform.forward, dir, maxRadiansDelta, 0);
            
            transform.rotation = Quaternion.LookRotation(slerpDir);
        }

        base.FinalizeMovement(nextPosition, nextRotation);
    }

    /// <summary>
    /// The targetReached flag makes the notifications fire once per arrival even if the library
    /// reports the target again.
    /// </summary>
    public override void OnTargetReached()
    {
        if (!targetReached)
        {
            targetReached = true;
            canMove = false;
            canSearch = false;
            if (controllableUnit)
            {
                controllableUnit.OnTargetReached();
            }
            if (currentAnimalClickableObject)
            {
                currentAnimalClickableObject.OnTargetReached();
            }
        }
    }

    /// <summary>
    /// Batch update for several agents. It first runs one crowding density job for the agents with
    /// an enabled RVO controller, then advances each agent by the frame's time step. Physics
    /// transforms are synced before and after, so raycasts see current positions.
    /// </summary>
    void OnUpdate(MovingObjectPathfinding[] components, int count, BatchedEvents.Event ev) {
        // Perform movement calculations for all AIPaths
        // We fetch time.deltaTime and Time.fixedDeltaTime from the main thread
        // because some engine calls may be required, which cannot be done from
        // another thread.
        var dt = ev == BatchedEvents.Event.FixedUpdate ? Time.fixedDeltaTime : Time.deltaTime;

        // This is required to be able to use raycasts that take this object's collider into account
        Physics.SyncTransforms();
        Physics2D.SyncTransforms();

        // Handle RVO crowded behavior at destination
        if (RVOSimulator.active != null) {
            // Counting first sizes the job exactly. The fill and read-back loops below must visit
            // agents in the same order, so that each job index matches the same agent.
            int densityCheckCount = 0;
            for (int i = 0; i < count; i++) {
                densityCheckCount += components[i].rvoController != null && components[i].rvoController.enabled ? 1 : 0;
            }

            var densityCheckJob = new RVODestinationCrowdedBehavior.JobDensityCheck(densityCheckCount, dt);
            int index = 0;
            for (int i = 0; i < count; i++) {
                var movementComponent = components[i];
                if (movementComponent.rvoController != null && movementComponent.rvoController.enabled) {
                    densityCheckJob.Set(index, movementComponent.rvoController.rvoAgent.AgentIndex, movementComponent.endOfPath, movementComponent.rvoDensityBehavior.densityThreshold, movementComponent.rvoDensityBehavior.progressAverage);
                    index++;
                }
            }

            // The batch size scales with the agent count; 40 agents give batches of 2.
            var densityCheckHandle = densityCheckJob.ScheduleBatch(densityCheckCount, densityCheckCount/16);
            densityCheckHandle.Complete();
            index = 0;
            for (int i = 0; i < count; i++) {
                MovingObjectPathfinding movementComponent = components[i];
                if (movementComponent.rvoController != null && movementComponent.rvoController.enabled) {
                    movementComponent.rvoDensityBehavior.ReadJobResult(ref densityCheckJob, index);
                    index++;
                }
            }
            // Native job memory is released only after every result has been read back.
            densityCheckJob.Dispose();
        }

        // Update all components
        for (int i = 0; i < count; i++) {
            MovingObjectPathfinding movementComponent = components[i];
            // Skips entries whose component has been destroyed.
            if (movementComponent == null) continue;
            movementComponent.OnUpdate(dt);
        }

        // This is required since the next time AIPath scripts run can depend on the new positions we just calculated
        Physics.SyncTransforms();
        Physics2D.SyncTransforms();
    }

    public override void DrawGizmos()
    {
        // Outside play mode, or while disabled, component references are looked up again before
        // drawing.
        if (!Application.isPlaying || !enabled) FindComponents();
        if (tr == null)
        {
            return;
        }

        Color shapeColor = ShapeGizmoColor;

        if (rvoController != null && rvoController.locked)
        {
            shapeColor *= 0.5f;
        }

        // Y-axis-forward agents are drawn as a flat circle of zero height; others as a cylinder
        // scaled by the transform's height and radius.
        if (orientation == OrientationMode.YAxisForward)
        {
            Draw.WireCylinder(position, Vector3.forward, 0, radius*tr.localScale.x, shapeColor);
        }
        else
        {
            Draw.WireCylinder(position, rotation * Vector3.up, tr.localScale.y * height, radius * tr.localScale.x, shapeColor);
        }

        // An infinite x marks no destination, so the blue marker is drawn only when a destination
        // is set during play.
        if (!float.IsPositiveInfinity(destination.x) && Application.isPlaying)
        {
            Draw.CircleXZ(destination, 0.2f, Color.blue);
        }

        autoRepath.DrawGizmos(position, radius);
    }
}
