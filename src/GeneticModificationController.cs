using System.Collections.Generic;
using UnityEngine;
using System;

public class GeneticModificationController : MonoBehaviour
{
    List<float> crewSpecialistModifiers = new List<float>();
    public float geneticInstabilitytechTreeModifier;
    public List<GeneticConsequence> geneticConsequences;
    public GeneticConsequence worshipperMessage;
    int randomChance;

    // Start is called before the first frame update
    public void Start()
    {
        // One slot per CrewSpecialistType value, so an enum cast to int can index the list
        // directly.
        for (int i = 0; i < Enum.GetValues(typeof(CrewSpecialistType)).Length; i++)
        {
            crewSpecialistModifiers.Add(0);
        }
    }

    public void SetCloneSpecialistType(List<GenomeData> listOfGenomesUsedInCloneBatch, Crew newCrewMember)
    {
        float genePotency = 0f;
        int cloneTypeIndex;

        // The modifiers are cleared per clone so weights from an earlier batch never carry over.
        for (int i = 0; i < crewSpecialistModifiers.Count; i++)
        {
            crewSpecialistModifiers[i] = 0f;
        }

        // Loop through genes used this batch
        for (int j = 0; j < listOfGenomesUsedInCloneBatch.Count; j++)
        {
            // increase the value of the crew specialist type - this directly contributes to the chance of generating using the below functionality
            crewSpecialistModifiers[((int)listOfGenomesUsedInCloneBatch[j].genomeSpecialistType)] += listOfGenomesUsedInCloneBatch[j].GenomePotency;
            // We also add the bases potency to our genePotency variable, which is used to define the clones potency
            genePotency += listOfGenomesUsedInCloneBatch[j].GenomePotency;
        }

        // We use the array of clone specialist type probabilities, to generate an index to clonsespecialist tyle
        cloneTypeIndex = SceneReferenceController.SR.terrainGenerator.GetRandomWeightedIndex(crewSpecialistModifiers.ToArray());

        if (cloneTypeIndex != -1)
        {
            //If we didnt recieve an error of -1, we assign the clone the specialist type generated
            newCrewMember.crewSpecialistType = (CrewSpecialistType)cloneTypeIndex;
        }
        else
        {
            // We got an error of -1, this should never occur so we debug error it just in case, and set the clone to the default specialist type
            Debug.LogError("cloneTypeIndex is -1, this should not occur, setting clone to generalist");
            newCrewMember.crewSpecialistType = CrewSpecialistType.Generalist;
        }
        // Play a cinematic when the first specialist is made
        if (newCrewMember.crewSpecialistType != CrewSpecialistType.Generalist
            && !SceneReferenceController.SR.crewManager.hasCloneSpecialist)
        {
            SceneReferenceController.SR.crewManager.hasCloneSpecialist = true;
            StartCoroutine(SceneReferenceController.SR.cineMachineManager.BuildingConstructedCinematic(transform, new Vector3(-150, 150, -150), 5.0f,"_FirstSpecialistCloneCreated"));
        }

        // Play a cinematic when the first generalist is made
        if (newCrewMember.crewSpecialistType == CrewSpecialistType.Generalist 
            && !SceneReferenceController.SR.crewManager.hasClonedGeneralist)
        {
            SceneReferenceController.SR.crewManager.hasClonedGeneralist = true;
            StartCoroutine(SceneReferenceController.SR.cineMachineManager.BuildingConstructedCinematic(transform, new Vector3(-150, 150, -150), 5.0f,"_FirstCloneCreated"));
        }
    }

    public void SetCloneResourceEffects(Crew crewMemberToModify, List<GenomeEffect> genomesUsedInCloneBatch)
    {
        float foodModifier = 0f;
        float oxygenModifier = 0f;

        // Multipliers of the same resource add up, e.g. two food effects of 0.2 and 0.3 give 0.5.
        for (int i = 0; i < genomesUsedInCloneBatch.Count; i++)
        {
            if (genomesUsedInCloneBatch[i].resourceEffect == ResourceEffect.FoodConsumption)
            {
                foodModifier += genomesUsedInCloneBatch[i].effectMultiplier;
            }

            if (genomesUsedInCloneBatch[i].resourceEffect == ResourceEffect.OxygenConsumption)
            {
                oxygenModifier += genomesUsedInCloneBatch[i].effectMultiplier;
            }
        }
        crewMemberToModify.ModifyHungerVital(foodModifier);
        crewMemberToModify.ModifyOxygenVital(oxygenModifier);
        crewMemberToModify.AddResourceEffects(genomesUsedInCloneBatch);
    }


    /// <summary>
    /// Returns -1 when mutation is zero or negative. Otherwise mutation is taken as a percentage
    /// cut, e.g. mutation 25 with MaxMutatedLifespan 200 gives 150. Mutation above 100 gives a
    /// negative lifespan.
    /// </summary>
    public int CalculateCrewLifeSpan()
    {
        float mutationEffect = SceneReferenceController.SR.cloningManager.CalculateMutation();
        int generatedLifeSpan = -1;

        if (mutationEffect > 0)
        {
            float lifespanMultiplier = 1.0f - (mutationEffect / 100.0f);
            generatedLifeSpan = (int)(SceneReferenceController.SR.crewManager.MaxMutatedLifespan * lifespanMultiplier);
        }
        return generatedLifeSpan;
    }

}
