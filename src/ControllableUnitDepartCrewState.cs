/*
 * Finishes a transport unit's route in one step. On entry, the route's destination dock disembarks
 * the crew and the route is replaced by a fresh empty TransportationRoute. The first update then
 * always returns idle.
 */
using Assets.SimpleLocalization;
using UnityEngine;

/// <summary>
/// State a transport unit enters at its destination dock: the crew on board get off there and the
/// route is finished.
/// </summary>
public class ControllableUnitDepartCrewState : IControllable
{
    private string stateDescription = "Crew departing";

    public string StateDescription
    {
        get => stateDescription;
        set => stateDescription = value;
    }

    public string DefaultStateKey => "_ControllableUnitDepartCrewStateText";

    public void OnEnterState(ControllableUnit controllableUnit)
    {
        TransportationRoute route = controllableUnit.transportationSubmarineModule.currentTransportationRoute;

        // Disembark runs only when the route, its crew and its destination dock all exist;
        // otherwise the route is simply reset.
        if (route != null && route.crew != null && route.destinationDock != null)
        {
            route.destinationDock.Disembark(route);
        }

        // The route is replaced with a new object rather than set to null, so
        // currentTransportationRoute stays non-null for code that reads it afterwards.
        controllableUnit.transportationSubmarineModule.currentTransportationRoute = new TransportationRoute();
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
        // The crew already left in OnEnterState, so this state lasts a single update.
        return controllableUnit.controllableUnitManager.controllableUnitIdleState;
    }

    public string SetControllableUnitText(ControllableUnit controllableUnit)
    {
        return LocalizationManager.Localize(DefaultStateKey);
    }
}
