/*
 * Central store for upgrade values that unlock effect assets write and other systems read.
 * Building multipliers live in allModuleUpgrades, one entry per building type, looked up through
 * GetBuildingModuleUpgrade. Cloning, slot, lifespan and UV values are kept in plain fields.
 * Separate methods push upgrades onto buildings already placed, and CheckUpgradeUnlockedAndApply
 * adjusts a value passed in when the tech tree reports the upgrade unlocked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UpgradeController : MonoBehaviour, ISaveable, IInitialise
{
    public List<TechTreeItem> allUpgradeScriptableObjects;

    public TechTreeController techTreeController;

    public PowerManager powerManager;

    public CloningManager cloningManager;

    public SonarTowerManager sonarTowerManager;

    /// <summary>
    /// Extra cloning slot count, which CloningSlotUpgrade replaces outright.
    /// </summary>
    public int additionalSlotUpgrade;

    public bool isUVModeUnlocked;

    /// <summary>
    /// Indexed by the integer value of CrewSpecialistType, so its length must exceed every
    /// specialist value that is written.
    /// </summary>
    public float[] cloningMutationUpgrades;

    /// <summary>
    /// Follows the same indexing rule as cloningMutationUpgrades and is written by
    /// SpecialistPotencyUpgrade.
    /// </summary>
    public float[] cloningPotencyUpgrades;
    public void Initialise(bool isLoaded)
    {
    }

    [Serializable]
    public class ModuleUpgrades
    {
        public BuildingTypesEnum BuildingTypesEnum;
        public BuildingModuleUpgrades BuildingModuleUpgrades;
        public PowerGeneratorUpgrades PowerGeneratorUpgrades;
        public OxygenGeneratorUpgrades oxygenGeneratorUpgrades;
        public ResourceProductionUpgrades resourceProductionUpgrades;
    }

    [Serializable]
    public class BuildingModuleUpgrades
    {
        /// <summary>
        /// Multipliers start at 1 here and in the next two classes.
        /// </summary>
        public float powerRequiredMult = 1;
        public float oxygenMult = 1;
    }
    [Serializable]
    public class PowerGeneratorUpgrades
    {
        public float maxPowerOutputMult = 1;
        public float fuelUsageMult = 1;
    }
    [Serializable]
    public class OxygenGeneratorUpgrades
    {
        public float oxygenOutputMult = 1;
    }

    [Serializable]
    public class ResourceProductionUpgrades
    {
        public float resourceProductionOutputMult = 1;
        /// <summary>
        /// Starts at 2, unlike the other multipliers.
        /// </summary>
        public float resourceDepletedProductionMult = 2;
    }

    /// <summary>
    /// CloningLifespanUpgrade replaces this outright, and FasterCloningUpgrade replaces
    /// cloningSpeedMultiplier.
    /// </summary>
    public float maxLifeSpanIncreaseUpgrade = 1;
    public float cloningSpeedMultiplier = 1;

    public Dictionary<BuildingTypesEnum, BuildingModuleUpgrades> buildingModuleUpgrades = new Dictionary<BuildingTypesEnum, BuildingModuleUpgrades>();
    public Dictionary<BuildingTypesEnum, BuildingModuleUpgrades> powerGeneratorUpgrades = new Dictionary<BuildingTypesEnum, BuildingModuleUpgrades>();

    public List<ModuleUpgrades> allModuleUpgrades = new List<ModuleUpgrades>();

    [ContextMenu("Reset Module Upgrades")]
    public void ResetModuleUpgrades()
    {
        // Discards all stored multipliers and builds one fresh entry per enum name, casting the
        // loop index to the enum. For example, with five names it creates entries for values 0 to
        // 4.
        allModuleUpgrades.Clear();
        for (int i = 0; i < Enum.GetNames(typeof(BuildingTypesEnum)).Length; i++)
        {
            ModuleUpgrades newUpgrade = new ModuleUpgrades();
            newUpgrade.BuildingTypesEnum = (BuildingTypesEnum)i;
            allModuleUpgrades.Add(newUpgrade);
        }
    }

    public void ExampleUpgrade()
    {
        GetBuildingModuleUpgrade(BuildingTypesEnum.SteamGenerator).PowerGeneratorUpgrades.maxPowerOutputMult = 2;
    }

    public ModuleUpgrades GetBuildingModuleUpgrade(BuildingTypesEnum buildingTypesEnum)
    {
        // Linear search that returns the first entry for the type. If there is none, it logs an
        // error and returns null.
        ModuleUpgrades returnItem = allModuleUpgrades.FirstOrDefault(x => x.BuildingTypesEnum == buildingTypesEnum);
        if (returnItem == null)
        {
            Debug.LogError("Could not access Module Upgrade for " + buildingTypesEnum);
        }
        return returnItem;
    }

    public void SetAllCurrentPlacedBuildingUpgrades(BuildingTypesEnum buildingType, float multiplier, int ID)
    {
        // Multiplies the live values of placed buildings of that type in place, so repeated calls
        // compound. For example, a MaxPowerOutput of 50 with multiplier 1.5 becomes 75, then
        // 112.5. Types not handled below are ignored.
        List<BuildingModule> filteredBuildingModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == buildingType).ToList();

        if (buildingType == BuildingTypesEnum.SteamGenerator)
        {
            for (int i = 0; i < filteredBuildingModules.Count; i++)
            {
                filteredBuildingModules[i].powerGeneratorModule.MaxPowerOutput *= multiplier;
            }
        }
        else if (buildingType == BuildingTypesEnum.OxygenGenerator)
        {
            for (int i = 0; i < filteredBuildingModules.Count; i++)
            {
                filteredBuildingModules[i].oxygenGeneratorModule.MaxOxygenOutput *= multiplier;
            }
        }
        else if (buildingType == BuildingTypesEnum.BasicResearchLab)
        {
            for (int i = 0; i < filteredBuildingModules.Count; i++)
            {
                filteredBuildingModules[i].researchModule.maxSciencePerDay *= multiplier;
            }
        }
        else if (buildingType == BuildingTypesEnum.SonarTower)
        {
            for (int i = 0; i < filteredBuildingModules.Count; i++)
            {
                // multiplier is not used for sonar towers. ID 36 or 37 calls
                // UpgradeSonarTowers(100, 1) once per placed tower, and other IDs do nothing.
                if (ID == 36)
                {
                    sonarTowerManager.UpgradeSonarTowers(100, 1);
                }
                else if (ID == 37)
                {
                    sonarTowerManager.UpgradeSonarTowers(100, 1);
                }
            }
        }
    }

    public void SetAllPlacedProductionBuildingUpgrades(BuildingTypesEnum buildingType, float multiplier)
    {
        List<BuildingModule> filteredBuildingModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == buildingType).ToList();

        // Only alloy furnaces change. The multiplier is truncated to an int and subtracted from
        // inputCost, so a cost of 5 with 1.9 becomes 4, and each call subtracts again.
        if (buildingType == BuildingTypesEnum.AlloyFurnace)
        {
            for (int i = 0; i < filteredBuildingModules.Count; i++)
            {
                filteredBuildingModules[i].productionModule.inputCost -= (int)multiplier;
            }
        }
    }

    public void SetAllPlacedCloningLabUpgrades(int ID, float multiplier)
    {
        List<BuildingModule> filteredBuildingModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == BuildingTypesEnum.CloningLab).ToList();
        // ID must match an Upgrade item in allTechTreeItems. With no match, upgradeItem is null
        // and reading itemID throws.
        TechTreeUpgradeItem upgradeItem = (TechTreeUpgradeItem)techTreeController.allTechTreeItems.FirstOrDefault(x => x.techTreeItemType == TechTreeItemType.Upgrade && x.itemID == ID);


        // The genome cost and the instability multiplier are global, so they are set once; the
        // vats are added once per lab.
        if (upgradeItem.itemID == 40)
        {
            // Compounds on each call: a cost of 100 with multiplier 0.8 becomes 80, then 64.
            cloningManager.removeGenomeCost *= multiplier;
        }
        else if (upgradeItem.itemID == 43 || upgradeItem.itemID == 44)
        {
            cloningManager.geneticInstabilityMultiplier = multiplier;
        }
        for (int i = 0; i < filteredBuildingModules.Count; i++)
        {
            if (upgradeItem.itemID == 39)
            {
                // The vat count uses the item's own upgradeMultiplier truncated to an int, not the
                // multiplier argument. For example, 2.0 adds two vats per placed lab.
                filteredBuildingModules[i].cloningLabModule.numOfCloningVats += (int)upgradeItem.upgradeMultiplier;
            }
        }
    }

    /// <summary>
    /// Returns value unchanged when the upgrade is locked or its category is neither Capacity nor
    /// Percentage.
    /// </summary>
    public float CheckUpgradeUnlockedAndApply(float value, int ID)
    {
        if (techTreeController.isUpgradeUnlocked(ID))
        {
            // The multiplier comes from the tech tree controller, not from the item's
            // upgradeMultiplier. The item is read only for its category and target building.
            float multiplier = techTreeController.GetUpgradeMultiplier(ID);
            TechTreeUpgradeItem upgradeItem = (TechTreeUpgradeItem)techTreeController.allTechTreeItems.FirstOrDefault(x => x.techTreeItemType == TechTreeItemType.Upgrade && x.itemID == ID);
            // Example with value 10 and multiplier 2.7: Capacity gives 12, the alloy furnace gives
            // 8 and Percentage gives 27.
            if (upgradeItem.techTreeUpgradeCategory == TechTreeUpgradeCategory.Capacity)
            {
                if (upgradeItem.buildingToUpgrade == BuildingTypesEnum.AlloyFurnace)
                {
                    value -= (int)multiplier;
                    return value;
                }

                value += (int)multiplier;
                return value;
            }

            if (upgradeItem.techTreeUpgradeCategory == TechTreeUpgradeCategory.Percentage)
            {
                value *= multiplier;
                return value;
            }

        }
        return value;

    }

    public object SaveData()
    {
        // The struct refers to the same list and arrays as the controller, not copies of them.
        SavableEntityData saveData = new SavableEntityData();
        saveData.additionalSlotUpgrade = additionalSlotUpgrade;
        saveData.maxLifespanMultiplierUpgrade = maxLifeSpanIncreaseUpgrade;
        saveData.moduleUpgrades = allModuleUpgrades;
        saveData._isUVModeUnlocked = isUVModeUnlocked;
        saveData.cloningMutationUpgrades = cloningMutationUpgrades;
        saveData.cloningPotencyUpgrades = cloningPotencyUpgrades;
        return saveData;
    }

    public void LoadData(object loadData)
    {
        // If loadData is not this struct, the cast throws. The saved list and arrays replace the
        // current ones, so their sizes come from the saved data.
        SavableEntityData saveData = (SavableEntityData)loadData;
        additionalSlotUpgrade = saveData.additionalSlotUpgrade;
        maxLifeSpanIncreaseUpgrade = saveData.maxLifespanMultiplierUpgrade;
        cloningMutationUpgrades = saveData.cloningMutationUpgrades;
        cloningPotencyUpgrades = saveData.cloningPotencyUpgrades;
        allModuleUpgrades.Clear();
        allModuleUpgrades = saveData.moduleUpgrades;
        isUVModeUnlocked = saveData._isUVModeUnlocked;
    }

    [System.Serializable]
    public struct SavableEntityData
    {
        public int additionalSlotUpgrade;
        public float maxLifespanMultiplierUpgrade;
        public List<ModuleUpgrades> moduleUpgrades;
        public bool _isUVModeUnlocked;
        public float[] cloningMutationUpgrades;
        public float[] cloningPotencyUpgrades;
    }
}
