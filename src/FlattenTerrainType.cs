/// <summary>
/// Six flatten modes; Normal is 0 and PointOfInterest is 5.
/// </summary>
public enum FlattenTerrainType
{
    Normal, Road, BridgeEnd, Farm, DeleteRoad, PointOfInterest
}
