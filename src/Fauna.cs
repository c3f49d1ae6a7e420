/// <summary>
/// Five internal keys for fauna fields, from FishName (0) to RarityIcon (4).
/// </summary>
internal enum Fauna
{
    FishName,
    PotencyPercentage,
    GenomeUses,
    MutationPercentage,
    RarityIcon
}
