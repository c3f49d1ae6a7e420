/// <summary>
/// Colours of the UI style. The value indexes UIStyle's colour list, so the order must match the
/// list in the UIStyle asset.
/// </summary>
public enum UIColours
{
    Black,
    Blue,
    DAFFEA,
    DarkBlue,
    DarkFuelOrange,
    DarkGreen,
    DarkPink,
    DarkPowerYellow,
    DarkPurple,
    DarkRed,
    DarkResourceOrange,
    DarkTurquoise,
    FuelOrange,
    Green,
    Grey,
    Pink,
    PowerYellow,
    Purple,
    Red,
    ResourceOrange,
    Turquoise
}
