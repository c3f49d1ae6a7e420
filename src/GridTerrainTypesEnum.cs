/// <summary>
/// Six grid cell kinds; Unwalkable is 0, so it is the default value.
/// </summary>
public enum GridTerrainTypesEnum
{
    Unwalkable,
    Building,
    OpenUnpowered,
    OpenPowered,
    ClosedUnpowered,
    ClosedPowered
}
