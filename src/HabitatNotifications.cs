/// <summary>
/// Six internal keys for habitat notice fields, from FishName (0) to RarityIcon (5).
/// </summary>
internal enum HabitatNotifications
{
    FishName,
    PopulationCount,
    PopulationRarity,
    PopulationPanelBG,
    PopulationIcon,
    RarityIcon
}
