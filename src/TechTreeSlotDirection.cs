/// <summary>
/// Ten slot directions; none is 0, so unset values read as none.
/// </summary>
public enum TechTreeSlotDirection
{
    none,
    right,
    down,
    downright,
    upright,
    rightup,
    rightdown,
    downup,
    leftright,
    up
}
