/*
 * Handles a unit that has reached the place where its load goes. The enter, exit and load hooks
 * are empty, so all the work happens in the first OnUpdateState call, and that call always leaves
 * this state. The mining branch is tested first and returns, so a unit with both a mining and a
 * hunting module is handled only as a miner. A mining unit with a deposit that still has room in
 * stock is sent back through the moving state with mining queued for arrival; every other unit
 * ends at idle.
 */
using Assets.SimpleLocalization;
using UnityEngine;

/// <summary>
/// State a unit enters on reaching where its load goes: a mining unit empties its hold into the
/// global stockpile and returns to its deposit, a hunting unit hands over its captured animal.
/// </summary>
public class ControllableUnitDeliverResourceState : IControllable
{
    private string stateDescription = "Delivering resources";

    public string StateDescription
    {
        get => stateDescription;
        set => stateDescription = value;
    }

    public string DefaultStateKey => "_ControllableUnitDeliverResourceStateText";

    public void OnEnterState(ControllableUnit controllableUnit)
    {
    }

    public void OnExitState(ControllableUnit controllableUnit)
    {
    }

    public void OnLoad(ControllableUnit controllableUnit)
    {
        // DO NOTHING
    }

    public IControllable OnUpdateState(ControllableUnit controllableUnit)
    {
        ControllableUnitManager manager = controllableUnit.controllableUnitManager;

        if (controllableUnit.miningSubmarineModule != null)
        {
            // Each held stack is added to the global stockpile by amount and by its resource type
            // as an integer index, before the hold is emptied.
            for (int i = 0; i < controllableUnit.allHoldingResources.Count; i++)
            {
                SceneReferenceController.SR.resourceController.AddResourceToGlobalStockPile(controllableUnit.allHoldingResources[i].amount, (int)controllableUnit.allHoldingResources[i].resourceType);
            }
            controllableUnit.allHoldingResources.Clear();
            // The nearest stockpile is picked again on the next trip.
            controllableUnit.targetStockPile = null;

            Resource target = controllableUnit.miningSubmarineModule.targetResourceToMine;
            // The unit heads back only when its deposit still exists and the stockpile for that
            // resource type is below its limit. Otherwise it idles rather than mining ore that
            // could not be stored.
            if (target != null && !SceneReferenceController.SR.resourceController.isResourceStockpileLimitReached((int)target.resourceType))
            {
                // Order matters: the destination and the state to take on arrival are set on the
                // manager before the moving state is returned, so arrival switches the unit into
                // mining.
                manager.SetDestination(controllableUnit, target.transform.position);
                manager.SetReachedDestinationState(controllableUnit, manager.controllableUnitMiningState);
                return manager.controllableUnitMovingToDestinationState;
            }

            return manager.controllableUnitIdleState;
        }

        if (controllableUnit.huntingSubmarineModule != null)
        {
            HuntingSubmarineModule huntingSubmarineModule = controllableUnit.huntingSubmarineModule;
            // The animal is recorded only if it was captured and the reference still exists. The
            // flags below are reset in every case, so a failed or empty delivery also leaves the
            // hunter ready for a new target.
            if (huntingSubmarineModule.fishCaptured && huntingSubmarineModule.targetAnimal != null)
            {
                huntingSubmarineModule.animalsTransportedToCloningLab.Add(huntingSubmarineModule.targetAnimal);
            }
            huntingSubmarineModule.fishCaptured = false;
            huntingSubmarineModule.targetFishLockedIn = false;
            huntingSubmarineModule.capturingSpecificAnimal = false;
            // Clearing targetAnimal last drops the reference only after it has been added to the
            // list above.
            huntingSubmarineModule.targetAnimal = null;
        }

        // Hunters, and units with neither module, always end at idle after one update.
        return manager.controllableUnitIdleState;
    }

    public string SetControllableUnitText(ControllableUnit controllableUnit)
    {
        // Only the first held stack names the resource. For example, a hold whose first entry has
        // type X looks up "_XResource" and passes it into the delivery text.
        if (controllableUnit.allHoldingResources.Count > 0)
        {
            string resourceTypeString = LocalizationManager.Localize($"_{controllableUnit.allHoldingResources[0].resourceType}Resource");
            return LocalizationManager.Localize("_ControllableUnitDeliverResourceToStockpileText", resourceTypeString);
        }
        return LocalizationManager.Localize(DefaultStateKey);
    }
}
