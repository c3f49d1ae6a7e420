/// <summary>
/// How rare a species is. The int values are used as indexes (rarity localisation keys, rarity
/// strings) and as bit positions in AnimalRarityMask, and a habitant needs bait one step below its
/// own rarity; Bait (0) is the generic bait level.
/// </summary>
public enum AnimalRarity
{
    Bait,
    Abundant,
    Common,
    Uncommon,
    Rare,
    Mythic,
    Low
}
