/*
 * Runs a building's timed resource output each frame. Update calls ResourceProduction while
 * isProducing is set. It stops early when the building, or for an oil refinery its linked oil
 * well, is not working, or when the output stockpile is full. Otherwise it advances estimatedTime
 * using BaseProductionTime and the efficiency multiplier, and on each completed cycle adds output
 * to the global stockpile, drains the deposit and, for the alloy furnace, spends the input. The
 * oil well link is set by OnConnectionCompleteMale or LoadData, and SaveData and LoadData store
 * deposit and well links as unique IDs with "-1" meaning none.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static ProductionModule;

public enum ProductionModuleState
{
    Paused,
    Producing,
    StockpileLimitReached,
    InputResourceRequired,
    Inactive
}
public class ProductionModule : MonoBehaviour, ISaveable, IModdable, IBuildingFunctions
{
    /// <summary>
    /// Exchanged with the mod system through GetModProperties and SyncModdableValues;
    /// amountProducedPerCycle maps onto productionRate and baseProductionTime onto the raw
    /// baseProductionTime field.
    /// </summary>
    [System.Serializable]
    public struct ModdableValues
    {
        public ResourceType resource;
        public float baseProductionTime;
        public int amountProducedPerCycle;
    }

    [SerializeField] ModdableValues moddableValues;

    [Header("General References")]
    public BuildingModule buildingModule;

    public string[] ProductionStateStrings = new string[]
        {
        "PAUSED","PRODUCING","STOCKPILE LIMIT REACHED","INPUT RESOURCE REQUIRED"
        };

    [Header("Extractor Settings")]
    public List<ResourceType> resourcesToMine;
    public ResourceType resource;
    public int productionRate;
    /// <summary>
    /// Raw cycle length before upgrades; read through BaseProductionTime, which applies the
    /// multipliers.
    /// </summary>
    [SerializeField] float baseProductionTime = 10;
    public float BaseProductionTime {
        get {
            // Without a scene reference controller there are no upgrades to look up, so the raw
            // time is returned unchanged.
            if (SceneReferenceController.SR == null)
            {
                return this.baseProductionTime;

            }
            // With base 10, an output multiplier of 0.8 and a depleted multiplier of 2, a depleted
            // deposit gives 10 × 0.8 × 2 = 16 and a normal one gives 10 × 0.8 = 8.
            if (resourceDepleted == true)
            {
                return this.baseProductionTime * SceneReferenceController.SR.upgradeController.GetBuildingModuleUpgrade(buildingModule.buildingType).resourceProductionUpgrades.resourceProductionOutputMult * SceneReferenceController.SR.upgradeController.GetBuildingModuleUpgrade(buildingModule.buildingType).resourceProductionUpgrades.resourceDepletedProductionMult;
            }
            return this.baseProductionTime * SceneReferenceController.SR.upgradeController.GetBuildingModuleUpgrade(buildingModule.buildingType).resourceProductionUpgrades.resourceProductionOutputMult;
        }
        // Writes the raw field, so values set here are still scaled by the upgrade multipliers
        // when read.
        set {
            this.baseProductionTime = value;
        }
    }
    /// <summary>
    /// Deposit this building draws from; null for buildings that do not mine, and then no deposit
    /// is drained and no depletion is tracked.
    /// </summary>
    public Resource resourceExtracting;
    public BuildingProductionState state;
    /// <summary>
    /// Compared against a roll of 0 to 99 in ResourceProduction; at the default of 100 the roll
    /// never exceeds it.
    /// </summary>
    public float resourceChance = 100f;

    [Header("Available Production")]
    public List<int> allAvailableProductionIDs = new List<int>();

    [Header("Production Settings")]
    public ProductionModuleState currentState;
    /// <summary>
    /// Gates Update; Start sets it, and StopProduction and LoadData are the only methods shown that
    /// can clear it.
    /// </summary>
    public bool isProducing;
    public float currentResourceProducedAmount;
    public ResourceType inputProductionResource;
    public int inputCost;
    int randomChance;

    [Header("Current Production Information")]
    public MathUtilities.EstimatedTime estimatedTime = new MathUtilities.EstimatedTime();

    public bool resourceDepleted;

    [Header("Habitat Settings")]
    public bool requiresHabitat;

    [Header("Habitat Settings")]
    public bool requiresTrench;

    [Header("Input Resource Information")]
    public List<ResourceType> allHeldResourceTypes = new List<ResourceType>();
    public List<float> allHeldResourceAmounts = new List<float>();
    public List<int> calculatedTotalResourceCounts;
    public List<int> resourcesHeldInProductionBuilding;

    [Header("Localisation")]
    [SerializeField] public List<string> productionModuleResourcesToConsumeKeys;

    public float timeRemaining;
    public float currentProductionPercentageProgress;

    /// <summary>
    /// Set by OnConnectionCompleteMale or LoadData; ResourceProduction dereferences it for oil
    /// refineries, so a refinery must be connected before it produces.
    /// </summary>
    OilWellModule oilWellSnappedOnto;

    // Start is called before the first frame update

    public void Start()
    {
        // Starts every module producing on its first frame; no building type check is made here.
        isProducing = true;
    }

    private void OnDisable()
    {
    }


    // Update is called once per frame
    public void Update()
    {
        if (isProducing == true)
        {
            ResourceProduction();
        }
    }

    /// <summary>
    /// Both overloads ignore their argument and only set the flag; the state returns to Producing
    /// on the next frame that passes ResourceProduction's checks.
    /// </summary>
    public void StartProduction(List<ResourceType> resourceTypes)
    {
        if (isProducing == true)
        {
            return;
        }

        isProducing = true;
    }

    public void StartProduction(int id)
    {
        if (isProducing == true)
        {
            return;
        }
        isProducing = true;
    }

    public void StopProduction()
    {
        if (isProducing == false)
        {
            return;
        }

        // Clearing the flag stops Update from calling ResourceProduction, so the timer freezes
        // where it is and resumes from there.
        isProducing = false;
        SetProductionState(ProductionModuleState.Paused);
    }

    public void ResourceProduction()
    {
        // Working copy so the oil refinery cap can lower this cycle's output without changing
        // productionRate.
        int tempProductionRate = productionRate;
        // Returning before the timer update means no progress builds up while the building is
        // unbuilt or switched off.
        if (!buildingModule.FullyFunctional || !buildingModule.BuildingActivityToggle)
        {
            SetProductionState(ProductionModuleState.Inactive);
            return;
        }

        if (buildingModule.buildingType == BuildingTypesEnum.OilRefinery)
        {
            if (!oilWellSnappedOnto.buildingModule.FullyFunctional || !oilWellSnappedOnto.buildingModule.BuildingActivityToggle)
            {
                SetProductionState(ProductionModuleState.Inactive);
                return;
            }

        }


        // The state is only written when it changes, and the early return keeps the timer from
        // advancing while the stockpile is full.
        if (SceneReferenceController.SR.resourceController.isResourceStockpileLimitReached((int)resource))
        {
            if (currentState != ProductionModuleState.StockpileLimitReached)
                SetProductionState(ProductionModuleState.StockpileLimitReached);
            return;
        }

        SetProductionState(ProductionModuleState.Producing);

        estimatedTime.baseTimeRequirment = BaseProductionTime;
        // An efficiency score of 80 and a global multiplier of 0.2 give 0.8 + 0.2 = 1.0.
        estimatedTime.currentTimeMultiplier = (buildingModule.buildingEfficiencyScore / 100f) + SceneReferenceController.SR.productionManager.globalExtractionMultiplier;
        estimatedTime.UpdateTime();
        
        SceneReferenceController.SR.menuController.menuControllerManufacturing.UpdateManufacturingUI();

        if (estimatedTime.isComplete)
        {
            // Returns before Reset, so the completed timer stays complete and the check repeats
            // every frame until a deposit is assigned.
            if (resourceExtracting == null && resourcesToMine.Count > 0)
            {
                return;
            }
            //accounts for alloy furnace requiring alloy plates as an input
            if (buildingModule.buildingType == BuildingTypesEnum.AlloyFurnace && SceneReferenceController.SR.resourceController.allResources[(int)inputProductionResource] < inputCost)
            {
                // Also returns before Reset, so the finished cycle waits until enough input is
                // stockpiled rather than being lost.
                return;
            }
            // Reset comes after the blocking checks, so only a cycle that will pay out starts a
            // new timer.
            estimatedTime.Reset();
            if (resourceExtracting != null)
            {
                // Random.Range with integer bounds excludes the upper bound, giving 0 to 99; with
                // resourceChance 70, a roll of 85 takes an extra tempProductionRate from the
                // deposit before the reduction further down.
                randomChance = UnityEngine.Random.Range(0, 100);
                if (randomChance > resourceChance)
                {
                    if(!resourceExtracting.isInfiniteDeposit)
                    {
                        resourceExtracting.ResourceAmount -= tempProductionRate;
                    }
                }
            }
            // Adds the rate before the oil refinery cap below, so this total can differ from what
            // reaches the stockpile.
            currentResourceProducedAmount += tempProductionRate;
            if (resource == ResourceType.LowQualityFood)
            {
                // Both food events report the stockpile count before this cycle's output is added
                // further down.
                SceneReferenceController.SR.resourceController.lowQualityFoodEventHandler?.Invoke(this, (int)SceneReferenceController.SR.resourceController.allResources[(int)resource]);
            }
            else if (resource == ResourceType.HighQualityFood)
            {
                SceneReferenceController.SR.resourceController.highQualityFoodEventHandler?.Invoke(this, (int)SceneReferenceController.SR.resourceController.allResources[(int)resource]);
            }

            if (buildingModule.buildingType == BuildingTypesEnum.OilRefinery)
            {
                // A refinery's position in the well's refinery list decides its share of the
                // well's output; a refinery missing from the list gets nothing this cycle even
                // though its timer was reset.
                int myIndex = oilWellSnappedOnto.oilRefineryBuildingModules.FindIndex(x => x.productionModule == this);
                if (myIndex == -1)
                {
                    return;
                }

                // With maxGatheringRate 25 and productionRate 10, indices 0 and 1 get 10, index 2
                // gets min(5, 10) = 5, and index 3 gets −5 and returns without output.
                tempProductionRate = Math.Min(oilWellSnappedOnto.maxGatheringRate - (myIndex * productionRate), productionRate);
                if (tempProductionRate <= 0)
                {
                    return;
                }
                isProducing = true;
            }

            // tempProductionRate is already an int, so CeilToInt leaves it unchanged.
            SceneReferenceController.SR.resourceController.AddResourceToGlobalStockPile(Mathf.CeilToInt(tempProductionRate), (int)resource);
            if (resourceExtracting != null)
            {
                if(!resourceExtracting.isInfiniteDeposit)
                {
                    resourceExtracting.ResourceAmount -= tempProductionRate;
                }
                // Once the amount reaches zero, BaseProductionTime applies the depleted multiplier
                // from the next cycle on.
                if (resourceExtracting.ResourceAmount <= 0)
                {
                    resourceDepleted = true;
                }
            }
            else if (buildingModule.buildingType == BuildingTypesEnum.AlloyFurnace)
            {
                isProducing = true;
                // The negative amount removes inputCost of the input resource after the output has
                // been added.
                SceneReferenceController.SR.resourceController.AddResourceToGlobalStockPile(-inputCost, (int)inputProductionResource);
            }
        }

    }

    /// <summary>
    /// FirstOrDefault gives null when no production entry matches.
    /// </summary>
    public ProductionResourceScriptableObject GetOutputResource(int id)
    {
        return SceneReferenceController.SR.productionManager.allProductionResources.FirstOrDefault(x => x.productionResource.id == id);
    }
    public ProductionResourceScriptableObject GetOutputResource(ResourceType resourceType)
    {
        return SceneReferenceController.SR.productionManager.allProductionResources.FirstOrDefault(x => x.productionResource.outputResource == resourceType);
    }

    /// <summary>
    /// inputResources and inputResourcesAmounts are read as parallel lists by index; an empty input
    /// list returns true.
    /// </summary>
    public bool hasEnoughInputResources(ProductionResource productionResource)
    {
        for (int i = 0; i < productionResource.inputResources.Count; i++)
        {
            if (SceneReferenceController.SR.resourceController.allResources[(int)productionResource.inputResources[i]] < productionResource.inputResourcesAmounts[i])
            {
                return false;
            }
        }
        return true;

    }

    public void RecieveResources(ControllableUnit controllableUnit)
    {
    }

    public void TranferResourcesToSub(ControllableUnit controllableUnit)
    {
    }

    public void SetProductionState(ProductionModuleState productionModuleState)
    {
        // Plain assignment with no notification; callers read currentState directly.
        currentState = productionModuleState;
    }
    #region Interfaces

    public void OnPrePlacement()
    {
    }

    public void OnCancelPrePlacement()
    {
    }

    public void OnPlacementComplete()
    {
    }

    public void OnConstructionComplete()
    {
        if (buildingModule.snappedHabitat)
        {
            SceneReferenceController.SR.buildingManager.RemoveDepletedHabitatFromStabiliser(buildingModule.snappedHabitat);
        }

        // A deposit already empty when construction finishes marks the building depleted at once,
        // so its first cycle already uses the longer time.
        if(resourceExtracting != null && resourceExtracting.ResourceAmount <= 0)
        {
            resourceDepleted = true;
        }

    }

    public void OnFunctional()
    {
    }

    public void OnNonFunctional()
    {
    }

    public void OnSelect()
    {
    }

    public void OnDeselect()
    {
    }

    public void OnDestroyBuilding()
    {
        // Frees the deposit and the habitat so another building can snap to them; a habitat that
        // lost a completed building is also marked as unable to produce samples.
        if (resourceExtracting != null)
        {
            resourceExtracting.hasSnappedBuilding = false;
        }

        if (buildingModule.snappedHabitat != null)
        {
            buildingModule.snappedHabitat.hasSnappedBuilding = false;

            if(buildingModule.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
            {
                buildingModule.snappedHabitat.cannotProduceSamples = true;
            }
        }
    }

    /// <summary>
    /// The parameter hides the buildingModule field, so the type check is on the building being
    /// connected to, not this one.
    /// </summary>
    public void OnConnectionCompleteMale(BuildingModule buildingModule)
    {
        if (buildingModule.buildingType == BuildingTypesEnum.OilWell)
        {
            oilWellSnappedOnto = buildingModule.oilWellModule;
        }
    }

    public void OnConnectionCompleteFemale(BuildingModule buildingModule)
    {
    }

    #endregion

    public ValidityResponse OnValidityCheck()
    {
        return new ValidityResponse(true, "");
    }

    #region Moddable

    public object GetModProperties()
    {
        // ModdableValues is a struct, so the returned object is a boxed copy and later field
        // changes do not reach it.
        return moddableValues;
    }

    public void SyncModdableValues(object values)
    {
       ModdableValues receivedValues = (ModdableValues)values;
        resource = receivedValues.resource;
        // Goes through the setter, which stores the raw value that SetModdableValuesVariable reads
        // back.
        BaseProductionTime = receivedValues.baseProductionTime;
        productionRate = receivedValues.amountProducedPerCycle;
        
    }

    public void SetModdableValuesVariable()
    {
        moddableValues.amountProducedPerCycle = productionRate;
        // Reads the raw field, so the value saved here excludes the upgrade multipliers,
        // matching the raw value SyncModdableValues writes back.
        moddableValues.baseProductionTime = this.baseProductionTime;
        moddableValues.resource = resource;

    }

    #endregion

    #region Persistence

    [System.Serializable]
    public struct SaveEntityData
    {
        public float currentResourceProducedAmount;
        public ProductionModuleState currentState;
        public bool isProducing;
        public float stockpileLimit;
        public int[] calculatedTotalResourceCounts;
        public int[] resourcesHeldInProductionBuilding;
        public int[] allAvailableProductionIDs;
        public MathUtilities.EstimatedTime estimatedTime;
        public float timeRemaining;
        public float currentProductionPercentageProgress;
        public ResourceType[] allHeldResourceTypes;
        public float[] allHeldResourceAmounts;
        public string[] productionModuleResourcesToConsumeKeys;
        public ResourceType resource;
        public string resourceExtractingUID;
        public string oilWellExtractingUID;

    }

    public object SaveData()
    {
        // "-1" marks a missing link; LoadData skips the lookup for it.
        string resourceUID = "-1";
        string oilWellUID = "-1";
        if (resourceExtracting != null)
        {
            resourceUID = resourceExtracting.savableEntity.uniqueID;
        }

        if (oilWellSnappedOnto != null)
        {
            oilWellUID = oilWellSnappedOnto.GetComponent<SavableEntity>().uniqueID;
        }

        SaveEntityData data = new SaveEntityData()
        {
            currentResourceProducedAmount = currentResourceProducedAmount,
            currentState = currentState,
            isProducing = isProducing,
            calculatedTotalResourceCounts = calculatedTotalResourceCounts.ToArray(),
            resourcesHeldInProductionBuilding = resourcesHeldInProductionBuilding.ToArray(),
            allAvailableProductionIDs = allAvailableProductionIDs.ToArray(),
            estimatedTime = estimatedTime,
            timeRemaining = timeRemaining,
            currentProductionPercentageProgress = currentProductionPercentageProgress,
            allHeldResourceTypes = allHeldResourceTypes.ToArray(),
            allHeldResourceAmounts = allHeldResourceAmounts.ToArray(),
            productionModuleResourcesToConsumeKeys = productionModuleResourcesToConsumeKeys.ToArray(),
            resource = resource,
            resourceExtractingUID = resourceUID,
            oilWellExtractingUID = oilWellUID
        };
        return data;
    }

    public void LoadData(object loadData)
    {
        SaveEntityData data = (SaveEntityData)loadData;
        currentResourceProducedAmount = data.currentResourceProducedAmount;
        currentState = data.currentState;
        isProducing = data.isProducing;
        calculatedTotalResourceCounts = data.calculatedTotalResourceCounts.ToList();
        resourcesHeldInProductionBuilding = data.resourcesHeldInProductionBuilding.ToList();
        allAvailableProductionIDs = data.allAvailableProductionIDs.ToList();
        estimatedTime = data.estimatedTime;
        timeRemaining = data.timeRemaining;
        currentProductionPercentageProgress = data.currentProductionPercentageProgress;
        allHeldResourceTypes = data.allHeldResourceTypes.ToList();
        allHeldResourceAmounts = data.allHeldResourceAmounts.ToList();
        productionModuleResourcesToConsumeKeys = data.productionModuleResourcesToConsumeKeys.ToList();
        resource = data.resource;

        // For a "-1" ID the existing reference is left as it is rather than cleared.
        if (data.resourceExtractingUID != "-1")
        {
            resourceExtracting = SceneReferenceController.SR.prefabManager.GetUniqueResource(data.resourceExtractingUID);
        }

        if (data.oilWellExtractingUID != "-1")
        {
            // Looks up the saved building module and takes its oilWellModule, matching how
            // OnConnectionCompleteMale stores the link.
            oilWellSnappedOnto = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.oilWellExtractingUID).oilWellModule;
        }
    }

    #endregion
}
