using System;

/// <summary>
/// Inspector data handed to the habitat spawning of a biome in place of its own settings (the
/// starter biome has one on the BiomeController). No member is read by the spawning yet.
/// </summary>
[Serializable]
public class HabitatSpawnOverride
{
}
