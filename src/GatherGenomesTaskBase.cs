using UnityEngine;
using System.Linq;
using System;

/// <summary>
/// Counts captured genomes by rarity mask or by per-animal quotas, first from those already
/// captured, then from each new capture.
/// </summary>
public class GatherGenomesTaskBase : EventTaskBase
{
    [SerializeField] int numToGather = 3;

    [Tooltip("How should this Task be completed? By Rarity, specific genome?")]
    public GatherGenomeTaskType GatherGenomeTaskType;

    public SpecificGenomeGatherTask[] specificGenomesToGather;

    //mask to let designers filter which types of rarity to count
    public AnimalRarityMask requiredRarity;

    private int count = 0;
    private int[] specificGenomesCounter;

    public bool triggerThreatAttack;

    public override void TaskEnter()
    {
        // The habitats spawn only on a fresh start; after a load they are taken to exist already.
        if(!isLoaded && triggerThreatAttack)
        {
            // First throws if no volcanic biome was generated.
            Biome volcanicBiome = SceneReferenceController.SR.biomeController.generatedBiomes.First(x => x.biomeType == BiomeTypes.Volcanic);
            Vector3 pos = volcanicBiome.Position;
            for (int i = 0; i < SceneReferenceController.SR.pointOfInterestController.pointsOfInterest.Count; i++)
            {
                // Without a break the last creature habitat in the list wins; with none the
                // volcanic biome position is used.
                if (SceneReferenceController.SR.pointOfInterestController.pointsOfInterest[i].pointOfInterestType == PointOfInterestTypes.CreatureHabitat)
                {
                    pos = SceneReferenceController.SR.pointOfInterestController.pointsOfInterest[i].transform.position;
                }
            }
            SceneReferenceController.SR.objectPlacement.SpawnAnomalyHabitats(pos, volcanicBiome);
        }

        // Counters restart at zero on each entry and are rebuilt from the full capture list.
        specificGenomesCounter = new int[specificGenomesToGather.Length];

        switch (GatherGenomeTaskType)
        {
            case GatherGenomeTaskType.Rarity:
                for (int i = 0; i < SceneReferenceController.SR.cloningManager.capturedAnimalList.Count; i++)
                {
                    //check for the mask to see if contains this rarity, if it does, add
                    var rarityMask = (AnimalRarityMask)(1 << (int)SceneReferenceController.SR.cloningManager.capturedAnimalList[i].animalDefinition.animalRarity);
                    if (requiredRarity.HasFlag(rarityMask))
                    {
                        count++;
                    }
                    // Tested after every animal, so the task completes as soon as the threshold is
                    // reached, not at the end of the list.
                    if (count >= numToGather)
                    {
                        TaskComplete();
                        return;
                    }
                }
                break;
            case GatherGenomeTaskType.SpecificGenome:

                for (int i = 0; i < SceneReferenceController.SR.cloningManager.capturedAnimalList.Count; i++)
                {
                    for (int j = 0; j < specificGenomesToGather.Length; j++)
                    {
                        //check if this is the animalID we are looking for
                        if (SceneReferenceController.SR.cloningManager.capturedAnimalList[i].animalDefinition.animalID == specificGenomesToGather[j].animalID)
                        {
                            //if it is, increment. ie only accept ID 1 if this index's counter is also at one, if this index is at 2, apply it to here, etc
                            specificGenomesCounter[j]++;
                        }
                    }
                }

                // count here is the number of quotas met; three quotas need count 3.
                for (int j = 0; j < specificGenomesCounter.Length; j++)
                {
                    if(specificGenomesCounter[j] >= specificGenomesToGather[j].numToGather)
                    {
                        count++;
                    }
                }

                // An empty quota list gives 0 >= 0 and completes at once.
                if(count >= specificGenomesToGather.Length)
                {
                    TaskComplete();
                    return;
                }
                break;
            default:
                break;
        }

        //if neither a certain amount, or a match on each specific genome, continue to wait for things to be captured
        SceneReferenceController.SR.wildlifeAcquisitionManager.CaptureNotification += EventUpdate;
    }

    public void EventUpdate(object sender, AnimalInstance animalInstance)
    {
        //bit of a confusing mask part, to try and tidy it up, the RARITY enum is (0,1,2,3,4,5,6,7,8) not (0,1,2,4,8 ...)
        //so we need to do some bit shifting with a cast to AnimalRarityMask which is a bitmask that matches the expected binary number
        //EG. Rarity.Common = 0 = 00000000, = (1 << for example 2) = 00000100 = AnimalRarityMask.Epic, which is 4, which when cast to uint, contains 4.
        //So when we read an instance and grab the  rarity we could be given the value 2, as in the index, so cast it to Common Or Epic. 
        var rarityMask = (AnimalRarityMask)(1 << (int)animalInstance.animalDefinition.animalRarity);

        switch (GatherGenomeTaskType)
        {
            case GatherGenomeTaskType.Rarity:
                if (requiredRarity.HasFlag(rarityMask))
                {
                    count++;
                }
                if (count >= numToGather)
                {
                    TaskComplete();
                    return;
                }

                break;
            case GatherGenomeTaskType.SpecificGenome:
                //no break inside this loop, so every matching index is counted, not just the first one
                for (int i = 0; i < specificGenomesToGather.Length; i++)
                {
                    //check if this is the animalID we are looking for
                    if (animalInstance.animalDefinition.animalID == specificGenomesToGather[i].animalID)
                    {
                        //if it is, increment. ie only accept ID 1 if this index's counter is also at one, if this index is at 2, apply it to here, etc
                        specificGenomesCounter[i]++;
                    }
                }

                //once all counting is complete, reset count here to make sure that if we start with 2/3 counters and count to 3, prior to OutcomeSelection State Enter
                //when completing the task, count would be 2, reset it back to 0 to avoid this
                count = 0;
                for (int i = 0; i < specificGenomesCounter.Length; i++)
                {
                    if (specificGenomesCounter[i] >= specificGenomesToGather[i].numToGather)
                    {
                        count++;
                    }
                }

                if (count >= specificGenomesToGather.Length)
                {
                    TaskComplete();
                    return;
                }
                break;
            default:
                break;
        }

        // Only rarity mode is measured against numToGather here; specific mode completes above
        // once every quota is met.
        if (GatherGenomeTaskType == GatherGenomeTaskType.Rarity && count >= numToGather)
        {
            TaskComplete();
        }

    }

    /// <summary>
    /// When this task triggered the attack, completing it stops the attack.
    /// </summary>
    public override void TaskComplete()
    {
        base.TaskComplete();
        if(triggerThreatAttack)
        {
            SceneReferenceController.SR.threatManager.isGatherGenomeTaskComplete = true;
            SceneReferenceController.SR.threatManager.StopThreatAttack();
        }
        SceneReferenceController.SR.wildlifeAcquisitionManager.CaptureNotification -= EventUpdate;
    }

    [System.Serializable]
    public struct SpecificGenomeGatherTask
    {
        public int animalID;
        public int numToGather;
    }



}
