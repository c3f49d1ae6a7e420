/*
 * Chases one chosen animal and then hands it to delivery. While the animal is outside
 * captureRadius, each update points the moving state at the animal's current position and queues
 * this same state for arrival. Because of that loop, a moving animal is followed in steps and its
 * distance is checked again on every arrival. Once the animal is in range, it is attached to the
 * sub and the unit is routed to a cloning lab, with the deliver state queued for arrival. If any
 * reference is missing or there is no lab, the hunt ends at idle.
 */
using Assets.SimpleLocalization;
using UnityEngine;

/// <summary>
/// State of a hunting unit sent after one chosen animal: it follows the animal until within capture
/// radius, takes it on board and carries it to the first cloning lab.
/// </summary>
public class ControllableUnitDirectlyCaptureWildlife : IControllable
{
    private string stateDescription = "Capturing wildlife";

    public string StateDescription
    {
        get => stateDescription;
        set => stateDescription = value;
    }

    public string DefaultStateKey => "_ControllableUnitDirectlyCaptureWildlifeStateText";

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
        HuntingSubmarineModule huntingSubmarineModule = controllableUnit.huntingSubmarineModule;

        // A missing module, animal or scene object ends the hunt at idle. ReleaseAnimal is not
        // called on this path.
        if (huntingSubmarineModule == null || huntingSubmarineModule.targetAnimal == null || huntingSubmarineModule.targetAnimal.animalObject == null)
        {
            return manager.controllableUnitIdleState;
        }

        Transform animalTransform = huntingSubmarineModule.targetAnimal.animalObject.transform;

        // Chase step: with captureRadius 5 and the animal 12 units away, the unit is sent to the
        // animal's current position. On arrival this state runs again and repeats until the
        // distance is 5 or less.
        if (Vector3.Distance(animalTransform.position, controllableUnit.transform.position) > huntingSubmarineModule.captureRadius)
        {
            manager.SetDestination(controllableUnit, animalTransform.position);
            manager.SetReachedDestinationState(controllableUnit, this);
            return manager.controllableUnitMovingToDestinationState;
        }

        BuildingModule cloningLab = null;
        // The first CloningLab in the building manager's list is used, not the nearest one.
        for (int i = 0; i < manager.buildingManager.buildingModules.Count; i++)
        {
            if (manager.buildingManager.buildingModules[i].buildingType == BuildingTypesEnum.CloningLab)
            {
                cloningLab = manager.buildingManager.buildingModules[i];
                break;
            }
        }

        if (cloningLab == null)
        {
            // With no cloning lab, the animal is released before fishCaptured is set, so the
            // deliver state never sees a capture from this path.
            huntingSubmarineModule.ReleaseAnimal();
            return manager.controllableUnitIdleState;
        }

        huntingSubmarineModule.fishCaptured = true;
        // Parenting the animal to the capture point and zeroing its local position makes it travel
        // with the sub for the rest of the trip.
        animalTransform.parent = huntingSubmarineModule.capturedFishPositionTransform;
        animalTransform.localPosition = Vector3.zero;

        controllableUnit.targetBuildingModule = cloningLab;
        // Collider.ClosestPoint gives the point on the lab's volume nearest the unit, so the sub
        // stops at the building's surface rather than trying to reach its centre.
        manager.SetDestination(controllableUnit, cloningLab.buildingVolumeCollider.ClosestPoint(controllableUnit.transform.position));
        manager.SetReachedDestinationState(controllableUnit, manager.controllableUnitDeliverResourceState);
        return manager.controllableUnitMovingToDestinationState;
    }

    public string SetControllableUnitText(ControllableUnit controllableUnit)
    {
        return LocalizationManager.Localize(DefaultStateKey);
    }
}
