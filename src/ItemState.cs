/// <summary>
/// Three item states; Available is 0, so it is the default value.
/// </summary>
public enum ItemState 
{
    Available,
    Unavailable,
    Unlocked
}
