/*
 * Periodically raises the population of every habitant in the habitats inside the stabiliser's
 * area of effect. Once construction completes, ReplenishSpecies runs as a self-restarting
 * one-second coroutine. While the building is fully functional, each tick subtracts the
 * efficiency-based tick length from timeRemaining; at zero or below, it resets the countdown to
 * baseProductionTime and calls ProduceAllSpecies. The habitat list comes from GetAllAOEHabitats
 * or, after loading, from saved unique IDs, and the same list drives the hover highlight on
 * select, deselect, placement and destruction. SaveData and LoadData round-trip the settings, the
 * countdown and the habitat IDs.
 */
using Assets.SimpleLocalization;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class StabiliserModule : MonoBehaviour, ISaveable, IBuildingFunctions
{
    [Header("General References")]
    public BuildingModule buildingModule;

    public AreaOfEffectModule areaOfEffectModule;

    [Header("Marine Stabiliser Variables")]
    public int numberOfSelectableSpecies = 3;

    /// <summary>
    /// Seconds of full-efficiency time between production rounds; timeRemaining restarts from it
    /// after each round and on construction.
    /// </summary>
    public float baseProductionTime = 84;

    [Header("Input Resource")]
    public ResourceType inputResourceType = ResourceType.LowQualityFood;

    public int inputResourceAmount = 1;

    [Header("Output")]
    public int productionRate = 1;

    [Header("Replenishment")]
    WaitForSeconds speciesProductionDelay = new WaitForSeconds(1);

    /// <summary>
    /// Backing value written by the TimeBetweenTicks setter; the getter ignores it and recomputes
    /// from efficiency each time.
    /// </summary>
    float timeBetweenTicks = 1;

    /// <summary>
    /// Countdown to the next production round, lowered by TimeBetweenTicks once per second.
    /// </summary>
    public float timeRemaining;

    [Header("AOE")]
    public List<Habitat> aoeHabitats = new List<Habitat>();

    public float TimeBetweenTicks
    {
        get
        {
            return CalculateTimeBetweenTicks();
        }
        set
        {
            timeBetweenTicks = value;
        }
    }

    private void OnDisable()
    {
    }

    public void OnPrePlacement()
    {
        buildingModule.objectAreaOfEffect.gameObject.SetActive(true);
    }

    public void OnCancelPrePlacement()
    {
    }

    public void OnPlacementComplete()
    {
        // The area-of-effect module is switched off once placed and the preview highlight removed;
        // its enabled state is what SaveData records as aoeActive.
        areaOfEffectModule.enabled = false;
        SetAllHabitatsHighlightOff(aoeHabitats);
    }

    public void OnConstructionComplete()
    {
        timeRemaining = baseProductionTime;
        StartCoroutine(ReplenishSpecies());
    }

    public void OnFunctional()
    {
    }

    public void OnNonFunctional()
    {
    }

    public void OnSelect()
    {
        SetAllHabitatsHighlightOn(aoeHabitats);
    }

    public void OnDeselect()
    {
        SetAllHabitatsHighlightOff(aoeHabitats);
    }

    public void OnDestroyBuilding()
    {
        SceneReferenceController.SR.stabiliserManager.stabilisers.Remove(this);
    }

    private void OnDestroy()
    {
        SetAllHabitatsHighlightOff(aoeHabitats);
    }

    public void OnConnectionCompleteMale(BuildingModule buildingModule)
    {
    }

    public void OnConnectionCompleteFemale(BuildingModule buildingModule)
    {
    }

    public ValidityResponse OnValidityCheck()
    {
        return new ValidityResponse(true, "");
    }



    IEnumerator ReplenishSpecies()
    {
        if (buildingModule.FullyFunctional)
        {
            // With 84 and efficiency 100, a round comes every 84 s; with efficiency 50, every 168
            // s; with efficiency 0, never. A building that isn't fully functional doesn't count
            // down at all.
            timeRemaining -= TimeBetweenTicks;
            if (timeRemaining <= 0)
            {
                timeRemaining = baseProductionTime;
                ProduceAllSpecies();
            }
        }

        yield return speciesProductionDelay;
        // Each tick starts the next one after its one-second wait and then ends.
        StartCoroutine(ReplenishSpecies());
    }

    public bool CheckProductionResource()
    {
        // Compares the global stockpile of the input resource with inputResourceAmount; the status
        // tag is keyed "23" so the removal below finds the one added here.
        if (SceneReferenceController.SR.resourceController.allResources[(int)inputResourceType] < inputResourceAmount)
        {
            buildingModule.AddStatusTag(TagType.Building, "23", 14, SubTagTypes.WaitingForResourcesToBeDelivered, buildingModule.gameObject, this.transform.position, -1, "-1");
            return false;
        }
        else
        {
            buildingModule.RemoveObjectStatusTag("23");
            return true;
        }
    }

    private void DeductProductionResource()
    {
        // Passing the amount negated takes it out of the global stockpile.
        SceneReferenceController.SR.resourceController.AddResourceToGlobalStockPile(-inputResourceAmount, (int)inputResourceType);
    }

    private void ProduceAllSpecies()
    {
        for (int i = 0; i < aoeHabitats.Count; i++)
        {
            // Null entries in the list are skipped.
            if (aoeHabitats[i] == null)
            {
                continue;
            }
            for (int j = 0; j < aoeHabitats[i].habitants.Count; j++)
            {
                // Every habitant gains productionRate, e.g. two habitats with three and one
                // habitants at rate 1 raise four populations by 1; the trap UI is refreshed after
                // each habitant.
                aoeHabitats[i].habitants[j].Population += productionRate;
                SceneReferenceController.SR.menuController.menuControllerClickableObject.SetUpTrapUI();
            }
        }
    }

    public void GetAllAOEHabitats(List<Habitat> habitats)
    {
        // Highlights on the previous list are cleared before it is replaced, so no habitat stays
        // highlighted.
        SetAllHabitatsHighlightOff(aoeHabitats);
        aoeHabitats.Clear();
        // Filters out sample-less and empty habitats and those whose first habitant has animal ID
        // 36.
        habitats = habitats.Where(x => x.cannotProduceSamples == false && x.habitants.Count > 0 && x.habitants[0].AnimalDefinition.animalID != 36).ToList();
        // The filtered copy from ToList replaces aoeHabitats; the caller's list itself is left
        // unchanged.
        aoeHabitats = habitats;
        SetAllHabitatsHighlightOn(aoeHabitats);
    }

    public void SetAllHabitatsHighlightOn(List<Habitat> habitats)
    {
        for (int i = 0; i < habitats.Count; i++)
        {
            habitats[i].HoverEnter();
        }
    }

    public void SetAllHabitatsHighlightOff(List<Habitat> habitats)
    {
        for (int i = 0; i < habitats.Count; i++)
        {
            habitats[i].HoverExit();
        }
    }

    /// <summary>
    /// Tick length is efficiency as a fraction, counted down each second, e.g. score 50 gives 0.5;
    /// score 0 yields 0.
    /// </summary>
    public float CalculateTimeBetweenTicks()
    {
        float num = buildingModule.buildingEfficiencyScore / 100f;
        if (num == float.PositiveInfinity || num == 0)
        {
            return 0;
        }
        // Assigning through the setter stores the value in timeBetweenTicks before returning it.
        return TimeBetweenTicks = num;
    }

    public void RemoveAOEHabitat(Habitat hab)
    {
        aoeHabitats.Remove(hab);
    }

    //Save & Load
    public object SaveData()
    {
        List<int> productionIDs = new List<int>();
        List<string> habitatIDs = new List<string>();

        for (int i = 0; i < aoeHabitats.Count; i++)
        {
            // Habitats are stored by their savable unique ID and resolved back to objects in
            // LoadData.
            habitatIDs.Add(aoeHabitats[i].savableEntity.uniqueID);
        }

        // The TimeBetweenTicks saved here is recomputed from the current efficiency score, not
        // read from the field.
        return new SavableEntityData()
        {
            numberOfSelectableSpecies = numberOfSelectableSpecies,
            baseProductionTime = baseProductionTime,
            inputResourceType = inputResourceType,
            inputResourceAmount = inputResourceAmount,
            productionRate = productionRate,
            currentProductionSpeciesIDs = productionIDs,
            timeBetweenTicks = TimeBetweenTicks,
            timeRemaining = timeRemaining,
            aoeActive = areaOfEffectModule.enabled,
            inRangeHabitatsUIDs = habitatIDs
        };
    }

    public void LoadData(object loadData)
    {
        SavableEntityData data = (SavableEntityData)loadData;

        numberOfSelectableSpecies = data.numberOfSelectableSpecies;
        baseProductionTime = data.baseProductionTime;
        inputResourceType = data.inputResourceType;
        inputResourceAmount = data.inputResourceAmount;
        productionRate = data.productionRate;
        TimeBetweenTicks = data.timeBetweenTicks;
        timeRemaining = data.timeRemaining;
        // After a load the real delay between ticks stays the one second set at startup.
        speciesProductionDelay = new WaitForSeconds(1);
        areaOfEffectModule.enabled = data.aoeActive;

        aoeHabitats.Clear();
        for (int i = 0; i < data.inRangeHabitatsUIDs.Count; i++)
        {
            // Each saved ID is looked up again; habitats not found, without habitants, or whose
            // first habitant has animal ID 36 are dropped. Unlike GetAllAOEHabitats,
            // cannotProduceSamples isn't rechecked here.
            Habitat habitat = SceneReferenceController.SR.prefabManager.GetUniqueHabitat(data.inRangeHabitatsUIDs[i]);
            if (habitat != null && habitat.habitants.Count > 0 && habitat.habitants[0].AnimalDefinition.animalID != 36)
            {
                aoeHabitats.Add(habitat);
            }
        }
    }

    /// <summary>
    /// Fields mirror the values SaveData copies out and LoadData copies back.
    /// </summary>
    [System.Serializable]
    public struct SavableEntityData
    {
        public int numberOfSelectableSpecies;
        public float baseProductionTime;

        public ResourceType inputResourceType;
        public int inputResourceAmount;

        public int productionRate;
        public List<int> currentProductionSpeciesIDs;
        public float timeBetweenTicks;
        public float timeRemaining;

        public bool aoeActive;
        public List<string> inRangeHabitatsUIDs;
    }
}
