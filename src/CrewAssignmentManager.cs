using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps a list of buildings that asked for crew and, every frame, fills their free roles from the
/// unemployed list, or fills residential roles for living quarters.
/// </summary>
public class CrewAssignmentManager : MonoBehaviour
{
    [SerializeField]
    private CrewManager crewManager;
    private bool valid;

    // Storing reference to BuildingModule scripts in list for faster iteration
    private List<BuildingModule> buildingModules = new List<BuildingModule>();

    /// <summary>
    /// The isLoaded flag is not read here; subscriptions are made the same way for new and loaded
    /// games.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        // Collection events only cover buildings and crew added after this point, so the loop
        // below subscribes the buildings that already exist.
        SceneReferenceController.SR.buildingManager.buildingModules.CollectionChanged += UpdateBuildingSubscriptions;
        crewManager.allCrew.CollectionChanged += UpdateCrewSubscriptions;

        for (var i = 0; i < SceneReferenceController.SR.buildingManager.buildingModules.Count; i++)
        {
            SceneReferenceController.SR.buildingManager.buildingModules[i].OnBuildingRequestCrew += EnqueueBuilding;
            SceneReferenceController.SR.buildingManager.buildingModules[i].OnBuildingActivityToggleChange += DequeueBuilding;
        }
    }

    /// <summary>
    /// Only added modules are subscribed; removed modules are not unsubscribed here.
    /// </summary>
    private void UpdateBuildingSubscriptions(object sender, NotifyCollectionChangedEventArgs args)
    {
        var newItems = args.NewItems;
        if (newItems != null)
        {
            for (var i = 0; i < newItems.Count; i++)
            {
                var module = (BuildingModule)newItems[i];
                module.OnBuildingRequestCrew += EnqueueBuilding;
                module.OnBuildingActivityToggleChange += DequeueBuilding;
            }
        }
    }

    /// <summary>
    /// Removed crew are taken off the unemployed list before their handlers are detached, so they
    /// cannot be picked for a role later.
    /// </summary>
    private void UpdateCrewSubscriptions(object sender, NotifyCollectionChangedEventArgs args)
    {
        var newItems = args.NewItems;
        var oldItems = args.OldItems;

        if (newItems != null)
        {
            for (var i = 0; i < newItems.Count; i++)
            {
                var newCrew = (Crew)newItems[i];
                newCrew.OnCrewBecomeUnemployed += EnqueueCrew;
                newCrew.OnCrewBecomeEmployed += DequeueCrew;
                newCrew.OnCrewUnhoused += CheckUnhousedCrew;
            }
        }

        if (oldItems != null)
        {
            for (var i = 0; i < oldItems.Count; i++)
            {
                var removingCrew = (Crew)oldItems[i];
                DequeueCrew(removingCrew, true);
                removingCrew.OnCrewBecomeUnemployed -= EnqueueCrew;
                removingCrew.OnCrewBecomeEmployed -= DequeueCrew;
                removingCrew.OnCrewUnhoused -= CheckUnhousedCrew;
            }
        }
    }

    // Helper function invoked by delegates, enqueues newly unemployed crew into the crew queue
    // Invoked by delegates of Crew OnCrewBecomeUnemployed
    private void EnqueueCrew(object sender, bool employed)
    {
        // The sender must be a Crew, because the cast throws for any other type.
        var crew = (Crew)sender;

        // No point adding newly unemployed crew if they are already in the queue
        if (crewManager.allUnemployedCrew.Contains((Crew)sender))
        {
            return;
        }

        // Move on if crew is incapacitated
        if (crew.IsCrewMemberIncapacitated || crew.autoAssignmentLocked)
        {
            return;
        }

        // Add the current crew to the unemployed crew list
        crewManager.TryAddCrewMemberToUnemployedList(crew);

        // Incase any building has a vacancy for a newly unemployed search for a new crew
        ProcessBuildingQueue();

        // If the crew is not yet employed send them back if they are not at their residence
        if (crew.workplaceBuildingModule == null)
        {
            // A crew member still moving counts as away from home even when currentBuildingModule
            // already equals their quarters, so they are rerouted as well.
            if (crew.currentBuildingModule != crew.livingQuartersBuildingModule || crew.iCurrentState == SceneReferenceController.SR.crewManager.crewStateManager.crewMovingToBuilding)
            {
                TryToSendCrewToResidentialBuidling(crew, crew.currentBuildingModule);
            }
        }
    }

    /// <summary>
    /// Sends the crew member home, or to the central hub when they have no path home and no
    /// workplace.
    /// </summary>
    private void CheckUnhousedCrew(object sender, bool employed)
    {
        var crew = (Crew)sender;

        TryToSendCrewToResidentialBuidling(crew, crew.currentBuildingModule);
    }

    // Helper function invoked by delegates, dequeues employed crew from the crew queue
    // Invoked by delegates of Crew OnCrewBecomeEmployed
    private void DequeueCrew(object sender, bool employed)
    {
        var crew = (Crew)sender;
        crewManager.allUnemployedCrew.Remove(crew);
    }

    // Helper function invoked by delegates, enqueues newly unchecked buildings into the building queue
    // Invoked by delegates of BuildingModule OnBuildingRequestCrew
    private void EnqueueBuilding(object sender, BuildingModule buildingModule)
    {
        // The list is scanned every frame, so each building is kept only once even if it asks for
        // crew several times.
        if (!buildingModules.Contains(buildingModule))
        {
            buildingModules.Add(buildingModule);
        }
    }

    // Probe the building queue every frame
    private void Update()
    {
        ProcessBuildingQueue();
    }

    // Dequeue the vacant building from the building queue because of prompted event
    public void DequeueBuilding(object sender, BuildingModule buildingModule)
    {
        // Also runs when a building's activity toggle changes, so a building leaves the list
        // whichever way it toggles.
        buildingModules.Remove(buildingModule);
    }

    // Does the assigning of crew among buildings in the building queue, ensuring each building is fully employed and so on
    // ProcessBuildingQueue() is invoked every frame
    private void ProcessBuildingQueue()
    {
        // Count is read on every pass because AutoAssignToBuilding and CheckCrewLivingQuarters can
        // remove the current building. When that happens the next building moves into slot i and
        // is skipped until the next frame.
        for (var i = 0; i < buildingModules.Count; i++)
        {
            // Buildings without a habitationModule are workplaces and buildings with one are
            // living quarters. Workplaces are skipped while nobody is unemployed.
            if (buildingModules[i].habitationModule == null)
            {
                if (crewManager.allUnemployedCrew.Count > 0)
                {

                    AutoAssignToBuilding(buildingModules[i]);

                }

            }

            else
            {

                CheckCrewLivingQuarters(buildingModules[i]);
            }
        }
    }

    /// <summary>
    /// Fills the free roles of a finished, intact building with unemployed crew whose type matches.
    /// Generalist roles are filled first and specialist roles after them.
    /// </summary>
    public void AutoAssignToBuilding(BuildingModule currentBuilding)
    {

        // Buildings that fail these checks stay in the list and are checked again next frame.
        if (currentBuilding.BuildingStage != BuildingModule.BuildingConstructionStage.ConstructionComplete)
        {
            return;
        }

        if (currentBuilding.currentBuildingIntegrityState != BuildingModule.BuildingIntegrityState.Normal)
        {
            return;
        }

        // if the oxygen present is too low for healthy human occupation, don't try to assign crew to this module
        if (currentBuilding.powerGeneratorModule == null)
        {
            if (currentBuilding.oxygenGeneratorModule == null)
            {
                if (currentBuilding.CurrentOxygen < currentBuilding.RequiredOxygen)
                {
                    return;
                }
            }
        }

        var freeBuildingRoles = new List<BuildingRole>(0);
        // Free roles are collected once at the start. Roles filled during the loops below are not
        // collected again. The hub's holding roles are left to AssignCrewToCentralHub.
        currentBuilding.buildingRoles.Where(ref freeBuildingRoles, role => role.crewMemberInRole == null && role.roleType != RoleType.HoldingArea);

        var matchingCrew = new List<Crew>(0);

        // Check if building has connecting connection to crew's home tunnel network
        valid = false;
        for (int k = 0; k < currentBuilding.tunnelConnections.Count; k++)
        {
            if (currentBuilding.tunnelConnections[k].occupied)
            {
                valid = true;
                break;
            }
        }

        if (!valid)
        {
            return;
        }

        var generalistBuildingRoles = freeBuildingRoles.Where(x => x.specialistTypeRequired == CrewSpecialistType.Generalist).ToList();
        var specialistBuildingRoles = freeBuildingRoles.Where(x => x.specialistTypeRequired != CrewSpecialistType.Generalist).ToList();

        // Generalists take precidence in assigning
        for (var i = 0; i < generalistBuildingRoles.Count; i++)
        {
            if (!generalistBuildingRoles[i].autoAssignmentLocked)
            {
                matchingCrew.Clear();
                // Crew who have this building as their doNotEnterBuildingModule are left out of
                // the matches, so another matching crew member can take the role.
                crewManager.allUnemployedCrew.Where(ref matchingCrew, crew => crew.crewSpecialistType == generalistBuildingRoles[i].specialistTypeRequired && !crew.IsCrewMemberIncapacitated && !crew.onTransportSubmarine && crew.doNotEnterBuildingModule != currentBuilding);

                // If there are crew present to fill in the role send them there
                if (matchingCrew.Count > 0)
                {
                    // A successful assignment only takes the crew member off the unemployed list
                    // if their employed event does it; otherwise the next role can pick the same
                    // person again.
                    if (matchingCrew[0].doNotEnterBuildingModule != currentBuilding)
                    {
                        AssignCrewToBuilding(matchingCrew[0], generalistBuildingRoles[i], false);
                    }
                }
            }
        }

        for (var i = 0; i < specialistBuildingRoles.Count; i++)
        {
            if (!specialistBuildingRoles[i].autoAssignmentLocked)
            {
                matchingCrew.Clear();
                crewManager.allUnemployedCrew.Where(ref matchingCrew, crew => crew.crewSpecialistType == specialistBuildingRoles[i].specialistTypeRequired && !crew.IsCrewMemberIncapacitated && !crew.onTransportSubmarine && crew.doNotEnterBuildingModule != currentBuilding);

                // If there are crew present to fill in the role send them there
                if (matchingCrew.Count > 0)
                {
                    if (matchingCrew[0].doNotEnterBuildingModule != currentBuilding)
                    {
                        AssignCrewToBuilding(matchingCrew[0], specialistBuildingRoles[i], false);
                    }
                }
            }
        }

        // Remove module if filled
        if (currentBuilding.allWorkplaceCrew.Count >= currentBuilding.buildingRoles.Count)
        {
            DequeueBuilding(currentBuilding, currentBuilding);
        }
    }

    /// <summary>
    /// Gives each vacant, fully functional residential role to the first crew member who has no
    /// residential role yet.
    /// </summary>
    public void CheckCrewLivingQuarters(BuildingModule livingQuarters)
    {
        var vacantRole = new List<BuildingRole>(0);
        livingQuarters.buildingRoles.Where(ref vacantRole, x => x.crewMemberInRole == null && x.roleType == RoleType.Residential && x.buildingModule.FullyFunctional);

        for (int i = 0; i < vacantRole.Count; i++)
        {
            var unassignedCrew = new List<Crew>(0);
            // The unhoused list is built again for each role because the last pass may have housed
            // someone.
            crewManager.allCrew.Where(ref unassignedCrew, x => x.crewResidentialRole == null);

            // If there are no crew to assign to living quarters then stop 
            if (unassignedCrew.Count <= 0)
            {
                return;
            }

            // Each unhoused crew member is tried in turn until one of them takes the role.
            for (int j = 0; j < unassignedCrew.Count && vacantRole[i].crewMemberInRole == null; j++)
            {
                // If the crew has no workplace then search and assign
                if (unassignedCrew[j].crewWorkplaceRole == null)
                {
                    // Crew without a workplace are routed to the quarters now. Crew with a workplace
                    // only get their spot reserved and stay where they are.
                    AssignCrewToBuilding(unassignedCrew[j], vacantRole[i], false, false);
                }

                // Reserve spot for crew
                else
                {
                    ReserveSpotAtLivingQuarter(vacantRole[i], unassignedCrew[j]);
                }
            }

            // If any unemployed crew are unhoused the living quarters is not fully functional
            crewManager.CheckCrewLivingQuartersIsFullyFunctional();
        }

        // If the building is fully supplied then remove it
        if (livingQuarters.allResidentialCrew.Count == livingQuarters.buildingRoles.Count)
        {
            DequeueBuilding(livingQuarters, livingQuarters);
        }
    }

    /// <summary>
    /// Automatic assignment gives up when the building refuses crew, the role is taken, or the crew
    /// has a submarine role. A manual assignment ignores those three checks, but a building still
    /// under construction or crew on a transport sub block it.
    /// </summary>
    public bool AssignCrewToBuilding(Crew currentCrew, BuildingRole buildingRole, bool manualAssignment, bool teleport = false)
    {
        if (!buildingRole.buildingModule.crewCanAssign || buildingRole.crewMemberInRole != null || currentCrew.crewSubmarineRole != null)
        {
            if (!manualAssignment)
            {
                return false;
            }
        }

        // Check if the crew can be assigned to the building
        if (manualAssignment)
        {
            // Can't assign Crew in a Building Under Construction
            if (buildingRole.buildingModule.BuildingStage != BuildingModule.BuildingConstructionStage.ConstructionComplete)
            {
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_AlertCrewPlacedInBuildingUnderConstruction", OutcomePanels.Invalid);

                SceneReferenceController.SR.menuController.menuControllerClickableObject.ToggleCrewHoverPanel(false);

                return false;
            }

            if (currentCrew.onTransportSubmarine)
            {
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_AlertCrewInTransportSub", OutcomePanels.Invalid);

                SceneReferenceController.SR.menuController.menuControllerClickableObject.ToggleCrewHoverPanel(false);

                return false;
            }

            // A manual assignment clears the role's auto-assignment lock.
            buildingRole.autoAssignmentLocked = false;
        }

        var endDestination = buildingRole.buildingModule;

        // Role and UI state only change after a route has been found, so a failed path leaves
        // every assignment as it was.
        if (CheckCrewPathToDestination(currentCrew, endDestination, teleport))
        {
            OnSuccessfullCrewAssignment(currentCrew, buildingRole, manualAssignment);
            return true;
        }

        if (manualAssignment)
        {
            Debug.LogError($"CrewAssignmentManager.AssignCrewToBuilding: Crew can't be assigned to building");
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(Assets.SimpleLocalization.LocalizationManager.Localize("_AlertCrewRequiresConnectionTunnelText"), OutcomePanels.Negative);

            SceneReferenceController.SR.menuController.menuControllerClickableObject.ToggleCrewHoverPanel(false);

            return false;
        }

        return false;
    }

    /// <summary>
    /// Tries a tunnel path first, then a route through docks. With teleport set it moves the crew
    /// into the building at once and puts them in the wander state.
    /// </summary>
    public bool CheckCrewPathToDestination(Crew currentCrew, BuildingModule buildingModule, bool teleport = false)
    {
        // Tunnel connection
        if (teleport == false)
        {
            var checkPathDetails = crewManager.crewNavigationManager.CheckPath(currentCrew, buildingModule, true);
            if (checkPathDetails != null)
            {
                SetCrewDestination(currentCrew, checkPathDetails, buildingModule);
                SceneReferenceController.SR.menuController.menuControllerClickableObject.ToggleCrewHoverPanel(false);
                return true;
            }

            // Dock

            CheckPathViaDockDetails checkPathViaDockDetails = null;

            // Always true here, since the variable was just set to null.
            if (checkPathViaDockDetails == null)
            {
                checkPathViaDockDetails = crewManager.crewNavigationManager.CheckPathViaDocks(currentCrew, buildingModule, true);

                if (checkPathViaDockDetails != null)
                {
                    SetCrewDestination(currentCrew, checkPathViaDockDetails);
                    return true;
                }
            }
        }

        else
        {
            // The NavMeshAgent is warped after the transform is moved; otherwise the agent would
            // move back to its old position.
            currentCrew.crewObject.transform.position = buildingModule.childBuildingPrefab.navMeshFilter.transform.position;
            currentCrew.currentBuildingModule = buildingModule;
            crewManager.crewNavigationManager.WarpNavMeshAgent(currentCrew.crewObject.crewClickableObject);
            crewManager.crewStateManager.SetSpecificCrewState(currentCrew, crewManager.crewStateManager.crewWanderState);

            return true;
        }
        return false;
    }

    // Completely removes a crew from the building, both residential or workstation.
    public void RemoveCrewFromBuilding(Crew crewToRemove, BuildingModule buildingModule, bool manuallyRemoved, bool addToUnemployedCrewList, bool teleport = false, bool assigningToNewBuilding = false)
    {
        var currentBuilding = buildingModule;

        // Can't remove residents
        if (currentBuilding.habitationModule != null && manuallyRemoved)
        {
            // Throws when the crew has no residential role, because crewResidentialRole is read
            // without a null check.
            if (currentBuilding == crewToRemove.crewResidentialRole.buildingModule)
            {
                var alertText = Assets.SimpleLocalization.LocalizationManager.Localize("_AlertCannotRemoveText", crewToRemove.crewFirstName, crewToRemove.crewLastName);
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(alertText, OutcomePanels.Negative);
                return;
            }

        }

        // First throws InvalidOperationException when the crew holds no role in this building.
        var result = currentBuilding.buildingRoles.First(x => x.crewMemberInRole == crewToRemove);

        if (addToUnemployedCrewList == false)
        {
            // The lock stops the unemployed event raised inside RemoveCrewFromRole from adding the
            // crew to the queue. It is cleared again afterwards.
            crewToRemove.autoAssignmentLocked = true;
        }

        result.RemoveCrewFromRole(manuallyRemoved, true);

        crewToRemove.autoAssignmentLocked = false;

        currentBuilding.CalculateBuildingSkillScore();
    }

    // Routine for sending newly employed crew to their jobs and unhoused crew back to their living places
    public void TryToSendCrewToResidentialBuidling(Crew crew, BuildingModule currentBuilding)
    {
        // With no residential role, or when already at home, crew without a workplace are sent to
        // the hub, unless they already hold a holding role there, and crew with one are left alone.
        if (crew.crewResidentialRole != null && currentBuilding != crew.crewResidentialRole.buildingModule)
        {
            var checkPathDetails = crewManager.crewNavigationManager.CheckPath(crew, crew.crewResidentialRole.buildingModule, true);
            if (checkPathDetails != null)
            {
                SetCrewDestination(crew, checkPathDetails, crew.crewResidentialRole.buildingModule);
            }

            // Dock
            else
            {
                CheckPathViaDockDetails checkPathViaDockDetails = crewManager.crewNavigationManager.CheckPathViaDocks(crew, crew.crewResidentialRole.buildingModule, true);

                if (checkPathViaDockDetails != null)
                {
                    SetCrewDestination(crew, checkPathViaDockDetails);
                }

                else
                {
                    // EJECT CREW BABY!
                    AssignCrewToCentralHub(crew, true);
                }
            }
        }

        else if (crew.crewWorkplaceRole == null && crew.crewHoldingRole == null)
        {
            AssignCrewToCentralHub(crew, true);
        }
    }

    /// <summary>
    /// Places the crew at a random point on the hub's nav mesh, rotated by the hub's rotation and
    /// offset by its position, then gives them the first empty HoldingArea role. Their workplace is
    /// cleared even when that assignment fails.
    /// </summary>
    public bool AssignCrewToCentralHub(Crew currentCrew, bool teleport = false)
    {
        var result = false;

        var pos = SYLALIAUtilities.RotateVector3(SYLALIAUtilities.RandomPointOnMesh(SceneReferenceController.SR.buildingManager.centralHubModule.childBuildingPrefab.navMeshFilter.mesh), SceneReferenceController.SR.buildingManager.centralHubModule.buildingAssets.transform.rotation, Vector3.zero);
        pos = pos + SceneReferenceController.SR.buildingManager.centralHubModule.transform.position;
        currentCrew.crewLastViewedPosition = pos;

        currentCrew.currentBuildingModule = SceneReferenceController.SR.buildingManager.centralHubModule;
        SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateBuildingCrewInternalScrollView();

        BuildingRole cullBuildingRole = null;

        BuildingModule centralHub = SceneReferenceController.SR.buildingManager.centralHubModule;

        for (int i = 0; i < centralHub.buildingRoles.Count; i++)
        {
            if (centralHub.buildingRoles[i].roleType == RoleType.HoldingArea)
            {
                if (centralHub.buildingRoles[i].crewMemberInRole == null)
                {
                    cullBuildingRole = centralHub.buildingRoles[i];
                    break;
                }
            }
        }

        if (cullBuildingRole != null)
        {
            result = AssignCrewToBuilding(currentCrew, cullBuildingRole, false, teleport);
        }

        else
        {
            // Returns before the workplace is cleared, but currentBuildingModule and
            // crewLastViewedPosition have already been changed.
            Debug.LogError($"Ran out of available holding roles in central hub");
            return false;
        }

        SceneReferenceController.SR.buildingManager.centralHubModule.CalculateBuildingSkillScore();

        SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateCrewedBuilding(currentCrew, SceneReferenceController.SR.buildingManager.centralHubModule);

        currentCrew.SetWorkplaceBuildingModule(null, true);

        return result;
    }

    public void SetCrewDestination(Crew currentCrew, CheckPathDetails checkPathDetails, BuildingModule endDestinationBuildingModule)
    {
        var currentCrewObject = crewManager.crewObjectPoolManager.GetCrewObject(currentCrew);
        crewManager.crewNavigationManager.SetCrewDestination(checkPathDetails.destinationPosition, endDestinationBuildingModule, currentCrewObject);
        crewManager.crewStateManager.SetSpecificCrewState(currentCrew, crewManager.crewStateManager.crewMovingToBuilding);
    }

    public void SetCrewDestination(Crew currentCrew, CheckPathViaDockDetails checkPathViaDockDetails)
    {
        var currentCrewObject = crewManager.crewObjectPoolManager.GetCrewObject(currentCrew);
        crewManager.crewNavigationManager.SetCrewDestination(checkPathViaDockDetails.originDockPath.destinationPosition, checkPathViaDockDetails.originDock, currentCrewObject);
        crewManager.crewStateManager.SetSpecificCrewState(currentCrew, crewManager.crewStateManager.crewMovingToBuilding);

        // Puts the route in the origin dock's queue; the crew walks only as far as that dock.
        checkPathViaDockDetails.originDock.dockModule.AddToQueue(checkPathViaDockDetails.transportationRoute);
    }

    public void OnSuccessfullCrewAssignment(Crew currentCrew, BuildingRole endDestinationRole, bool manualAssignment)
    {
        // If the crew has a current holding role remove it
        if (endDestinationRole.roleType != RoleType.HoldingArea && currentCrew.crewHoldingRole != null)
        {
            currentCrew.crewHoldingRole.RemoveCrewFromRole(false, true);
        }

        if (endDestinationRole.roleType == RoleType.Workplace && currentCrew.crewWorkplaceRole != null)
        {
            currentCrew.crewWorkplaceRole.RemoveCrewFromRole(manualAssignment, false);
        }

        endDestinationRole.AssignCrewToRole(currentCrew, false);

        // Assigning crew to a building that isn't active turns it activates
        if (!endDestinationRole.buildingModule.BuildingActivityToggle)
        {
            endDestinationRole.buildingModule.ToggleActivity(true, true);
        }

        SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateBuildingCrewInternalScrollView();

        currentCrew.hasLastViewPosition = true;

        endDestinationRole.buildingModule.CalculateBuildingSkillScore();

        SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateCrewedBuilding(currentCrew, endDestinationRole.buildingModule);

        currentCrew.destinationBuildingModule = endDestinationRole.buildingModule;

    }

    /// <summary>
    /// Reserves the role only when a tunnel or dock route exists, and does not move the crew.
    /// Otherwise the role stays vacant.
    /// </summary>
    public void ReserveSpotAtLivingQuarter(BuildingRole livingQuartersRole, Crew crewToBeReserved)
    {
        // Tunnel connection
        var checkPathDetails = crewManager.crewNavigationManager.CheckPath(crewToBeReserved, livingQuartersRole.buildingModule, false);
        if (checkPathDetails == null)
        {
            CheckPathViaDockDetails checkPathViaDockDetails = crewManager.crewNavigationManager.CheckPathViaDocks(crewToBeReserved, livingQuartersRole.buildingModule, false);

            if (checkPathViaDockDetails != null)
            {
                // Dock

                livingQuartersRole.AssignCrewToRole(crewToBeReserved, false);
                return;
            }
        }
        // Tunnel connection

        else
        {
            livingQuartersRole.AssignCrewToRole(crewToBeReserved, false);
            return;
        }
    }

    public void RemoveAllCrewFromBuilding(BuildingModule buildingModule, bool teleport = false)
    {
        // Makes sure clinic secondary roles are cleared first with tidy crew removal
        if (buildingModule.recreationalModule || buildingModule.medicalBayModule)
        {
            // Both loops count down because removing crew can change these role lists.
            for (int i = buildingModule.secondaryBuildingRoles.Count - 1; i >= 0; i--)
            {
                if (buildingModule.secondaryBuildingRoles[i].crewMemberInRole != null)
                {
                    buildingModule.secondaryBuildingRoles[i].RemoveCrewFromRole(false, true);
                }
            }
        }

        for (int i = buildingModule.buildingRoles.Count - 1; i >= 0; i--)
        {
            if (buildingModule.buildingRoles[i].crewMemberInRole != null)
            {
                RemoveCrewFromBuilding(buildingModule.buildingRoles[i].crewMemberInRole, buildingModule, false, true, teleport);
            }
        }
    }

    /// <summary>
    /// The workplace role is cleared before the patient role is assigned, even if the hospital
    /// assignment then fails.
    /// </summary>
    public bool AssignPatientToHospital(Crew currentCrew, BuildingRole role)
    {
        if (currentCrew.crewWorkplaceRole != null)
        {
            RemoveCrewFromBuilding(currentCrew, currentCrew.crewWorkplaceRole.buildingModule, false, true);
        }

        currentCrew.crewLastViewedPosition = role.buildingModule.childBuildingPrefab.navMeshFilter.transform.position;

        bool result = AssignCrewToBuilding(currentCrew, role, false);

        if (result)
        {
            currentCrew.currentBuildingModule = role.buildingModule;
            currentCrew.isPatient = true;
        }

        return result;
    }

    public void CannotAssignInjuredCrew(Crew currentCrew)
    {
        if (currentCrew.IsCrewMemberIncapacitated)
        {
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(Assets.SimpleLocalization.LocalizationManager.Localize("_CannotAssignInjuredCrew"), OutcomePanels.Negative); ;
        }
    }
}
