/// <summary>
/// A route that needs a transport submarine: the walk to the origin dock, that dock's building, and
/// the trip to queue at it.
/// </summary>
public class CheckPathViaDockDetails
{
    public CheckPathDetails originDockPath;
    public BuildingModule originDock;
    public TransportationRoute transportationRoute;
}
