/// <summary>
/// Three slot states; available is 0, so it is the default.
/// </summary>
public enum TechTreeSlotStates
{
    available,
    unlocked,
    Hidden
}
