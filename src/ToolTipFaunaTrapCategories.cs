/// <summary>
/// Fauna trap tooltips by the index ToolTipManager.ActivateToolTipFaunaTrap takes (0 bait,
/// 1 population, 2 rarity, 3 genome attributes, 4 population percentage).
/// </summary>
public enum ToolTipFaunaTrapCategories
{
    /// <summary>
    /// A selected habitat shows the population tooltip.
    /// </summary>
    SpecificHabitats = 1
}
