/// <summary>
/// Six health affectors, from LowQualityFood (0) through NoOxygen (5).
/// </summary>
public enum CrewHealthAffector
{
    LowQualityFood,
    LowQualityAir,
    Insomnia,
    Injury,
    NoFood,
    NoOxygen
}
