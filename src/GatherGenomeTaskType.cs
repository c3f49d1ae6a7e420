/// <summary>
/// Two genome task kinds: Rarity (0) and SpecificGenome (1).
/// </summary>
public enum GatherGenomeTaskType { Rarity, SpecificGenome}
