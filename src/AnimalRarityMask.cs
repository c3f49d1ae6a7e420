/// <summary>
/// A set of rarities; each flag is 1 shifted left by the AnimalRarity value it stands for.
/// </summary>
[System.Flags]
public enum AnimalRarityMask
{
    Bait = 1 << (int)AnimalRarity.Bait,
    Abundant = 1 << (int)AnimalRarity.Abundant,
    Common = 1 << (int)AnimalRarity.Common,
    Uncommon = 1 << (int)AnimalRarity.Uncommon,
    Rare = 1 << (int)AnimalRarity.Rare,
    Mythic = 1 << (int)AnimalRarity.Mythic,
    Low = 1 << (int)AnimalRarity.Low
}
