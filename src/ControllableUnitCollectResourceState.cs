using Assets.SimpleLocalization;
using UnityEngine;

/// <summary>
/// State a unit enters on reaching what it came to collect: a construction unit loads the building
/// cost at the stockpile, a hunting unit tries to capture its target animal.
/// </summary>
public class ControllableUnitCollectResourceState : IControllable
{
    private string stateDescription = "Collecting resources";

    public string StateDescription
    {
        get => stateDescription;
        set => stateDescription = value;
    }

    public string DefaultStateKey => "_ControllableUnitCollectResourceStateText";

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
        if (controllableUnit.constructionSubmarineModule != null)
        {
            return CollectConstructionResources(controllableUnit);
        }
        else if (controllableUnit.huntingSubmarineModule != null)
        {
            return CaptureAnimal(controllableUnit);
        }

        return controllableUnit.controllableUnitManager.controllableUnitIdleState;
    }

    /// <summary>
    /// The building cost is taken from the global stockpile into the hold (god mode takes nothing
    /// from the stockpile; a tunnel or power line, paid by its path, loads nothing) and the unit
    /// heads for the building. If the stock has run short since the unit set off, the job is dropped.
    /// </summary>
    IControllable CollectConstructionResources(ControllableUnit controllableUnit)
    {
        ControllableUnitManager manager = controllableUnit.controllableUnitManager;
        BuildingModule target = controllableUnit.constructionSubmarineModule.constructionTarget;

        if (target == null)
        {
            return manager.controllableUnitIdleState;
        }

        System.Collections.Generic.List<ResourceCapacity> cost = SceneReferenceController.SR.buildingManager.GetBuildingCostList(target.buildingType);
        // A tunnel or power line was paid for by its path when it was drawn: nothing is loaded.
        bool paidByPath = target.tunnelModule != null || target.powerLineModule != null;

        if (!paidByPath && !SceneReferenceController.SR.resourceController.HasRequiredResources(cost) && !DeveloperMode.DM.godMode)
        {
            target.DeassignUnitFromConstruction(controllableUnit);
            controllableUnit.constructionSubmarineModule.constructionTarget = null;
            return manager.controllableUnitIdleState;
        }

        controllableUnit.allHoldingResources.Clear();
        for (int i = 0; !paidByPath && i < cost.Count; i++)
        {
            if (!DeveloperMode.DM.godMode)
            {
                SceneReferenceController.SR.resourceController.AddResourceToGlobalStockPile(-cost[i].amount, (int)cost[i].resourceType);
            }

            controllableUnit.allHoldingResources.Add(new ResourceCapacity
            {
                resourceType = cost[i].resourceType,
                resourceCategory = cost[i].resourceCategory,
                amount = cost[i].amount,
                maxAmount = cost[i].maxAmount
            });
        }

        controllableUnit.targetBuildingModule = target;
        manager.SetDestination(controllableUnit, target.buildingVolumeCollider.ClosestPoint(controllableUnit.transform.position));
        manager.SetReachedDestinationState(controllableUnit, manager.controllableUnitcConstructionState);
        return manager.controllableUnitMovingToDestinationState;
    }

    /// <summary>
    /// The capture succeeds with the module's percentage chance; a caught animal is carried to the
    /// target building, a missed one is released.
    /// </summary>
    IControllable CaptureAnimal(ControllableUnit controllableUnit)
    {
        ControllableUnitManager manager = controllableUnit.controllableUnitManager;
        HuntingSubmarineModule huntingSubmarineModule = controllableUnit.huntingSubmarineModule;

        if (huntingSubmarineModule.targetAnimal == null || huntingSubmarineModule.targetAnimal.animalObject == null || controllableUnit.targetBuildingModule == null)
        {
            huntingSubmarineModule.ReleaseAnimal();
            huntingSubmarineModule.targetFishLockedIn = false;
            return manager.controllableUnitIdleState;
        }

        if (Random.Range(0, 100) < huntingSubmarineModule.percentageChanceOfCapture)
        {
            huntingSubmarineModule.fishCaptured = true;
            huntingSubmarineModule.targetAnimal.animalObject.transform.parent = huntingSubmarineModule.capturedFishPositionTransform;
            huntingSubmarineModule.targetAnimal.animalObject.transform.localPosition = Vector3.zero;

            manager.SetDestination(controllableUnit, controllableUnit.targetBuildingModule.buildingVolumeCollider.ClosestPoint(controllableUnit.transform.position));
            manager.SetReachedDestinationState(controllableUnit, manager.controllableUnitDeliverResourceState);
            return manager.controllableUnitMovingToDestinationState;
        }

        huntingSubmarineModule.ReleaseAnimal();
        huntingSubmarineModule.targetFishLockedIn = false;
        return manager.controllableUnitIdleState;
    }

    public string SetControllableUnitText(ControllableUnit controllableUnit)
    {
        return LocalizationManager.Localize(DefaultStateKey);
    }
}
