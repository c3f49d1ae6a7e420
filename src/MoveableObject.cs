/*
 * Clickable object that moves by pathfinding. Setting a destination compares the current position
 * with it using a margin of 1. When they match, movement starts at once and a path search is
 * requested; otherwise a path is requested and movement starts when it completes.
 * RotateTowardsTarget turns the object toward the path's steering target and starts movement once
 * the angle between them matches zero within a margin of 1.
 */
using UnityEngine;
using Pathfinding;

public class MoveableObject : LivingObject
{
    public MovingObjectPathfinding movingObjectPathfinding;
    public AIPath aIPath;
    public bool requiresRotation;
    public Vector3 targetDirection;

    /// <summary>
    /// Assigns a transforms position to our AI movement state as a destination and starts movement between the transforms.
    /// </summary>
    /// <param name="destinationTransform"></param>
    public void SetDestinationTransform(Transform destinationTransform)
    {
        SetDestinationPos(destinationTransform.position);
    }

    /// <summary>
    /// Sets the destinationPosition vector3 to the vector3 arguement, and starts movement towards the set vector3.
    /// </summary>
    /// <param name="destinationPosition"></param>
    public void SetDestinationPos(Vector3 destinationPosition)
    {
        if (SYLALIAUtilities.EqualsWithErrorMargin(transform.position, destinationPosition, 1))
        {
            StartMovement();
            movingObjectPathfinding.destination = destinationPosition;
            movingObjectPathfinding.SearchPath();
        }
        else
        {
            movingObjectPathfinding.destination = destinationPosition;
            movingObjectPathfinding.targetReached = false;
            // targetReached is cleared first so that states polling it do not see the old arrival,
            // and StartPath calls OnPathComplete when the path is ready.
            movingObjectPathfinding.StartPath(transform.position, destinationPosition, OnPathComplete);
        }
    }

    public virtual void OnPathComplete(Path p)
    {
        StartMovement();
    }

    public void RotateTowardsTarget()
    {
        // RotateTowards takes its maximum step in radians, so rotationSpeed is converted from
        // degrees; for example, 90 degrees per second at 0.02 s per frame gives about 0.031 rad.
        float step = movingObjectPathfinding.rotationSpeed * Mathf.Deg2Rad * Time.deltaTime;
        Vector3 dir = Vector3.RotateTowards(transform.forward, targetDirection, step, 0.0f);
        Vector3 targetDir = movingObjectPathfinding.steeringTarget - transform.position;
        // Flattened to the horizontal plane, so the object only turns about the vertical axis.
        targetDir.y = 0;
        transform.rotation = Quaternion.LookRotation(dir);
        // When the object sits on the steering target, the previous targetDirection is kept
        // instead of a zero vector.
        if (targetDir.magnitude != 0)
        {
            targetDirection = targetDir;
        }
        if (SYLALIAUtilities.EqualsWithErrorMargin(Mathf.Abs(Vector3.SignedAngle(targetDirection, transform.forward, Vector3.up)), 0, 1))
        {
            StartMovement();
        }
    }

    public virtual void StartMovement()
    {
        requiresRotation = false;
        movingObjectPathfinding.canMove = true;
        // Automatic path searching is turned off here, and targetReached is cleared.
        movingObjectPathfinding.canSearch = false;
        movingObjectPathfinding.targetReached = false;
    }
}
