/*
 * Unity asset holding a list of biomes, with an editor context-menu command that loops over every
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class BiomeSCManager : ScriptableObject
{
    public List<Biome> allBiomes = new List<Biome>();

    [ContextMenu("Set All Dirty")]
    public void SetDefinitionsDirty()
    {
        for (int i = 0; i < allBiomes.Count; i++)
        {
        }
    }
}
