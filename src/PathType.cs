/// <summary>
/// Three path kinds; None is 0, so unset fields read as None.
/// </summary>
public enum PathType
{
    None, Tunnel, Power
}
