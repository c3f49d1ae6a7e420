using UnityEngine;

/// <summary>
/// A walkable route found for a crew member: where they stand at the end, and the building they
/// are then in.
/// </summary>
public class CheckPathDetails
{
    public Vector3 destinationPosition;
    public BuildingModule endDestinationBuildingModule;
}
