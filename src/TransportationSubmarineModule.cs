using UnityEngine;

/// <summary>
/// Transport part of a submarine: on arrival at a dock it takes the dock's oldest pending route.
/// </summary>
public class TransportationSubmarineModule : MonoBehaviour
{
    public TransportationRoute currentTransportationRoute = new TransportationRoute();

    /// <summary>
    /// With no route waiting the current route is left empty, so the unit goes idle instead of
    /// leaving.
    /// </summary>
    public void OnArrival(DockModule dockModule)
    {
        if (dockModule.pendingRoutes.Count > 0)
        {
            currentTransportationRoute = dockModule.pendingRoutes.Dequeue();
        }
        else
        {
            currentTransportationRoute = new TransportationRoute();
        }
    }
}
