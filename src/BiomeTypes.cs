/// <summary>
/// Seven biome kinds, valued 0 to 6 in declaration order, with KelpForest first.
/// </summary>
public enum BiomeTypes
{
    KelpForest,
    Volcanic,
    SeaGrassDunes,
    DarkGlows,
    BasaltColumns,
    CoralReef,
    Creature
}
