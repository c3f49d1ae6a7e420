using System;

/// <summary>
/// One resource entry of a spawn table: its type, whether it is a large deposit, and how many to
/// place (the maximum is exclusive, as it goes to the int Random.Range).
/// </summary>
[Serializable]
public class ResourceSpawnInfo
{
    public ResourceType resourceType;
    public bool isLargeDeposit;
    public int minimumAmountToSpawn;
    public int maximumAmountToSpawn;
}
