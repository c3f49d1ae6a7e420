using Assets.SimpleLocalization;
using UnityEngine;

/// <summary>
/// State of a damaged unit while it is repaired; it goes idle once its integrity is full again.
/// </summary>
public class ControllableUnitBeingRepairedState : IControllable
{
    private string stateDescription = "Being repaired";

    public string StateDescription
    {
        get => stateDescription;
        set => stateDescription = value;
    }

    public string DefaultStateKey => "_ControllableUnitBeingRepairedStateText";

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
        if (controllableUnit.Integrity >= 100)
        {
            return controllableUnit.controllableUnitManager.controllableUnitIdleState;
        }

        return this;
    }

    public string SetControllableUnitText(ControllableUnit controllableUnit)
    {
        return LocalizationManager.Localize(DefaultStateKey);
    }
}
