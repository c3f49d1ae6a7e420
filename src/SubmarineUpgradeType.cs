/// <summary>
/// Three upgrade kinds; None is 0, so it is the default.
/// </summary>
public enum SubmarineUpgradeType
{
    None, ImprovedDrillBit, RangeIncrease
}
