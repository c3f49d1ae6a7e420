using Assets.SimpleLocalization;
using UnityEngine;

/// <summary>
/// State of a unit that has reached its dock. The manager eases it to the docking point's height;
/// once there it counts as docked and turns to the dock's facing, then goes idle.
/// </summary>
public class ControllableUnitDockingState : IControllable
{
    private string stateDescription = "Docking";

    public string StateDescription
    {
        get => stateDescription;
        set => stateDescription = value;
    }

    public string DefaultStateKey => "_ControllableUnitDockingStateText";

    /// <summary>
    /// How close in height the unit must be to its docking point to count as docked.
    /// </summary>
    private const float dockedHeightMargin = 1f;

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
    /// The docking height is the destination the idle handler set to the docking point.
    /// </summary>
    public IControllable OnUpdateState(ControllableUnit controllableUnit)
    {
        if (controllableUnit.homeBuildingModule == null)
        {
            return controllableUnit.controllableUnitManager.controllableUnitIdleState;
        }

        if (!controllableUnit.isDocked)
        {
            if (Mathf.Abs(controllableUnit.transform.position.y - controllableUnit.destinationPosition.y) <= dockedHeightMargin)
            {
                controllableUnit.isDocked = true;
                controllableUnit.requiresRotation = true;
            }
            return this;
        }

        if (controllableUnit.requiresRotation)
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
