/// <summary>
/// Three wall kinds; ExteriorWall is 0, so it is the default value.
/// </summary>
public enum BuildingWallType
{
    ExteriorWall,
    BuildingConnectionWall,
    ConnectingTunnelWall
}
