/// <summary>
/// None is last (6), so the default value is Workplace.
/// </summary>
public enum RoleType
{
    Workplace,
    Residential,
    HoldingArea,
    Patient,
    Recreation,
    Submarine,
    None
}
