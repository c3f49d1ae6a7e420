using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Finds routes for crew and sets their bodies moving. A crew member can walk to a building when
/// the building they stand in and the target are joined by completed buildings and tunnels and the
/// nav mesh gives a complete path. Otherwise a route may run through a dock they can walk to, a
/// transport submarine, and a dock that is joined to the target.
/// </summary>
public class CrewNavigationManager : MonoBehaviour
{
    [Header("Nav Mesh")]
    [Tooltip("How far from a building's nav mesh origin the nearest point on the nav mesh is looked for.")]
    public float navMeshSampleDistance = 5f;

    /// <summary>
    /// Returns the walk to the building, or null when there is none. With assignPathToCrew the
    /// path and its details are stored on the crew member.
    /// </summary>
    public CheckPathDetails CheckPath(Crew currentCrew, BuildingModule destinationBuildingModule, bool assignPathToCrew)
    {
        Vector3 startPosition = GetCrewPosition(currentCrew);
        BuildingModule startBuildingModule = GetBuildingAtPosition(startPosition, currentCrew.currentBuildingModule);

        if (!IsConnectedThroughTunnels(startBuildingModule, destinationBuildingModule))
        {
            return null;
        }

        Vector3 destinationPosition = destinationBuildingModule.childBuildingPrefab.navMeshFilter.transform.position;
        if (NavMesh.SamplePosition(destinationPosition, out NavMeshHit hit, navMeshSampleDistance, NavMesh.AllAreas))
        {
            destinationPosition = hit.position;
        }

        NavMeshPath path = new NavMeshPath();
        if (!NavMesh.CalculatePath(startPosition, destinationPosition, NavMesh.AllAreas, path) || path.status != NavMeshPathStatus.PathComplete)
        {
            return null;
        }

        CheckPathDetails checkPathDetails = new CheckPathDetails
        {
            destinationPosition = destinationPosition,
            endDestinationBuildingModule = destinationBuildingModule
        };

        if (assignPathToCrew)
        {
            currentCrew.navMeshPath = path;
            currentCrew.crewNavMeshPathDetails = checkPathDetails;
        }

        return checkPathDetails;
    }

    /// <summary>
    /// Returns a route through two fully functional docks, or null when there is none: the nearest
    /// dock the crew member can walk to, and the dock nearest the target among those joined to it.
    /// With assignPathToCrew the walk to the origin dock is stored on the crew member.
    /// </summary>
    public CheckPathViaDockDetails CheckPathViaDocks(Crew currentCrew, BuildingModule destinationBuildingModule, bool assignPathToCrew)
    {
        Vector3 startPosition = GetCrewPosition(currentCrew);
        Vector3 endPosition = destinationBuildingModule.transform.position;

        List<BuildingModule> docks = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.dockModule != null && x.FullyFunctional).ToList();

        BuildingModule originDock = null;
        float originDockDistance = float.MaxValue;
        for (int i = 0; i < docks.Count; i++)
        {
            float distance = Vector3.Distance(startPosition, docks[i].transform.position);
            if (distance < originDockDistance && CheckPath(currentCrew, docks[i], false) != null)
            {
                originDock = docks[i];
                originDockDistance = distance;
            }
        }

        if (originDock == null)
        {
            return null;
        }

        BuildingModule destinationDock = null;
        float destinationDockDistance = float.MaxValue;
        for (int i = 0; i < docks.Count; i++)
        {
            if (docks[i] == originDock)
            {
                continue;
            }

            float distance = Vector3.Distance(endPosition, docks[i].transform.position);
            if (distance < destinationDockDistance && IsConnectedThroughTunnels(docks[i], destinationBuildingModule))
            {
                destinationDock = docks[i];
                destinationDockDistance = distance;
            }
        }

        if (destinationDock == null)
        {
            return null;
        }

        return new CheckPathViaDockDetails
        {
            originDockPath = CheckPath(currentCrew, originDock, assignPathToCrew),
            originDock = originDock,
            transportationRoute = new TransportationRoute
            {
                crew = currentCrew,
                originDock = originDock.dockModule,
                destinationDock = destinationDock.dockModule,
                originBuilding = currentCrew.currentBuildingModule,
                destinationBuildingModule = destinationBuildingModule
            }
        };
    }

    /// <summary>
    /// Sends the body to the position and records where the walk ends. The crew's own destination
    /// building is left alone, so a walk to a dock keeps the final building.
    /// </summary>
    public void SetCrewDestination(Vector3 destinationPosition, BuildingModule endDestinationBuildingModule, ObjectToPool crewObject)
    {
        EnableNavMeshAgent(crewObject.crewClickableObject.navMeshAgent);
        crewObject.crewClickableObject.navMeshAgent.SetDestination(destinationPosition);

        crewObject.crew.crewNavMeshPathDetails = new CheckPathDetails
        {
            destinationPosition = destinationPosition,
            endDestinationBuildingModule = endDestinationBuildingModule
        };
    }

    /// <summary>
    /// Puts the agent where the body's transform already is, so it does not pull the body back.
    /// </summary>
    public void WarpNavMeshAgent(CrewClickableObject crewClickableObject)
    {
        crewClickableObject.navMeshAgent.Warp(crewClickableObject.transform.position);
    }

    public void EnableNavMeshAgent(NavMeshAgent navMeshAgent)
    {
        navMeshAgent.enabled = true;
    }

    /// <summary>
    /// Where the body stands, or the last viewed position for crew without a body.
    /// </summary>
    private Vector3 GetCrewPosition(Crew currentCrew)
    {
        if (currentCrew.crewObject != null)
        {
            return currentCrew.crewObject.transform.position;
        }

        return currentCrew.crewLastViewedPosition;
    }

    /// <summary>
    /// The building whose volume holds the position, the given building first; the given building
    /// when none does. A crew member who has just left a transport submarine is in the destination
    /// dock while their current building is still the one they set out from.
    /// </summary>
    private BuildingModule GetBuildingAtPosition(Vector3 position, BuildingModule currentBuildingModule)
    {
        if (currentBuildingModule != null && currentBuildingModule.buildingVolumeCollider != null && currentBuildingModule.buildingVolumeCollider.bounds.Contains(position))
        {
            return currentBuildingModule;
        }

        ObservableCollection<BuildingModule> buildingModules = SceneReferenceController.SR.buildingManager.buildingModules;
        for (int i = 0; i < buildingModules.Count; i++)
        {
            if (buildingModules[i].buildingVolumeCollider != null && buildingModules[i].buildingVolumeCollider.bounds.Contains(position))
            {
                return buildingModules[i];
            }
        }

        return currentBuildingModule;
    }

    /// <summary>
    /// Searches outward from the start through adjacent buildings and tunnels. Only completed
    /// buildings and tunnels are walked through; the target itself only has to be reached.
    /// </summary>
    private bool IsConnectedThroughTunnels(BuildingModule startBuildingModule, BuildingModule destinationBuildingModule)
    {
        if (startBuildingModule == destinationBuildingModule)
        {
            return true;
        }

        HashSet<BuildingModule> visited = new HashSet<BuildingModule> { startBuildingModule };
        Queue<BuildingModule> toSearch = new Queue<BuildingModule>();
        toSearch.Enqueue(startBuildingModule);

        while (toSearch.Count > 0)
        {
            List<BuildingModule> connectedBuildings = GetConnectedBuildings(toSearch.Dequeue());

            for (int i = 0; i < connectedBuildings.Count; i++)
            {
                BuildingModule next = connectedBuildings[i];

                if (next == null || visited.Contains(next))
                {
                    continue;
                }

                if (next == destinationBuildingModule)
                {
                    return true;
                }

                visited.Add(next);

                if (next.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
                {
                    toSearch.Enqueue(next);
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Buildings joined to this one: buildings snapped next to it and the tunnels on it, or for a
    /// tunnel, the buildings and tunnels at its ends. A tunnel is represented by its own
    /// BuildingModule.
    /// </summary>
    private List<BuildingModule> GetConnectedBuildings(BuildingModule buildingModule)
    {
        List<BuildingModule> connectedBuildings = new List<BuildingModule>(buildingModule.connectedAdjacentBuildings);

        for (int i = 0; i < buildingModule.connectedTunnels.Count; i++)
        {
            if (buildingModule.connectedTunnels[i] != null)
            {
                connectedBuildings.Add(buildingModule.connectedTunnels[i].buildingModule);
            }
        }

        if (buildingModule.tunnelModule != null)
        {
            connectedBuildings.AddRange(buildingModule.tunnelModule.connectedBuildingModules);

            for (int i = 0; i < buildingModule.tunnelModule.connectedTunnelModules.Count; i++)
            {
                if (buildingModule.tunnelModule.connectedTunnelModules[i] != null)
                {
                    connectedBuildings.Add(buildingModule.tunnelModule.connectedTunnelModules[i].buildingModule);
                }
            }
        }

        return connectedBuildings;
    }
}
