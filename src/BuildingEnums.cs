/// <summary>
/// Holder for building enums, imported with using static by the attachment modules.
/// </summary>
public static class BuildingEnums
{
}
