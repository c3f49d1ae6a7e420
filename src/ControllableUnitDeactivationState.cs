using Assets.SimpleLocalization;
using UnityEngine;

/// <summary>
/// State of a unit whose work module has been switched off; it stays here until the module is on
/// again and then goes idle.
/// </summary>
public class ControllableUnitDeactivationState : IControllable
{
    private string stateDescription = "Deactivated";

    public string StateDescription
    {
        get => stateDescription;
        set => stateDescription = value;
    }

    public string DefaultStateKey => "_ControllableUnitDeactivatedStateText";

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
        if (controllableUnit.miningSubmarineModule != null && !controllableUnit.miningSubmarineModule.isActive)
        {
            return this;
        }

        if (controllableUnit.huntingSubmarineModule != null && !controllableUnit.huntingSubmarineModule.hunting)
        {
            return this;
        }

        return controllableUnit.controllableUnitManager.controllableUnitIdleState;
    }

    public string SetControllableUnitText(ControllableUnit controllableUnit)
    {
        return LocalizationManager.Localize(DefaultStateKey);
    }
}
