/// <summary>
/// Five scan filters; Any is 0, so unset values read as Any.
/// </summary>
public enum SonarScanType
{
    Any, Fuel, Ore, PointOfInterest, Habitat
}
