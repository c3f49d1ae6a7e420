/// <summary>
/// Keys into Crew.vitalValues for the vitals that events damage.
/// </summary>
public static class CrewVitalTypes
{
    /// <summary>
    /// Sickness and accidents act on health.
    /// </summary>
    public const int SicknessDamage = CrewManager.HEALTH;
}
