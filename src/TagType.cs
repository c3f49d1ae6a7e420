/// <summary>
/// Eight tag kinds; None is 0 and ObjectTag is 7.
/// </summary>
public enum TagType
{
    None,
    Building,
    Resource,
    Biome,
    PointOfInterest,
    Habitat,
    Submarine,
    ObjectTag
}
