/*
 * Listens for biome discoveries and completes when the targets in biomesToDiscover are met,
 * matching entries by biome type.
 */
using UnityEngine;
using System.Collections.Generic;

public class BiomeDiscoveryTaskBase : EventTaskBase
{
    public bool allowAnyBiome;
    public List<Biome> biomesToDiscover;
    private int numberOfBiomesToDiscover = 1;
    private int numberOfBiomesDiscovered;

    public override void TaskEnter()
    {
        // With allowAnyBiome, one discovery of any listed type is enough; otherwise every entry in
        // the list must be matched.
        if (allowAnyBiome)
        {
            numberOfBiomesToDiscover = 1;
        }
        else
        {
            numberOfBiomesToDiscover = biomesToDiscover.Count;
        }
        SceneReferenceController.SR.biomeController.OnDiscoverNewBiome += BiomeDiscoverCheck;
    }

    public void BiomeDiscoverCheck(object sender, Biome biome)
    {
        if (biome != null)//checks to see if biome exists
        {
            if (allowAnyBiome)
            {
                if (biomesToDiscover.FindIndex(x => x.biomeType == biome.biomeType) >= 0)//checks to see if biome type is in list
                {
                    TaskComplete();
                }
            }
            else
            {
                //THIS CHECKS IF WHICHEVER BIOME WE DISCOVER IS IN THE BIOMES TO DISCOVER LIST
                int indexToRemove = biomesToDiscover.FindIndex(x => x.biomeType == biome.biomeType);
                // Matched entries are removed so a repeated discovery of the same type does not
                // count twice, unless the list holds that type twice. With three listed biomes,
                // the third distinct match completes the task.
                if (indexToRemove >= 0)
                {
                    biomesToDiscover.RemoveAt(indexToRemove);
                    numberOfBiomesDiscovered++;
                }
                // Runs even when nothing matched, so an empty list at entry makes the first
                // non-null discovery complete the task.
                if (numberOfBiomesDiscovered >= numberOfBiomesToDiscover)
                {
                    TaskComplete();
                }
            }
        }
    }

    public override void TaskComplete()
    {
        base.TaskComplete();

        SceneReferenceController.SR.biomeController.OnDiscoverNewBiome -= BiomeDiscoverCheck;
    }
}
