/// <summary>
/// Two research module kinds: RatePerDay (0) and Multiplier (1).
/// </summary>
public enum ResearchModuleType
{
    RatePerDay,
    Multiplier
}
