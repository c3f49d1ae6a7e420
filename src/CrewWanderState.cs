using UnityEngine;

/// <summary>
/// Walks to a random point inside the crew member's current building, then goes idle. Crew without
/// a body go idle at once.
/// </summary>
public class CrewWanderState : ICrewState
{
    public void OnActiveObject(CrewManager crewManager, Crew currentCrew, ObjectToPool currentObject)
    {
        currentCrew.crewObject = currentObject;
    }

    public void OnEnterState(CrewManager crewManager, Crew currentCrew)
    {
        if (currentCrew.crewObject == null || currentCrew.currentBuildingModule == null)
        {
            return;
        }

        BuildingModule building = currentCrew.currentBuildingModule;

        // The point is taken in mesh space, rotated by the building's asset rotation and offset by
        // its position, as for crew placed in the central hub.
        Vector3 wanderPosition = SYLALIAUtilities.RotateVector3(SYLALIAUtilities.RandomPointOnMesh(building.childBuildingPrefab.navMeshFilter.mesh),
            building.buildingAssets.transform.rotation, Vector3.zero);
        wanderPosition += building.transform.position;

        crewManager.crewNavigationManager.EnableNavMeshAgent(currentCrew.crewObject.crewClickableObject.navMeshAgent);
        currentCrew.crewObject.crewClickableObject.navMeshAgent.SetDestination(wanderPosition);
    }

    public void OnExitState(CrewManager crewManager, Crew currentCrew)
    {
        // Default Statement
    }

    public ICrewState OnUpdateState(CrewManager crewManager, Crew currentCrew)
    {
        if (currentCrew.crewObject == null)
        {
            return crewManager.crewStateManager.crewIdleState;
        }

        UnityEngine.AI.NavMeshAgent navMeshAgent = currentCrew.crewObject.crewClickableObject.navMeshAgent;
        if (!navMeshAgent.pathPending && navMeshAgent.remainingDistance <= navMeshAgent.stoppingDistance)
        {
            return crewManager.crewStateManager.crewIdleState;
        }

        return crewManager.crewStateManager.crewWanderState;
    }
}
