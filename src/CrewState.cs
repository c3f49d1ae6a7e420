/// <summary>
/// Five crew states; Idle is 0 and Inaccessible is 4.
/// </summary>
public enum CrewState
{
    Idle, Wandering, MovingToBuilding, Dead, Inaccessible
}
