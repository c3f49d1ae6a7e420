/// <summary>
/// Two spline kinds: Tunnel is 0 and Powerline is 1.
/// </summary>
public enum SplineType
{
    Tunnel, Powerline
}
