/// <summary>
/// Two upgrade categories: Percentage is 0 and Capacity is 1.
/// </summary>
public enum TechTreeUpgradeCategory
{
    Percentage,
    Capacity
}
