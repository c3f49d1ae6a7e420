/*
 * Computes a research building's daily science output and keeps its attached research modules in
 * snap points. CalculateMaxSciencePerDay builds a daily ceiling from the base rate, the
 * multipliers and the flat attachment bonus. CalculateScienceGenerationFromScore then scales that
 * ceiling by the building's efficiency band and stores the rounded result through
 * CurrentScienceOutput, whose setter raises OnRDOutputChange. The recalculation runs on each
 * efficiency-score change once construction completes, after attachments connect, and on every
 * read of CurrentScienceOutput. Attachments fill snap points in order, so the two snap lists share
 * indices.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ResearchModule : MonoBehaviour, ISaveable, IBuildingFunctions
{
    #region VARIABLES

    /// <summary>
    /// Daily ceiling before the efficiency band is applied. CalculateMaxSciencePerDay rewrites it
    /// and sets it to 0 while the building is not fully functional. It is the only value saved and
    /// restored.
    /// </summary>
    [HideInInspector] public float maxSciencePerDay = 1;
    [Header("Basic Variables")]
    [SerializeField] private float baseSciencePerDay;
    /// <summary>
    /// Last rounded output, compared in the setter so that an unchanged value raises no event.
    /// </summary>
    private int currentScienceOutput;

    [Header("Research Snap Points")]
    public List<GameObject> researchModuleSnapGameObjects = new List<GameObject>();
    /// <summary>
    /// Attachments in the order they connected; entry i sits at researchModuleSnapGameObjects[i].
    /// </summary>
    public List<ResearchAttachmentModule> researchModuleSnapBuildingModules = new List<ResearchAttachmentModule>();

    [Header("External Attachment Modules")]
    public float baseResearchMultiplier;
    /// <summary>
    /// Added after the multipliers, so it is not scaled by them, though the efficiency band scales
    /// it afterwards.
    /// </summary>
    public float attachmentFlatRate;
    public float moduleMultiplier;
        
    //List of Accessible Biomes (From Sonar Core Module)
    public List<BiomeTypes> listOfAccessibleBiomes;

    //References
    public BuildingModule buildingModule; 

    public float BaseSciencePerDay
    {
        get => baseSciencePerDay;
    }

    public int CurrentScienceOutput
    {
        get
        {
            // Reading the property recomputes first, so a read can itself raise OnRDOutputChange
            // through the setter.
            CalculateScienceGenerationFromScore(this, null);

            return currentScienceOutput;
            
        }

        set
        {
            if (value == currentScienceOutput) return;

            currentScienceOutput = value;

            OnRDOutputChange?.Invoke(this, buildingModule);
        }
    }

    public event EventHandler<BuildingModule> OnRDOutputChange;

    #endregion



    #region STATS CALCULATIONS

    public void CalculateScienceGenerationFromScore(object sender, EventArgs args)
    {
        //Triggering Attachment Module Calculation from Research Module Calculation
        CalculateMaxSciencePerDay();

        // Example: a ceiling of 17 at efficiency 65 gives 17 * 0.8 = 13.6, rounded to 14.
        // Mathf.Round picks the even neighbour for an exact .5, so 12.5 becomes 12.
        float maxScience = Mathf.Round(this.maxSciencePerDay * BuildingScoreMultiplier());

        CurrentScienceOutput = (int)maxScience;
    }

    /// <summary>
    /// Maps efficiency to a multiplier in 20-point bands: 80 to 100 gives 1, 60 up to 80 gives 0.8,
    /// and so on down to 0.2 for scores above 0 and below 20. A score of 0 or less, or above 100,
    /// falls through to 0.
    /// </summary>
    public float BuildingScoreMultiplier()
    {
        float buildingEfficiency = buildingModule.buildingEfficiencyScore;

        if (buildingEfficiency >= 80 && buildingEfficiency <= 100)
        {
            return 1f;
        }
        else if (buildingEfficiency >= 60 && buildingEfficiency < 80)
        {
            return 0.8f;
        }
        else if (buildingEfficiency >= 40 && buildingEfficiency < 60)
        {
            return 0.6f;
        }
        else if (buildingEfficiency >= 20 && buildingEfficiency < 40)
        {
            return 0.4f;
        }
        else if (buildingEfficiency > 0 && buildingEfficiency < 20)
        {
            return 0.2f;
        }
        else
        {
            return 0f;
        }
    }

    public void CalculateMaxSciencePerDay()
    {
        // A building that is not fully functional produces nothing, and the multipliers are
        // skipped.
        if (buildingModule.FullyFunctional == false)
        {
            maxSciencePerDay = 0;
            return;
        }

        //Applies the Module Multiplier, if it is at least 1

        float modMultiplier1 = 1;

        // A moduleMultiplier below 1 is ignored, so it can only raise output.
        if (moduleMultiplier >= 1f)
        {
            modMultiplier1 = moduleMultiplier;
        }

        //Calculates Total Mult from Base Mult * Module Mult, if total multiplier is zero or less, the multiplier defaults to 1, else total multiplier will yield the result
        float totalMultiplier = 1f;

        // Example: base 10, baseResearchMultiplier 1.5, moduleMultiplier 0.5 (ignored, so 1) and a
        // flat rate of 2 give 10 * 1.5 + 2 = 17. With baseResearchMultiplier 0 the total falls
        // back to 1 and the result is 12.
        if (baseResearchMultiplier * modMultiplier1 <= 0)
        {
            totalMultiplier = 1f;
        }
        else
        {
            totalMultiplier = baseResearchMultiplier * modMultiplier1;
        }

        //Calculates Final Output Equation 
        maxSciencePerDay = baseSciencePerDay * totalMultiplier + attachmentFlatRate;
        // The upgrade controller's return value replaces the result, so any adjustment made there
        // is the last step before the efficiency band.
        maxSciencePerDay = SceneReferenceController.SR.upgradeController.CheckUpgradeUnlockedAndApply(maxSciencePerDay, 042);
    }

    #endregion



    #region ATTACHMENTS

    /// <summary>
    /// Snaps the new attachment to the snap point whose index matches its list position. The list
    /// must hold fewer attachments than there are snap points, or the index runs past the end of
    /// researchModuleSnapGameObjects.
    /// </summary>
    public void AddResearchModule(ResearchAttachmentModule attachment)
    {
        researchModuleSnapBuildingModules.Add(attachment);

        var transform1 = attachment.transform;
        transform1.position =
            researchModuleSnapGameObjects[researchModuleSnapBuildingModules.Count - 1].transform.position;
    }

    #endregion



    #region INTERFACE IMPLEMENTATION

    public void OnConnectionCompleteMale(BuildingModule buildingModule) { }

    public void OnConnectionCompleteFemale(BuildingModule connectingBuildingModule)
    {
        // Every ResearchAttachmentModule on the connecting building takes the next free snap
        // point, and output is recomputed once afterwards.
        ResearchAttachmentModule[] baseBuildingModules = connectingBuildingModule.GetComponents<ResearchAttachmentModule>();

        for (int i = 0; i < baseBuildingModules.Length; i++)
        {
            AddResearchModule(baseBuildingModules[i]);
        }

        CalculateScienceGenerationFromScore(this, null);
    }

    public int GetNextSlotIndex()
    {
        return researchModuleSnapBuildingModules.Count;
    }

    public int GetNumberOfRemainingSlots()
    {
        return researchModuleSnapGameObjects.Count - researchModuleSnapBuildingModules.Count;
    }

    public bool IsModulePlacementValid(AttachmentBase attachmentBase)
    {
        SceneReferenceController sceneRef = SceneReferenceController.SR;
        BiomeController biomeController = sceneRef.biomeController;

        // The biome is looked up from this research building's position, not the attachment's
        // position.
        Biome detectedBiome = biomeController.generatedBiomes[biomeController.GetNearestBiomeIndex(transform.position)];

        if (!attachmentBase.applicableBiomeTypes.Contains(detectedBiome.biomeType))
        {
            return false;
        }

        // Placement also fails once every snap point is taken.
        if (researchModuleSnapBuildingModules.Count >= researchModuleSnapGameObjects.Count)
        {
            return false;
        }

        return true;
    }

    public void OnPrePlacement() { }

    public void OnCancelPrePlacement() { }

    public void OnPlacementComplete() { }

    public void OnConstructionComplete()
    {
        // From here on, each efficiency-score change recomputes output; OnDestroyBuilding removes
        // this handler.
        buildingModule.OnBuildingEfficiencyScoreChange += CalculateScienceGenerationFromScore;

        SceneReferenceController.SR.techTreeController.CalculateResearchDataEarnedPerDay();
    }

    public void OnFunctional()
    {
        // Sets the "On" animator flag on each attachment child prefab that has an animation
        // controller; OnNonFunctional clears it the same way.
        for (int i = 0; i < researchModuleSnapBuildingModules.Count; i++)
        {
            if (researchModuleSnapBuildingModules[i].attachmentBuildingModule.childBuildingPrefab != null)
            {
                if (researchModuleSnapBuildingModules[i].attachmentBuildingModule.childBuildingPrefab.animationController != null)
                {
                    researchModuleSnapBuildingModules[i].attachmentBuildingModule.childBuildingPrefab.animationController.SetBoolParam("On", true);
                }
            }
        }
    }

    public void OnSelect()
    {

    }

    public void OnDeselect()
    {

    }

    public void OnDestroyBuilding()
    {
        //Destroy Attachment Modules
        for (int i = 0; i < researchModuleSnapBuildingModules.Count; i++)
        {
            // Attachment buildings are destroyed together with the research building.
            SceneReferenceController.SR.buildingManager.DestroyBuilding(researchModuleSnapBuildingModules[i].attachmentBuildingModule);
        }

        //Update Tech Tree Controller
        SceneReferenceController.SR.techTreeController.CalculateResearchDataEarnedPerDay();

        //Update Action Events
        CalculateMaxSciencePerDay();

        // The handler is removed after the final recalculation, so later efficiency changes no
        // longer reach this component.
        buildingModule.OnBuildingEfficiencyScoreChange -= CalculateScienceGenerationFromScore;
    }

    public void OnNonFunctional()
    {
        for (int i = 0; i < researchModuleSnapBuildingModules.Count; i++)
        {
            if (researchModuleSnapBuildingModules[i].attachmentBuildingModule.childBuildingPrefab != null)
            {
                if (researchModuleSnapBuildingModules[i].attachmentBuildingModule.childBuildingPrefab.animationController != null)
                {
                    researchModuleSnapBuildingModules[i].attachmentBuildingModule.childBuildingPrefab.animationController.SetBoolParam("On", false);
                }
            }
        }
    }

    public ValidityResponse OnValidityCheck()
    {
        return new ValidityResponse(true, "");
    }

    #endregion



    #region SAVE/LOAD DATA
    /// <summary>
    /// Restores only the daily ceiling, leaving CurrentScienceOutput to be recomputed on the next
    /// read or event. It also registers the building in the tech tree controller's research list.
    /// </summary>
    public void LoadData(object loadData)
    {
        SavableEntityData data = (SavableEntityData)loadData;

        maxSciencePerDay = data.maxScienceProductionPerDay;

        //Add To Tech Tree Manager
        SceneReferenceController.SR.techTreeController.allResearchAndDevelopmentBuildingModules.Add(buildingModule);
    }

    public object SaveData()
    {
        var data = new SavableEntityData
        {
            maxScienceProductionPerDay = maxSciencePerDay
        };

        return data;
    }

    [Serializable]
    public struct SavableEntityData
    {
        public float maxScienceProductionPerDay;
    }
    #endregion
}
