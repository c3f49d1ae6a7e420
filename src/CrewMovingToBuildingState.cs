using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Walks the crew member along the path set by the navigation manager. The walk ends when the body
/// reaches the end of the path, or once the time the path should take at walking speed has passed
/// (bodiless crew travel on that time alone); the crew member is then in the path's end building and
/// wanders there.
/// </summary>
public class CrewMovingToBuildingState : ICrewState
{
    public void OnActiveObject(CrewManager crewManager, Crew currentCrew, ObjectToPool currentObject)
    {
        currentCrew.crewObject = currentObject;

        // A body handed out mid-walk picks up the walk where the path ends.
        if (currentCrew.crewNavMeshPathDetails != null)
        {
            crewManager.crewNavigationManager.EnableNavMeshAgent(currentObject.crewClickableObject.navMeshAgent);
            currentObject.crewClickableObject.navMeshAgent.SetDestination(currentCrew.crewNavMeshPathDetails.destinationPosition);
        }
    }

    /// <summary>
    /// Restarts the walk timer and estimates the walk from the path length and the agent's speed.
    /// </summary>
    public void OnEnterState(CrewManager crewManager, Crew currentCrew)
    {
        currentCrew.pathTimeElapsed = 0;

        if (currentCrew.crewObject != null)
        {
            currentCrew.walkSpeed = currentCrew.crewObject.crewClickableObject.navMeshAgent.speed;
        }

        float pathLength = 0;
        if (currentCrew.navMeshPath != null)
        {
            pathLength = SYLALIAUtilities.GetTotalDistance(new List<Vector3>(currentCrew.navMeshPath.corners));
        }

        currentCrew.pathEstinmatedTime = currentCrew.walkSpeed > 0 ? pathLength / currentCrew.walkSpeed : 0;
    }

    public void OnExitState(CrewManager crewManager, Crew currentCrew)
    {
        // Default Statement
    }

    public ICrewState OnUpdateState(CrewManager crewManager, Crew currentCrew)
    {
        CheckPathDetails pathDetails = currentCrew.crewNavMeshPathDetails;
        if (pathDetails == null)
        {
            return crewManager.crewStateManager.crewWanderState;
        }

        currentCrew.pathTimeElapsed += crewManager.crewStateManager.stateUpdateInterval;

        bool bodyArrived = false;
        if (currentCrew.crewObject != null)
        {
            NavMeshAgent navMeshAgent = currentCrew.crewObject.crewClickableObject.navMeshAgent;
            bodyArrived = !navMeshAgent.pathPending && navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance;
        }

        if (!bodyArrived && currentCrew.pathTimeElapsed < currentCrew.pathEstinmatedTime)
        {
            return crewManager.crewStateManager.crewMovingToBuilding;
        }

        // A body still on its way when the time is up is put at the end of the path.
        if (currentCrew.crewObject != null && !bodyArrived)
        {
            currentCrew.crewObject.crewClickableObject.navMeshAgent.Warp(pathDetails.destinationPosition);
        }

        currentCrew.currentBuildingModule = pathDetails.endDestinationBuildingModule;
        currentCrew.crewLastViewedPosition = pathDetails.destinationPosition;
        currentCrew.hasLastViewPosition = true;

        return crewManager.crewStateManager.crewWanderState;
    }
}
