using Assets.SimpleLocalization;
using UnityEngine;

/// <summary>
/// State of a unit with nothing to do; each update asks the manager's idle handler for the unit's
/// kind of submarine what to do next.
/// </summary>
public class ControllableUnitIdleState : IControllable
{
    private string stateDescription = "Idle";

    public string StateDescription
    {
        get => stateDescription;
        set => stateDescription = value;
    }

    public string DefaultStateKey => "_ControllableUnitIdleStateText";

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

    /// <summary>
    /// The module checks run in this order and stop at the first match.
    /// </summary>
    public IControllable OnUpdateState(ControllableUnit controllableUnit)
    {
        ControllableUnitManager manager = controllableUnit.controllableUnitManager;

        if (controllableUnit.constructionSubmarineModule != null)
        {
            return manager.OnUpdateConstructionSubmarineIdleState(controllableUnit);
        }
        else if (controllableUnit.explorationSubmarineModule != null)
        {
            return manager.OnUpdateExplorationSubmarineIdleState(controllableUnit);
        }
        else if (controllableUnit.miningSubmarineModule != null)
        {
            return manager.OnUpdateMiningSubmarineIdleState(controllableUnit);
        }
        else if (controllableUnit.transportationSubmarineModule != null)
        {
            return manager.OnUpdateTransportationSubmarineIdleState(controllableUnit);
        }
        else if (controllableUnit.huntingSubmarineModule != null)
        {
            return manager.OnUpdateHuntingSubmarineIdleState(controllableUnit);
        }

        return this;
    }

    public string SetControllableUnitText(ControllableUnit controllableUnit)
    {
        return LocalizationManager.Localize(DefaultStateKey);
    }
}
