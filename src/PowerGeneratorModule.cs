/*
 * Runs one power-generating building. Each frame, Update sets the generator Active or Inactive
 * from the building's toggle, its functional flag and, for fuel-burning generators, a burn timer
 * that ConsumedFuel refills from the global stockpile. Setting GeneratorState adds the generator
 * to, or removes it from, the power manager's active combustion or renewable list.
 * CalculatePowerOutputFromScore turns a score into whole power units in 20% steps of the upgraded
 * and researched maximum. A coroutine started in Start matches the audio and turbine animation to
 * the state once a second. The save, load and mod methods copy this state to and from plain
 * structs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MyNamespaceForHighDemandRefrences;
using maxstAR;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using Debug = UnityEngine.Debug;

/// <summary>
/// Plugs into the building system through ISaveable, IModdable and IBuildingFunctions. Most of its
/// lifecycle hooks are empty.
/// </summary>
[Serializable]
public class PowerGeneratorModule : MonoBehaviour, ISaveable, IModdable, IBuildingFunctions
{
    //----------------- Variables -----------------//

    #region Moddable Functions

    [System.Serializable]
    public struct ModdableValues
    {
        /// <summary>
        /// Base maximum output before upgrade and research multipliers. SyncModdableValues writes
        /// it into the raw maxPowerOutput field.
        /// </summary>
        public float maxPowerOutput;
        public bool requiresFuel;
        public int amountOfResourceToUse;
        public ResourceType resourceType;
    }

    /// <summary>
    /// Last mod values received or captured. GetModProperties returns this struct as it stands.
    /// </summary>
    [SerializeField] private ModdableValues moddableValues;

    #endregion
    
    public BuildingModule buildingModule;
    [Header("Power Generator: General")]
    public EventHandler<BuildingModule> OnPowerOutputChange;
    private float powerOutput;
    public float PowerOutput
    {
        get { return powerOutput; }
        set
        {
            // The event fires only on a real change, so assigning the same value twice raises
            // nothing.
            if (powerOutput != value)
            {
                powerOutput = value;
                OnPowerOutputChange?.Invoke(this, buildingModule);
            }
        }
    }

    /// <summary>
    /// Unscaled base. Read it through MaxPowerOutput to get the effective value.
    /// </summary>
    [SerializeField] private float maxPowerOutput = 0;
    public float MaxPowerOutput
    {
        get
        {
            // Without a scene controller the raw base is returned, so the value can still be read
            // before the scene references exist.
            if (SceneReferenceController.SR != null)
            {
                // Multiplies base × the building type's upgrade multiplier × the research
                // multiplier. For example, 100 × 1.5 × 1.2 gives 180.
                return maxPowerOutput * SceneReferenceController.SR.upgradeController.GetBuildingModuleUpgrade(buildingModule.buildingType).PowerGeneratorUpgrades.maxPowerOutputMult * SceneReferenceController.SR.researchManager.powerMultiplier;
            }

            return maxPowerOutput;
        }
        set
        {
            maxPowerOutput = value;
        }
    }

    /// <summary>
    /// Start seeds this from PowerOutput. It is saved and loaded, but nothing here changes it
    /// afterwards.
    /// </summary>
    public float remainingPowerOutput = 0;
    public float upgradeMultiplier;

    [Header("Power Line Modules")]
    public PowerGridModule connectedGridModule;
    public List<PowerLineModule> powerLineModules;
    
    [Header("Power Generator: Fuel")]
    public bool requiresFuel = false;
    
    /// <summary>
    /// Seconds left on the current batch of fuel. Update counts it down only while the building is
    /// on and fully functional.
    /// </summary>
    public float remainingBurnTimeSeconds;
    public float fuelRequiredPerTick;
    [SerializeField] private float fuelBurnTime;
    public float FuelBurnTime
    {
        get
        {
            // Base burn time scaled by the upgrade fuel usage multiplier. This needs
            // SceneReferenceController.SR to be set.
            return fuelBurnTime * SceneReferenceController.SR.upgradeController.GetBuildingModuleUpgrade(buildingModule.buildingType).PowerGeneratorUpgrades.fuelUsageMult;
        }
    }
    public float fuelConsumptionMultiplier = 1f;
    public int amountOfResourceToUse;
    public ResourceType resourceType;

    /// <summary>
    /// This backing field starts Inactive. LoadData writes it directly and so skips the list
    /// updates that the setter makes.
    /// </summary>
    private BuildingProductionState generatorState = BuildingProductionState.Inactive;

    public BuildingProductionState GeneratorState
    {
        get
        {
            return generatorState;
        }
        set
        {
            // Returning early on an unchanged state keeps the manager lists from getting the same
            // generator added twice.
            if (value == generatorState) return;
            generatorState = value;

            switch (value)
            {
                // Any state other than Active, not only Inactive, takes the generator out of its
                // active list.
                default:

                    if (requiresFuel)
                        SceneReferenceController.SR.powerManager.allActiveCombustionGenerators.Remove(this);
                    else
                        SceneReferenceController.SR.powerManager.allActiveRenewableGenerators.Remove(this);
                    break;

                case BuildingProductionState.Active:

                    // The list is chosen by requiresFuel at the moment of the change. If
                    // requiresFuel changes while the generator is Active, a later removal targets
                    // the other list.
                    if (requiresFuel)
                        SceneReferenceController.SR.powerManager.allActiveCombustionGenerators.Add(this);
                    else
                        SceneReferenceController.SR.powerManager.allActiveRenewableGenerators.Add(this);
                    break;
            }
        }
    }

    [Header("Power Generator: Other")]
    public AudioSource powerGenAudioSource;
    
    public List<GameObject> allPowerlines = new List<GameObject>();
    public List<MeshRenderer> allPowerlinesMeshRenderers = new List<MeshRenderer>();
    
    //----------------- Unity Functions -----------------//
    void Start()
    {
        // Captures PowerOutput once, when the component starts.
        remainingPowerOutput = PowerOutput;
        StartCoroutine(CheckPowerGeneratorProvidingPower());
    }

    public void Update()
    {
        // An inactive building does not count down its burn time, so fuel paid for earlier is kept
        // until it runs again.
        if (!buildingModule.BuildingActivityToggle || !buildingModule.FullyFunctional)
        {
            GeneratorState = BuildingProductionState.Inactive;
            return;
        }

        if (requiresFuel)
        {
            // While burn time remains, the generator runs on the batch it already paid for.
            if (remainingBurnTimeSeconds > 0)
            {
                remainingBurnTimeSeconds -= Time.deltaTime;
                GeneratorState = BuildingProductionState.Active;
            }
            else
            {
                // At zero burn time, one batch is bought. If the purchase succeeds, this frame
                // leaves the state as it was, and the next frame's countdown sets it Active.
                if (!ConsumedFuel())
                {
                    remainingBurnTimeSeconds = 0;
                    GeneratorState = BuildingProductionState.Inactive;
                }
            }
        }
        else
        {
            GeneratorState = BuildingProductionState.Active;
        }
    }

    public bool ConsumedFuel()
    {
        // The cast truncates. With 5 units per batch and a multiplier of 1.5, 7.5 becomes 7. With
        // a multiplier of 0.1, the batch becomes 0, so any positive stockpile refuels for free.
        int resourceToRemove = (int)(amountOfResourceToUse * fuelConsumptionMultiplier);

        // Fails when the stockpile is empty or negative, or holds less than one batch.
        if(SceneReferenceController.SR.resourceController.allResources[(int)resourceType] <= 0
           || SceneReferenceController.SR.resourceController.allResources[(int)resourceType] < resourceToRemove)
            return false;

        // In god mode nothing is taken from the stockpile, but the burn timer is still refilled.
        if (!DeveloperMode.DM.godMode)
        {
            SceneReferenceController.SR.resourceController.AddResourceToGlobalStockPile(-resourceToRemove, (int)resourceType);
        }
        
        // Upgrades apply at purchase time, so a batch burns for the burn time that was in force
        // when it was bought.
        remainingBurnTimeSeconds = FuelBurnTime;

        return true;
    }

    /// <summary>
    /// One cached wait object is reused on every loop, so each pass of the coroutine allocates
    /// nothing.
    /// </summary>
    WaitForSeconds checkProvidingPowerDelay = new WaitForSeconds(1f);
    IEnumerator CheckPowerGeneratorProvidingPower()
    {
        while (true)
        {
            //Controls turbine animation
            if (powerGenAudioSource != null && buildingModule.childBuildingPrefab.animationController != null)
            {
                if (GeneratorState == BuildingProductionState.Active)
                {
                    if (!powerGenAudioSource.isPlaying)
                    {
                        powerGenAudioSource.Play();
                    }

                    // The Inactive branch below stops only the audio. The animation speed is not
                    // set there.
                    buildingModule.childBuildingPrefab.animationController.speed = 5;
                }
                else
                {
                    if (powerGenAudioSource.isPlaying)
                    {
                        powerGenAudioSource.Stop();
                    }
                }
            }

            // Loops for the component's lifetime, once per second, so visual changes can lag the
            // state by up to a second.
            yield return checkProvidingPowerDelay;
        }
    }


    //----------------- Methods -----------------//
    public int CalculatePowerOutputFromScore(float currentScore)
    {
        // Reads the backing field: only Inactive returns 0 here. Any other non-Active state still
        // goes on to the score brackets.
        if (generatorState == BuildingProductionState.Inactive)
            return 0;

        var score = currentScore;
        float capacity;

        // Each bracket is closed at the top. For example, a score of 65 falls in (60, 80] and
        // gives 0.8 × MaxPowerOutput, which is 200 for a maximum of 250. A score of exactly 80
        // also gives 0.8, not the full value.
        if (score > 80 && score <= 100)
        {
            capacity = MaxPowerOutput;
        }
        else if (score > 60 && score <= 80)
        {
            capacity = MaxPowerOutput * 0.8f;
        }
        else if (score > 40 && score <= 60)
        {
            capacity = MaxPowerOutput * 0.6f;
        }
        else if (score > 20 && score <= 40)
        {
            capacity = MaxPowerOutput * 0.4f;
        }
        else if (score > 0 && score <= 20)
        {
            capacity = MaxPowerOutput * 0.2f;
        }
        else
        {
            // A score of zero or below, or above 100, yields no power.
            capacity = 0;
        }

        // Truncates toward zero, so 0.2 × 33 = 6.6 becomes 6.
        return (int)capacity;
    }

    public void AddPowerLineModule(PowerLineModule powerLineModule)
    {
        // Keeps the list free of duplicates when the same power line registers more than once.
        if (powerLineModules.Contains(powerLineModule))
            return;

        powerLineModules.Add(powerLineModule);
    }

    public void RemovePowerLineModule(PowerLineModule powerLineModule)
    {
        if (!powerLineModules.Contains(powerLineModule))
            return;

        powerLineModules.Remove(powerLineModule);
    }

    public void SetFuelConsumptionMultiplier(float value)
    {
        fuelConsumptionMultiplier = value;
    }
    
    #region Saving & Loading
    
    [System.Serializable]
    public struct SavableEntityData
    {
        public float powerOutput;
        public float remainingPowerOutput;
        public List<string> powerLineModulesUIDs;
        
        public bool requiresFuel;
        public float remainingBurnTimeSeconds;
        public float fuelRequiredPerTick;

        public BuildingProductionState generatorState;
    }

    public object SaveData()
    {
        List<string> powerLineModuleUIDs = new();

        // Each power line is stored by its building's unique ID. LoadData resolves these IDs back
        // through the prefab manager.
        for (int i = 0; i < powerLineModules.Count; i++)
        {
            powerLineModuleUIDs.Add(powerLineModules[i].buildingModule.savableEntity.uniqueID);
        }
        
        SavableEntityData data = new SavableEntityData
        {
            generatorState = generatorState,
            powerOutput = PowerOutput,
            remainingPowerOutput = remainingPowerOutput,
            powerLineModulesUIDs = powerLineModuleUIDs,
            
            requiresFuel = requiresFuel,
            remainingBurnTimeSeconds = remainingBurnTimeSeconds,
            fuelRequiredPerTick = fuelRequiredPerTick
        };

        return data;
    }

    public void LoadData(object loadData)
    {
        SavableEntityData data = (SavableEntityData)loadData;

        // Goes through the property, so OnPowerOutputChange fires if the loaded value differs from
        // the current one.
        PowerOutput = data.powerOutput;
        remainingPowerOutput = data.remainingPowerOutput;
        
        // Appends to the existing list without a duplicate check, so this expects an empty list
        // before loading.
        for (int i = 0; i < data.powerLineModulesUIDs.Count; i++)
        {
            powerLineModules.Add(SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.powerLineModulesUIDs[i]).powerLineModule);
        }

        requiresFuel = data.requiresFuel;
        remainingBurnTimeSeconds = data.remainingBurnTimeSeconds;
        fuelRequiredPerTick = data.fuelRequiredPerTick;

        // Assigned to the field so that the setter's list handling is skipped. The Active case is
        // handled by hand just below.
        generatorState = data.generatorState;
        
        // Loading is what registers this generator in the manager's list of all generators.
        SceneReferenceController.SR.powerManager.allPowerGenerators.Add(this);
        
        if (generatorState == BuildingProductionState.Active)
        {
            if(requiresFuel)
                SceneReferenceController.SR.powerManager.allActiveCombustionGenerators.Add(this);
            else
                SceneReferenceController.SR.powerManager.allActiveRenewableGenerators.Add(this);
        }
        
    }
    
    #endregion
    
    
    #region Power Line Highlighting
    
    public void ToggleAllConnectedPowerLines()
    {
        // Each power line also recolours the lines linked to it, so one call lights up everything
        // reachable from this generator.
        for (int i = 0; i < powerLineModules.Count; i++)
        {
            powerLineModules[i].HighlightPowerlines();
        }
    }

    #endregion

    #region Moddable Functions
    
    public object GetModProperties()
    {
        return moddableValues;
    }

    public void SyncModdableValues(object values)
    {
        ModdableValues _values = (ModdableValues)values;

        moddableValues = _values;

        // The setter replaces only the base. The getter still applies the current upgrade and
        // research multipliers on top of it.
        MaxPowerOutput = _values.maxPowerOutput;
        requiresFuel = _values.requiresFuel;
        amountOfResourceToUse = _values.amountOfResourceToUse;
        resourceType = _values.resourceType;
    }

    public void SetModdableValuesVariable()
    {
        // Reads the raw field, so the stored base excludes the multipliers that the getter applies.
        moddableValues.maxPowerOutput = maxPowerOutput;
        moddableValues.requiresFuel = requiresFuel;
        moddableValues.amountOfResourceToUse = amountOfResourceToUse;
        moddableValues.resourceType = resourceType;
    }
    
    #endregion

    #region Building Functions
    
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
        // A snapped habitat is handed to the building manager once construction finishes.
        if (buildingModule.snappedHabitat)
        {
            SceneReferenceController.SR.buildingManager.RemoveDepletedHabitatFromStabiliser(buildingModule.snappedHabitat);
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
        if (buildingModule.snappedHabitat != null)
        {
            // Frees the habitat for another building. If this generator was finished, it also
            // stops the habitat from producing samples.
            buildingModule.snappedHabitat.hasSnappedBuilding = false;

            if (buildingModule.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
                buildingModule.snappedHabitat.cannotProduceSamples = true;
        }
    }
    
    public void OnConnectionCompleteMale(BuildingModule buildingModule)
    {
        
        
    }

    public void OnConnectionCompleteFemale(BuildingModule buildingModule)
    {
        
    }
    
    public ValidityResponse OnValidityCheck()
    {
        // Placement is never refused for this building, and the message is empty.
        return new ValidityResponse(true, "");
    }
    
    #endregion
}
