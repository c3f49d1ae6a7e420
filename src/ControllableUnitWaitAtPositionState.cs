/*
 * Handles a unit waiting at a position according to its submarine type. An exploration unit
 * reports reaching its expedition target on entry if the expedition is active and not completed,
 * and the unit manager decides its updates. A transportation unit unloads at the target building's
 * dock, embarks crew and heads for the route's destination dock when the route has both a
 * destination dock and a destination building; otherwise it goes idle. Any other type stays in
 * this state.
 */
using Assets.SimpleLocalization;
using UnityEngine;

public class ControllableUnitWaitAtPositionState : IControllable
{
    public string stateDescription = "Waiting";

    public string StateDescription
    {
        get => stateDescription;
        set => stateDescription = value;
    }

    public string DefaultStateKey => "_ControllableUnitWaitingAtPositionStateText";

    public IControllable OnUpdateState (ControllableUnit controllableUnit)
    {
        switch(controllableUnit.submarineType)
        {
            case SubmarineType.Exploration:
                return controllableUnit.controllableUnitManager.OnUpdateExplorationWaitAtPositionState(controllableUnit);
            case SubmarineType.Transportation:
                // Returns the moving state on the first update, which paths to the destination set
                // on entry.
                return controllableUnit.controllableUnitManager.controllableUnitMovingToDestinationState;
        }
        // Any other submarine type stays in its current state on every update.
        return controllableUnit.CurrentState;
    }

    public void OnExitState (ControllableUnit controllableUnit)
    {
    }

    public void OnEnterState (ControllableUnit controllableUnit)
    {
        switch (controllableUnit.submarineType)
        {
            case SubmarineType.Exploration:
                if (controllableUnit.explorationSubmarineModule.expeditionActive && !controllableUnit.explorationSubmarineModule.expeditionCompleted)
                {
                    // Skipped for an inactive or completed expedition, so the target is not
                    // reported again.
                    SceneReferenceController.SR.explorationManager.ExpeditionTargetReached(controllableUnit);
                }
                break;
            case SubmarineType.Transportation:

                if(controllableUnit.targetBuildingModule.dockModule != null)
                {
                    // OnArrival runs before the route is checked, so it still runs when the route
                    // turns out incomplete and the unit goes idle.
                    controllableUnit.transportationSubmarineModule.OnArrival(controllableUnit.targetBuildingModule.dockModule);

                    if(controllableUnit.transportationSubmarineModule.currentTransportationRoute.destinationDock != null && controllableUnit.transportationSubmarineModule.currentTransportationRoute.destinationBuildingModule != null)
                    {
                        // Crew embark first. The unit is then routed to the point on the
                        // destination dock's building collider nearest to it, with the depart-crew
                        // state set to run on arrival.
                        controllableUnit.targetBuildingModule.dockModule.EmbarkCrew(controllableUnit.transportationSubmarineModule.currentTransportationRoute);
                        SceneReferenceController.SR.controllableUnitManager.SetDestination(controllableUnit, controllableUnit.transportationSubmarineModule.currentTransportationRoute.destinationDock.buildingModule.buildingVolumeCollider.ClosestPoint(controllableUnit.transform.position));
                        SceneReferenceController.SR.controllableUnitManager.SetReachedDestinationState(controllableUnit, SceneReferenceController.SR.controllableUnitManager.controllableUnitDepartCrewState);
                    }
                    else
                    {
                        SceneReferenceController.SR.controllableUnitManager.AssignState(controllableUnit, SceneReferenceController.SR.controllableUnitManager.controllableUnitIdleState);
                    }
                }
                else
                {
                    SceneReferenceController.SR.controllableUnitManager.AssignState(controllableUnit, SceneReferenceController.SR.controllableUnitManager.controllableUnitIdleState);
                }
                break;
        }
    }

    public void OnLoad(ControllableUnit controllableUnit)
    {
        //DO NOTHING
    }

    public string SetControllableUnitText(ControllableUnit controllableUnit)
    {
        return LocalizationManager.Localize(DefaultStateKey);
    }
}
