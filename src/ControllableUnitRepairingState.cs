/*
 * Keeps a unit repairing its target building. Entering the state sets the building's integrity
 * state to Repairing and resets its remaining repair time. The unit goes idle once the building
 * leaves that state or the target is null. Leaving the state clears the construction module's
 * repair target, and loading does nothing.
 */
using Assets.SimpleLocalization;
using UnityEngine;

public class ControllableUnitRepairingState : IControllable
{
    private string stateDescription = "Repairing";

    public string StateDescription
    {
        get => stateDescription;
        set => stateDescription = value;
    }

    public string DefaultStateKey => "_ControllableUnitRepairingText";

    public void OnEnterState(ControllableUnit controllableUnit)
    {
        controllableUnit.targetBuildingModule.currentBuildingIntegrityState = BuildingModule.BuildingIntegrityState.Repairing;
        // The countdown restarts on every entry even if a repair was part done; for example,
        // timeToRepair 30 gives 30 again.
        controllableUnit.targetBuildingModule.RemainingTimeToRepair = controllableUnit.targetBuildingModule.timeToRepair;
    }

    public void OnExitState(ControllableUnit controllableUnit)
    {
        controllableUnit.constructionSubmarineModule.repairTarget = null;
    }

    public void OnLoad(ControllableUnit controllableUnit)
    {
        // DO NOTHING
    }

    public IControllable OnUpdateState(ControllableUnit controllableUnit)
    {
        if (controllableUnit.targetBuildingModule != null)
        {
            // The unit stays here while the building is Repairing, and goes idle once it has left
            // that state or when the target is gone.
            if (controllableUnit.targetBuildingModule.currentBuildingIntegrityState == BuildingModule.BuildingIntegrityState.Repairing)
            {
                return controllableUnit.CurrentState;
            }
            else
            {
                return controllableUnit.controllableUnitManager.controllableUnitIdleState;
            }
        }
        else
        {
            return controllableUnit.controllableUnitManager.controllableUnitIdleState;
        }
    }

    public string SetControllableUnitText(ControllableUnit controllableUnit)
    {
        return LocalizationManager.Localize(DefaultStateKey);
    }
}
