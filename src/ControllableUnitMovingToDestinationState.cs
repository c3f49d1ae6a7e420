/*
 * Moves a unit to its stored destinationPosition. Once pathfinding reports the target reached, the
 * path is cleared, the path line is hidden and the unit's onDestinationReachedState is returned as
 * the next state. Entering the state first leaves the docking point unless the target is the home
 * building; loading only restarts the path. The status text is chosen from the target building,
 * the stockpile, the cargo and the mining target.
 */
using UnityEngine;
using Pathfinding;
using Assets.SimpleLocalization;

public class ControllableUnitMovingToDestinationState : IControllable
{
    public string stateDescription = "Moving to destination";

    public string StateDescription
    {
        get => stateDescription;
        set => stateDescription = value;
    }

    public string DefaultStateKey => "_ControllableUnitMovingToDestinationStateText";

    public IControllable OnUpdateState (ControllableUnit controllableUnit)
    {
        if (controllableUnit.movingObjectPathfinding.targetReached)
        {
            return OnReachedDestination(controllableUnit);
        }
        else
        {
            // Returns the unit's current state object rather than this instance.
            return controllableUnit.CurrentState;
        }
    }

    public string SetControllableUnitText(ControllableUnit controllableUnit)
    {
        // Checked first, so a trip home overrides the stockpile and mining text; a null target
        // with a null home also matches this.
        if (controllableUnit.targetBuildingModule == controllableUnit.homeBuildingModule)
        {
            return LocalizationManager.Localize("_ControllableUnitReturningToBaseText");
        }

        if (controllableUnit.targetStockPile != null)
        {
            // A construction drone never takes this branch. A unit that is not a drone and has an
            // empty hold matches none of the three branches and gets the default text.
            if(controllableUnit.allHoldingResources.Count > 0 && controllableUnit.submarineType != SubmarineType.ConstructionDrone)
            {
                string resourceTypeString = LocalizationManager.Localize($"_{controllableUnit.allHoldingResources[0].resourceType}Resource");
                return LocalizationManager.Localize("_ControllableUnitDeliverResourceToStockpileText", resourceTypeString);
            }
            else if((controllableUnit.submarineType == SubmarineType.ConstructionDrone && controllableUnit.allHoldingResources.Count < 1))
            {
                return LocalizationManager.Localize("_ControllableUnitCollectConstructionResourcesText");
            }
            else if(controllableUnit.submarineType == SubmarineType.ConstructionDrone && controllableUnit.allHoldingResources.Count > 0)
            {
                return LocalizationManager.Localize("_ControllableUnitDeliverConstructionResourcesText");
            }
        }
        else if (controllableUnit.miningSubmarineModule)
        {
            // A mining unit with no target resource skips the building text below and gets the
            // default text.
            if (controllableUnit.miningSubmarineModule.targetResourceToMine)
            {
                string resourceTypeString = LocalizationManager.Localize($"_{controllableUnit.miningSubmarineModule.targetResourceToMine.resourceType}Resource");
                return LocalizationManager.Localize("_ControllableUnitEnRouteToText", resourceTypeString);
            }
        }
        else if(controllableUnit.targetBuildingModule != null)
        {
            string targetBuildingString = LocalizationManager.Localize($"_{controllableUnit.targetBuildingModule.buildingType}NameText");
            return LocalizationManager.Localize("_ControllableUnitEnRouteToText", targetBuildingString);
        }

        return LocalizationManager.Localize(DefaultStateKey);
    }

    public void OnExitState (ControllableUnit controllableUnit)
    {
    }

    public void OnEnterState (ControllableUnit controllableUnit)
    {
        // Units heading home skip ExitDockingPoint; every other trip leaves the dock first.
        if (controllableUnit.targetBuildingModule != controllableUnit.homeBuildingModule)
        {
            controllableUnit.ExitDockingPoint();
        }
        controllableUnit.SetDestinationPos(controllableUnit.destinationPosition);
    }

    public IControllable OnReachedDestination (ControllableUnit controllableUnit)
    {
        // The path is cleared before returning, so the next state starts with no path; that next
        // state is the one stored on the unit, not one chosen here.
        controllableUnit.movingObjectPathfinding.SetPath(null);
        controllableUnit.DeactivatePathLinerenderer();
        return controllableUnit.onDestinationReachedState;
    }

    public void OnLoad(ControllableUnit controllableUnit)
    {
        // Unlike OnEnterState, this does not call ExitDockingPoint when resuming from a save.
        controllableUnit.SetDestinationPos(controllableUnit.destinationPosition);
    }
}
