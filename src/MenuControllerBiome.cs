using System;
using UnityEngine;

/// <summary>
/// Biome menu data. A biome lists the species its scans have revealed as SpeciesInfo entries,
/// which the expedition setup shows as the biome's aquatic life.
/// </summary>
public class MenuControllerBiome : MonoBehaviour
{
    [Serializable]
    public class SpeciesInfo
    {
        public AnimalDefinition animalDefinition;
    }
}
