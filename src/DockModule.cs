/*
 * Runs a dock building's side of crew transport. It tracks which docking points are taken, queues
 * transport routes, hides and shows crew while they travel, and on arrival sends each crew member
 * on to a destination building or back to the central hub. A docking point is claimed with
 * GetNextFreeDockingPoint, and the index it returns (or -1) feeds GetDockingPointPosition and
 * later FreeUpDockingPointByIndex; the free flags are what SaveData and LoadData persist. Once
 * built, the dock raises the submarine cap by its docking point count, and destroying a completed
 * dock lowers it again. It can also draw straight lines from itself to every other dock.
 */
using Drawing;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain holder for one trip; Disembark reads its crew, destinationDock and
/// destinationBuildingModule to decide where the crew goes.
/// </summary>
public class TransportationRoute
{
    public Crew crew;
    public DockModule originDock;
    public DockModule destinationDock;
    public BuildingModule originBuilding;
    public BuildingModule destinationBuildingModule;
    private int priority = 1;
}

public class DockModule : MonoBehaviour, IBuildingFunctions, ISaveable
{
    #region Save & Load
    [Serializable]
    public struct SavableEntityData
    {
        public List<bool> dockingPointAvailability;
    }
    #endregion

    public BuildingModule buildingModule;

    /// <summary>
    /// Each point's free flag is the occupancy state; the number of points also sets how much this
    /// dock adds to the submarine cap.
    /// </summary>
    public List<DockingPoint> dockingPoints;
    public Queue<TransportationRoute> pendingRoutes = new Queue<TransportationRoute>();
    /// <summary>
    /// Renderers created by ActivateRoutesLineRenderer, one per other dock for each call.
    /// </summary>
    public List<LineRenderer> lineRenderers = new List<LineRenderer>();

    public void AddToQueue(TransportationRoute transportationRoute)
    {
        pendingRoutes.Enqueue(transportationRoute);
    }


    public void IsRouteAvailable(BuildingModule originBuildingModule, BuildingModule destinationBuildingModule)
    {
    }

    /// <summary>
    /// Hides the crew's mesh and locks it out of the crew lens while aboard; Disembark undoes all
    /// three changes.
    /// </summary>
    public void EmbarkCrew(TransportationRoute transportationRoute)
    {
        Crew crew = transportationRoute.crew;

        crew.crewObject.crewClickableObject.skinnedMeshRenderer.enabled = false;
        crew.crewObject.crewClickableObject.isCrewLensLockedOff = true;
        crew.onTransportSubmarine = true;
    }
    public void Disembark(TransportationRoute transportationRoute)
    {
        ObjectToPool crewObject = transportationRoute.crew.crewObject;

        crewObject.crewClickableObject.skinnedMeshRenderer.enabled = true;
        crewObject.crewClickableObject.isCrewLensLockedOff = false;
        transportationRoute.crew.onTransportSubmarine = false;

        // With no destination dock the crew has nowhere to land, so it goes straight to the
        // central hub.
        if (transportationRoute.destinationDock == null)
        {
            SceneReferenceController.SR.crewManager.crewAssignmentManager.AssignCrewToCentralHub(crewObject.crew, true);
            return;
        }

        if (transportationRoute.destinationBuildingModule != null)
        {
            // The crew is placed at the destination dock's navmesh point, not at the target
            // building; the rest of the trip is walked.
            crewObject.transform.position = transportationRoute.destinationDock.buildingModule.childBuildingPrefab.navMeshFilter.transform.position;
            crewObject.crew.crewLastViewedPosition = crewObject.transform.position;
            // Warp moves the NavMeshAgent itself; moving only the transform would not update the
            // agent's position on the navmesh.
            crewObject.crewClickableObject.navMeshAgent.Warp(transportationRoute.destinationDock.buildingModule.childBuildingPrefab.navMeshFilter.transform.position);


            // A null result means no path was produced; both branches below then compare the
            // crew's own destination with this route's building.
            CheckPathDetails pathDetails = SceneReferenceController.SR.crewManager.crewNavigationManager.CheckPath(crewObject.crew, transportationRoute.destinationBuildingModule, true);

            if (pathDetails != null)
            {
                SceneReferenceController.SR.crewManager.crewNavigationManager.SetCrewDestination(pathDetails.destinationPosition, transportationRoute.destinationBuildingModule, crewObject);

                crewObject.crew.currentBuildingModule = transportationRoute.destinationBuildingModule;

                // If the crew's destination changed during the trip, the route's building no
                // longer applies and RerouteCrew sends the crew on instead.
                if (crewObject.crew.destinationBuildingModule != transportationRoute.destinationBuildingModule)
                {
                    this.RerouteCrew(transportationRoute);
                }
                else // pendingRoute is same as destination (new pathdetail) if this statement is met.
                {
                    SceneReferenceController.SR.crewManager.crewStateManager.SetSpecificCrewState(transportationRoute.crew, SceneReferenceController.SR.crewManager.crewStateManager.crewMovingToBuilding);
                }
            }
            else
            {
                if (crewObject.crew.destinationBuildingModule != transportationRoute.destinationBuildingModule)
                {
                    this.RerouteCrew(transportationRoute);
                }
                else // if path was null but they are still on the same path that means the crew is close enough.
                {
                    // Without a path the crew is warped straight into the destination building and
                    // set to wander there.
                    crewObject.crewClickableObject.navMeshAgent.Warp(transportationRoute.destinationBuildingModule.childBuildingPrefab.navMeshFilter.transform.position);
                    crewObject.crew.currentBuildingModule = transportationRoute.destinationBuildingModule;

                    SceneReferenceController.SR.crewManager.crewStateManager.SetSpecificCrewState(transportationRoute.crew, SceneReferenceController.SR.crewManager.crewStateManager.crewWanderState);
                }
            }
        }
        else
        {
            // A route that has a dock but no destination building also ends at the central hub.
            SceneReferenceController.SR.crewManager.crewAssignmentManager.AssignCrewToCentralHub(crewObject.crew, true);
        }
    }

    private void RerouteCrew(TransportationRoute transportationRoute)
    {
        ObjectToPool crewObject = transportationRoute.crew.crewObject;

        // Crew with a workplace get a path check to their role's building; everyone else goes to
        // the central hub.
        if (crewObject.crew.workplaceBuildingModule != null)
        {
            SceneReferenceController.SR.crewManager.crewAssignmentManager.CheckCrewPathToDestination(crewObject.crew, crewObject.crew.crewWorkplaceRole.buildingModule, true);
        }
        else
        {
            SceneReferenceController.SR.crewManager.crewAssignmentManager.AssignCrewToCentralHub(crewObject.crew, true);
        }
    }

    public void ActivateRoutesLineRenderer()
    {
        // FindObjectsOfType returns only active docks and includes this one, hence the self check.
        DockModule[] dockModules = FindObjectsOfType<DockModule>();

        for (int i = 0; i < dockModules.Length; i++)
        {
            if (dockModules[i] != this)
            {
                LineRenderer lineRenderer = Instantiate(SceneReferenceController.SR.controllableUnitManager.pathLineRenderer, Vector3.zero, Quaternion.identity);
                lineRenderer.positionCount = 2;

                lineRenderers.Add(lineRenderer);

                lineRenderer.startWidth = SceneReferenceController.SR.controllableUnitManager.pathLinerendererWidth;
                lineRenderer.endWidth = SceneReferenceController.SR.controllableUnitManager.pathLinerendererWidth;

                lineRenderer.SetPosition(0, transform.position);
                lineRenderer.SetPosition(1, dockModules[i].transform.position);
            }
        }
    }
    public void DeactivateRoutesLineRenderer()
    {
        for (int i = lineRenderers.Count - 1; i >= 0; i--)
        {
            Destroy(lineRenderers[i]);
        }
    }

    public int GetNextFreeDockingPoint()
    {
        // Returns the index of the first free point after marking it taken, or -1 when none is
        // free. Example: free flags [false, true, true] give 1 and become [false, false, true].
        int selectedDockPoint = -1;

        for (int i = 0; i < dockingPoints.Count; i++)
        {
            if (dockingPoints[i].isFree)
            {
                selectedDockPoint = i;
                break;
            }
        }

        if (selectedDockPoint > -1)
        {
            DockingPoint dockPoint = dockingPoints[selectedDockPoint];
            dockPoint.isFree = false;
            // Writing the changed element back is what keeps the change if DockingPoint is a value
            // type.
            dockingPoints[selectedDockPoint] = dockPoint;

            return selectedDockPoint;
        }
        else
        {
            return -1;
        }

    }

    public Vector3 GetDockingPointPosition(int index)
    {
        // Any negative index, such as the -1 from a failed claim, gives a random point raised by
        // 10 to 29 units, since the integer Random.Range excludes its upper bound; at least one
        // docking point must exist.
        if (index > -1)
        {
            return dockingPoints[index].pos.position;
        }
        else
        {
            Vector3 fallbackPosition = dockingPoints[UnityEngine.Random.Range(0, dockingPoints.Count)].pos.position;
            Vector3 raisedFallbackPosition = new Vector3(fallbackPosition.x, fallbackPosition.y + UnityEngine.Random.Range(10, 30), fallbackPosition.z); // Randomly raise the fallback position by some value

            return raisedFallbackPosition;
        }
    }

    public void FreeUpDockingPointByIndex(int index)
    {
        // A negative index, such as the -1 from a failed claim, is ignored.
        if (index < 0)
        {
            return;
        }

        DockingPoint tempDockingPoint = dockingPoints[index];

        tempDockingPoint.isFree = true;

        dockingPoints[index] = tempDockingPoint;
    }

    #region BuildingFunctions
    public void OnPrePlacement() { }
    public void OnCancelPrePlacement() { }
    public void OnPlacementComplete() { }

    public void OnConstructionComplete()
    {
        // The submarine cap grows by one for each docking point.
        SceneReferenceController.SR.controllableUnitManager.AddToMaxSubmarineAmount(dockingPoints.Count);
    }

    public void OnFunctional() { }

    public void OnNonFunctional() { }

    public void OnSelect() { }

    public void OnDeselect() { }

    public void OnDestroyBuilding()
    {
        // Only a dock that finished construction added to the cap, so only such a dock takes its
        // count back off.
        if (buildingModule.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
        {
            SceneReferenceController.SR.controllableUnitManager.AddToMaxSubmarineAmount(-dockingPoints.Count);
        }
    }

    public void OnConnectionCompleteMale(BuildingModule buildingModule) { }

    public void OnConnectionCompleteFemale(BuildingModule buildingModule) { }

    public ValidityResponse OnValidityCheck()
    {
        // A dock never blocks placement; it reports valid with an empty message.
        return new ValidityResponse(true, "");
    }

    #endregion

    #region Save & Load Methods
    public object SaveData()
    {
        // Flags are stored in docking point order, so LoadData restores them by index.
        List<bool> tempDockingPointAvailability = new List<bool>(0);

        for (int i = 0; i < dockingPoints.Count; i++)
        {
            tempDockingPointAvailability.Add(dockingPoints[i].isFree);
        }

        return new SavableEntityData
        {
            dockingPointAvailability = tempDockingPointAvailability
        };
    }

    public void LoadData(object loadData)
    {
        SavableEntityData entityData = (SavableEntityData)loadData;

        // The saved list must not be longer than dockingPoints; each point keeps its own pos and
        // takes only the saved free flag.
        for (int i = 0; i < entityData.dockingPointAvailability.Count; i++)
        {
            dockingPoints[i] = new DockingPoint { isFree = entityData.dockingPointAvailability[i], pos = dockingPoints[i].pos };
        }
    }
    #endregion
}
