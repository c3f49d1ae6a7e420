/// <summary>
/// Thirteen death causes valued 0 to 12; Unknown is 0, so unset values read as Unknown.
/// </summary>
public enum CrewDeathType
{
    Unknown,
    Illness,
    Starvation,
    Suffocation,
    Insanity,
    Murdered,
    Drowned,
    Age,
    Decision,
    Injury,
    Malnourishment,
    Insomnia,
    Pollution
}
