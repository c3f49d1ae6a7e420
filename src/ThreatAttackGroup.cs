/// <summary>
/// Eight threat attack groups, from Small (0) through Unique (7).
/// </summary>
public enum ThreatAttackGroup
{
    Small,
    Large,
    Big,
    Dome,
    Extractor,
    Long,
    Tall,
    Unique
}
