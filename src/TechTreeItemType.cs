/// <summary>
/// Three item kinds; Default is 2, so default values read as Unlock.
/// </summary>
public enum TechTreeItemType
{
    Unlock,
    Upgrade,
    Default,
}
