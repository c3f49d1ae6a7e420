/// <summary>
/// Four upgrade targets, from BuildingEffectivness (0) through Submarine (3).
/// </summary>
public enum TechTreeUpgradeType
{
    BuildingEffectivness,
    Cloning,
    Production,
    Submarine
}
