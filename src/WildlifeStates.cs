/// <summary>
/// The wildlife states, named as the state classes name themselves.
/// </summary>
public enum WildlifeStates
{
    Enter,
    Wander,
    Leave,
    Pooled,
    Hunted,
    Caught
}
