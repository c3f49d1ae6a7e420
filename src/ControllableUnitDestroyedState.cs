using System.Collections;
using Assets.SimpleLocalization;
using UnityEngine;

/// <summary>
/// State forced on a unit whose integrity has reached zero. The unit is destroyed through the
/// manager one frame later, so the manager's unit list is not changed while it is being walked.
/// </summary>
public class ControllableUnitDestroyedState : IControllable
{
    private string stateDescription = "Destroyed";

    public string StateDescription
    {
        get => stateDescription;
        set => stateDescription = value;
    }

    public string DefaultStateKey => "_ControllableUnitDestroyedStateText";

    public void OnEnterState(ControllableUnit controllableUnit)
    {
        controllableUnit.controllableUnitManager.StartCoroutine(DestroyNextFrame(controllableUnit));
    }

    IEnumerator DestroyNextFrame(ControllableUnit controllableUnit)
    {
        yield return null;

        if (controllableUnit != null && controllableUnit.controllableUnitManager.controllableUnits.Contains(controllableUnit))
        {
            controllableUnit.controllableUnitManager.DestroyControllableUnit(controllableUnit, true);
        }
    }

    public void OnExitState(ControllableUnit controllableUnit)
    {
    }

    public void OnLoad(ControllableUnit controllableUnit)
    {
        OnEnterState(controllableUnit);
    }

    public IControllable OnUpdateState(ControllableUnit controllableUnit)
    {
        return this;
    }

    public string SetControllableUnitText(ControllableUnit controllableUnit)
    {
        return LocalizationManager.Localize(DefaultStateKey);
    }
}
