/// <summary>
/// Two invalidity kinds: Warning is 0 and Placement is 1.
/// </summary>
public enum TypeOfInvalid
{
    Warning,
    Placement
}
