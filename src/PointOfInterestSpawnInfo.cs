using System;

/// <summary>
/// One point-of-interest entry of a biome's spawn table. The maximum is exclusive, as it goes to
/// the int Random.Range.
/// </summary>
[Serializable]
public class PointOfInterestSpawnInfo
{
    public PointOfInterestTypes pointOfInterestType;
    public int minimumAmountToSpawn;
    public int maximumAmountToSpawn;
}
