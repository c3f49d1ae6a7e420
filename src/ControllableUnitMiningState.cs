/*
 * Drives a mining unit through repeated mining and delivery. Entering the state starts a mining
 * coroutine on the target resource unless that resource's stockpile limit is reached. Each update
 * keeps this state while a run is active and sends the unit idle when it has neither target nor
 * load, or when the stockpile is full. A full load, or a load with no target, goes to a stockpile
 * through the moving state and is then delivered; otherwise another mining run starts.
 */
using UnityEngine;
using Assets.SimpleLocalization;

public class ControllableUnitMiningState : IControllable
{
    private string stateDescription = "Mining";

    public string StateDescription
    {
        get => stateDescription;
        set => stateDescription = value;
    }

    public string DefaultStateKey => "_ControllableUnitMiningResourceStateText";

    public void OnEnterState (ControllableUnit controllableUnit)
    {
        // A null target or a reached stockpile limit means no coroutine starts, and the unit
        // enters the state without mining.
        if (controllableUnit.miningSubmarineModule.targetResourceToMine != null && !SceneReferenceController.SR.resourceController.isResourceStockpileLimitReached((int)controllableUnit.miningSubmarineModule.targetResourceToMine.resourceType))
        {
            if (controllableUnit.miningSubmarineModule.targetResourceToMine != null)
            {
                // OnLoad also calls this, so a reloaded unit restarts with the node's stored
                // mineTimeRemaining.
                controllableUnit.StartCoroutine(controllableUnit.miningSubmarineModule.Mine(controllableUnit.miningSubmarineModule.targetResourceToMine.mineTimeRemaining));
            }
        }
    }

    public void OnExitState (ControllableUnit controllableUnit)
    {
    }

    public void OnLoad(ControllableUnit controllableUnit)
    {
        OnEnterState(controllableUnit);
    }

    public IControllable OnUpdateState (ControllableUnit controllableUnit)
    {
        // Set back to true on every update; only the stockpile-limit branch below leaves it false.
        controllableUnit.miningSubmarineModule.ableToMineTargetResource = true;
        // While a coroutine is running, none of the checks below run.
        if (controllableUnit.miningSubmarineModule.isMining)
        {
            return this;
        }

        if (controllableUnit.miningSubmarineModule.targetResourceToMine == null && controllableUnit.allHoldingResources.Count == 0)
        {
            // Without a target or a load, a unit that is not mining the lowest resource is released
            // from its relay, if it has one; every path here ends in idle.
            if (!controllableUnit.miningSubmarineModule.isMiningLowestResource)
            {
                if (controllableUnit.miningSubmarineModule.targetMiningRelayModule != null)
                {
                    controllableUnit.miningSubmarineModule.targetMiningRelayModule.UnassignFromMiningRelay(controllableUnit);
                }
                else
                {
                    return controllableUnit.controllableUnitManager.controllableUnitIdleState;
                }
            }
            return controllableUnit.controllableUnitManager.controllableUnitIdleState;
        }
        else if (controllableUnit.miningSubmarineModule.targetResourceToMine != null && SceneReferenceController.SR.resourceController.isResourceStockpileLimitReached((int)controllableUnit.miningSubmarineModule.targetResourceToMine.resourceType))
        {
            controllableUnit.miningSubmarineModule.ableToMineTargetResource = false;
            return controllableUnit.controllableUnitManager.controllableUnitIdleState;
        }

        if(controllableUnit.allHoldingResources.Count > 0) //Do we have some resources in our holding?
        {
            // Only the first holding entry is compared with capacity; for example, 20 held with
            // maxReourceCapacity 20 sends the unit to deliver.
            if (controllableUnit.allHoldingResources[0].amount >= controllableUnit.miningSubmarineModule.maxReourceCapacity) // Are we at the max of what we can carry?
            {
                // The destination and the reached-destination state are set before the moving
                // state is returned, so the moving state paths to the stockpile and then hands the
                // unit to the deliver-resource state.
                SetReturnStockpile(controllableUnit);
                controllableUnit.controllableUnitManager.SetReachedDestinationState(controllableUnit, controllableUnit.controllableUnitManager.controllableUnitDeliverResourceState);
                return controllableUnit.controllableUnitManager.controllableUnitMovingToDestinationState;
            }
            else if (controllableUnit.miningSubmarineModule.targetResourceToMine == null) //Do we not have any resource nodes targeted?
            {
                SetReturnStockpile(controllableUnit);
                controllableUnit.controllableUnitManager.SetReachedDestinationState(controllableUnit, controllableUnit.controllableUnitManager.controllableUnitDeliverResourceState);
                return controllableUnit.controllableUnitManager.controllableUnitMovingToDestinationState;
            }
            else  //Keep mining the node
            {
                // Calls ToggleResourceLens(true) only when the lens is already active, so this
                // code never turns it on from off.
                if(SceneReferenceController.SR.lensController.resourceLensActive)
                {
                    SceneReferenceController.SR.menuController.menuControllerLenses.ToggleResourceLens(true);
                }
                return controllableUnit.controllableUnitManager.controllableUnitMiningState;
            }
        }
        else //Empty holds
        {
            // Reached only with empty holds and a non-null target, because a null target with no
            // load returned earlier; each update that gets here with isMining false starts a new
            // coroutine.
            controllableUnit.StartCoroutine(controllableUnit.miningSubmarineModule.Mine(controllableUnit.miningSubmarineModule.targetResourceToMine.mineTimeRemaining));

            if (SceneReferenceController.SR.lensController.resourceLensActive)
            {
                SceneReferenceController.SR.menuController.menuControllerLenses.ToggleResourceLens(true);
            }

            return controllableUnit.controllableUnitManager.controllableUnitMiningState;
        }
    }

    /// <summary>
    /// Looks up the nearest stockpile only when none is assigned. In both cases the destination is
    /// the point on the building collider closest to the unit, not the building's position.
    /// </summary>
    private void SetReturnStockpile(ControllableUnit controllableUnit)
    {
        if (controllableUnit.targetStockPile == null)
        {
            controllableUnit.targetStockPile = controllableUnit.controllableUnitManager.GetNearestStockpile(controllableUnit.transform.position);
            controllableUnit.controllableUnitManager.SetDestination(controllableUnit, controllableUnit.targetStockPile.buildingVolumeCollider.ClosestPoint(controllableUnit.transform.position));
        }
        else
        {
            controllableUnit.controllableUnitManager.SetDestination(controllableUnit, controllableUnit.targetStockPile.buildingVolumeCollider.ClosestPoint(controllableUnit.transform.position));
        }
    }

    public string SetControllableUnitText(ControllableUnit controllableUnit)
    {
        // The mining text needs both a relay and a target resource; the fallback message is a
        // literal string, not a localised key.
        if(controllableUnit.miningSubmarineModule.targetMiningRelayModule == null || controllableUnit.miningSubmarineModule.targetResourceToMine == null)
        {
            return "Cancelling Mining Instructions";
        }

        // The key is "_" plus the resource type's enum name plus "Resource", and its localised
        // text fills the default key's format.
        string resourceTypeString = LocalizationManager.Localize($"_{controllableUnit.miningSubmarineModule.targetResourceToMine.resourceType}Resource");
        return LocalizationManager.Localize(DefaultStateKey, resourceTypeString);
    }
}
