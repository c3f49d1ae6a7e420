/// <summary>
/// Indexes into ResourceController.allResources; each value equals the ResourceType of the same
/// name.
/// </summary>
public enum ResourcesID
{
    LowQualityFood = (int)ResourceType.LowQualityFood,
    HighQualityFood = (int)ResourceType.HighQualityFood
}
