/*
 * Holds the tech tree's runtime state: item copies built from the templates in techTreeSCManager,
 * the science point balance and which tiers are unlocked. On a new game, Initialise sets the
 * starting balance and runs TechTreeSetup, which builds the items, groups them by tier and
 * category, links unlock items to building selection buttons and refreshes the UI. On a load,
 * LoadData rebuilds the same items with their saved states instead. Daily science is summed from
 * the research modules on placed buildings and added to the balance. Researching an item or paying
 * for a tier changes state and then calls UpdateTechTree, which promotes eligible Unavailable
 * items and pushes every state to the tech tree and building selection UI. Other systems query
 * unlock status and upgrade multipliers through the lookup methods, and can subscribe to the tier,
 * item and science-per-day events.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;


/// <summary>
/// Implements ISaveable through SaveData and LoadData, and IInitialise through Initialise. Nearly
/// all UI access goes through the SceneReferenceController.SR singleton, so the scene's menu
/// controllers must exist before any setup or refresh method runs.
/// </summary>
public class TechTreeController : MonoBehaviour, ISaveable, IInitialise
{
    #region General References
    [Header("General References")]
    public ResourceManager resourceManager;
    public CrewManager crewManager;
    public PrefabManager prefabManager;
    public UpgradeController upgradeController;
    public SubmarineUpgradeController submarineUpgradeManager;
    #endregion

    #region Tech Tree Values
    /// <summary>
    /// Raised with the daily rate truncated to int. It fires when ResearchDataEarnedPerDay is set
    /// and again inside UpdateResearchDataUI, so one setter call raises it twice.
    /// </summary>
    public System.EventHandler<int> CalculateSciencePerDay;

    [Header("Science Points")]
    [SerializeField] float startingSciencePoints = 30;
    /// <summary>
    /// Backing field for TotalResearchData. Writing it directly skips the clamp and the UI refresh;
    /// SaveData reads this field.
    /// </summary>
    public float totalSciencePoints = 0f;
    float researchDataEarnedPerDay = 0f;

    /// <summary>
    /// Clamps the balance at zero. For example, with 10 points, subtracting a tier cost of 25
    /// leaves 0, not -15.
    /// </summary>
    public float TotalResearchData
    {
        get
        {
            return totalSciencePoints;
        }
        set
        {
            if (value <= 0)
            {
                totalSciencePoints = 0;

            }
            else
            {
                totalSciencePoints = value;
            }
            // Because every assignment refreshes here, every spend, gain or load immediately
            // updates the counter and the tier checks.
            UpdateResearchDataUI();
        }
    }
    // How much science is generated per day
    public float ResearchDataEarnedPerDay
    {
        get
        {
            return researchDataEarnedPerDay;
        }
        set
        {
            // A total of zero or below is stored as 0. For example, a sum of -3 becomes 0 before
            // the event is raised.
            if (value <= 0)
            {
                researchDataEarnedPerDay = 0;
            }
            else
            {
                researchDataEarnedPerDay = value;
            }
            // Call the event
            CalculateSciencePerDay?.Invoke(this, (int)ResearchDataEarnedPerDay);
            UpdateResearchDataUI();
        }
    }

    #endregion

    #region Tech Tree Items
    [Header("Items")]
    public TechTreeSCManager techTreeSCManager;
    List<TechTreeItem> allLuaTechTreeItems = new List<TechTreeItem>();

    [SerializeField]
    public List<TechTreeItem> allTechTreeItems;
    [SerializeField]
    public List<TechTreeUnlockItem> allTechTreeUnlockItems;


    #region Tiers

    [Header("Tiers")]

    public List<List<TechTreeItem>> allTiers = new List<List<TechTreeItem>>();
    public List<TechTreeItem> tier1Items = new List<TechTreeItem>();
    public List<TechTreeItem> tier2Items = new List<TechTreeItem>();
    public List<TechTreeItem> tier3Items = new List<TechTreeItem>();
    #endregion

    #region Categories

    #region Categories


    [Header("Categories")]

    public List<List<TechTreeItem>> allCategories = new List<List<TechTreeItem>>();
    List<TechTreeItem> category1Items = new List<TechTreeItem>();
    List<TechTreeItem> category2Items = new List<TechTreeItem>();
    List<TechTreeItem> category3Items = new List<TechTreeItem>();
    List<TechTreeItem> category4Items = new List<TechTreeItem>();
    List<TechTreeItem> category5Items = new List<TechTreeItem>();
    List<TechTreeItem> category6Items = new List<TechTreeItem>();
    #endregion

    #endregion
    #endregion

    #region Unlocks
    [Header("Research Buildings")]
    public List<BuildingModule> allResearchAndDevelopmentBuildingModules = new List<BuildingModule>();
    public List<Crew> researcherCrew = new List<Crew>();
    /// <summary>
    /// Raised by UnlockTechTreeTier with the zero-based index of the tier that was just unlocked.
    /// </summary>
    public System.EventHandler<int> unlockedNewTier;
    /// <summary>
    /// Raised by ResearchTechnology with the item ID, after the item's effects have run and before
    /// the final tree refresh.
    /// </summary>
    public System.EventHandler<int> unlockedNewItem;
    #endregion

    #region Tech Tree Settings
    [Header("Tech Tree Settings")]
    public bool isTechTreeAvailable = false;
    public int currentItemInResearchProgressID;
    [Header("Tech Tree Settings")]
    public List<ItemState> allTechTreeItemStates = new List<ItemState>();
    /// <summary>
    /// Zero-based index of the last tier unlocked. CheckTiersUnlocked treats every tier from 0 up
    /// to this value as unlocked, so a value of 2 unlocks indices 0, 1 and 2.
    /// </summary>
    public int currentUnlockedTier = 0;

    /// <summary>
    /// PopulateTechTreeLists copies these six values into tierRequiredResearchList in tier order.
    /// Range only limits the Inspector slider.
    /// </summary>
    [Range(0, 5)]
    public int tier1RequiredResearch;
    [Range(0, 5)]
    public int tier2RequiredResearch;
    [Range(0, 5)]
    public int tier3RequiredResearch;
    [Range(0, 5)]
    public int tier4RequiredResearch;
    [Range(0, 5)]
    public int tier5RequiredResearch;
    [Range(0, 5)]
    public int tier6RequiredResearch;

    [Header("Tech Tree Tier Unlock requirements")]
    public List<int> tierRequiredResearchList = new List<int>();

    #endregion

    #region Dev Settings

    [Header("Dev Settings")]
    public bool unlockAllBuildings = false;
    #endregion

    #region Messages
    [Header("Messages")]
    [SerializeField] MessageObject researchBreakthrough;
    [SerializeField] MessageObject researchCompleteMessage;
    #endregion

    #region Setup

    /// <summary>
    /// The order matters. Items must exist before PopulateTechTreeLists can group them from
    /// allTechTreeItems, and CreateTechTree then links and refreshes those same items.
    /// </summary>
    public void TechTreeSetup()
    {
        CreateTechTreeItems();

        PopulateTechTreeLists();

        CreateTechTree();
    }

    /// <summary>
    /// Both lists are replaced with new ones, so items from an earlier setup are dropped, but
    /// allTechTreeItemStates is not reset here. A null template entry is logged with its index and
    /// skipped.
    /// </summary>
    public void CreateTechTreeItems()
    {
        allTechTreeItems = new List<TechTreeItem>();
        allTechTreeUnlockItems = new List<TechTreeUnlockItem>();

        for (int i = 0; i < techTreeSCManager.techTreeItems.Count; i++)
        {
            if (techTreeSCManager.techTreeItems[i] == null)
            {
                Debug.LogError("Element: " + i + " is Null.");
                continue;
            }
            CreateTechTreeItem(techTreeSCManager.techTreeItems[i]);
        }
    }

    /// <summary>
    /// At most one branch runs, chosen by the item's type; a type other than Unlock, Upgrade or
    /// Default adds nothing. Casting the copy to its subtype keeps the subtype's fields reachable
    /// through the lists.
    /// </summary>
    private void CreateTechTreeItem(TechTreeItem techTreeItem)
    {
        if (techTreeItem.techTreeItemType == TechTreeItemType.Unlock)
        {
            TechTreeUnlockItem copyOfItem = (TechTreeUnlockItem)SYLALIAUtilities.CreateCopyScriptableObject(techTreeItem);

            AddTechTreeItemToLists(copyOfItem);

        }

        if (techTreeItem.techTreeItemType == TechTreeItemType.Upgrade)
        {
            TechTreeUpgradeItem copyOfItem = (TechTreeUpgradeItem)SYLALIAUtilities.CreateCopyScriptableObject(techTreeItem);

            AddTechTreeItemToLists(copyOfItem);
        }

        // Create Standard Tech Item not a unlock item
        if (techTreeItem.techTreeItemType == TechTreeItemType.Default)
        {
            TechTreeItem copyOfItem = (TechTreeItem)SYLALIAUtilities.CreateCopyScriptableObject(techTreeItem);

            AddTechTreeItemToLists(copyOfItem);
        }
    }

    /// <summary>
    /// Each call appends one item and one state, plus an unlock entry for Unlock items. Adding the
    /// same item twice therefore duplicates it in every list.
    /// </summary>
    public void AddTechTreeItemToLists(TechTreeItem item)
    {
        // Add copy to list
        allTechTreeItems.Add(item);

        allTechTreeItemStates.Add(item.itemState);

        // If item is a building unlock make one add it to unlock lists
        if (item.techTreeItemType == TechTreeItemType.Unlock)
        {
            TechTreeUnlockItem unlockItem = (TechTreeUnlockItem)item;

            allTechTreeUnlockItems.Add(unlockItem);
        }
    }
    /// <summary>
    /// isLoaded is not read; the game controller's loadedFromSaveFile flag decides instead. On a
    /// loaded game only the dev unlock can run here, because the items come from LoadData.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        if (!SceneReferenceController.SR.gameController.loadedFromSaveFile)
        {
            // The balance is set before setup, so the setter's UI refresh already shows the
            // starting points.
            TotalResearchData = startingSciencePoints;
            StartNewGame();
        }

        if (unlockAllBuildings)
        {
            UnlockAllTechTreeItems();
        }
    }
    private void StartNewGame()
    {
        TechTreeSetup();
    }

    /// <summary>
    /// Besides updating the counter text, this rechecks the tier UI against the balance. It runs on
    /// every balance change and every rate change.
    /// </summary>
    public void UpdateResearchDataUI()
    {
        CalculateSciencePerDay?.Invoke(this, (int)ResearchDataEarnedPerDay);
        SceneReferenceController.SR.menuController.menuControllerTechTree.currentSciencePointCountText.text = TotalResearchData.ToString();
        SceneReferenceController.SR.menuController.menuControllerTechTree.CheckTechTreeTiers();
    }


    /// <summary>
    /// Sums CurrentScienceOutput over the placed modules that have a research module, then stores
    /// the total through the clamped setter, which raises CalculateSciencePerDay. For example,
    /// outputs of 2.5 and 4 give 6.5, which is raised as 6.
    /// </summary>
    public void CalculateResearchDataEarnedPerDay()
    {
        float calculatedSciencePoints = 0;
        List<BuildingModule> researchModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.researchModule).ToList();

        // Get the base amount from all ResearchModules
        for (int i = 0; i < researchModules.Count; i++)
        {
            calculatedSciencePoints += researchModules[i].researchModule.CurrentScienceOutput;
        }

        ResearchDataEarnedPerDay = calculatedSciencePoints;
    }

    /// <summary>
    /// Produces the same sum as CalculateResearchDataEarnedPerDay but only returns it, with no
    /// state change and no event.
    /// </summary>
    public float CalculateSciencePointsPerDay()
    {
        float calculatedSciencePoints = 0;
        List<BuildingModule> researchModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.researchModule).ToList();

        // Get the base amount from all ResearchModules
        for (int i = 0; i < researchModules.Count; i++)
        {
            calculatedSciencePoints += researchModules[i].researchModule.CurrentScienceOutput;
        }

        return calculatedSciencePoints;
    }

    /// <summary>
    /// Calculates the amount of sicence points that are generated daily.
    /// </summary>
    public void GenerateDailyScience()
    {
        // The sum is truncated before adding, so 6.9 adds 6. A sum below 1 adds nothing, because
        // AddResearchData ignores 0.
        float calculatedsciencePoints = CalculateSciencePointsPerDay();

        AddResearchData((int)calculatedsciencePoints);
    }

    /// <summary>
    /// Zero is ignored, so a day with no output shows no floating number. A negative value is
    /// subtracted, and the setter clamps the result at 0.
    /// </summary>
    public void AddResearchData(int value)
    {
        if (value != 0)
        {
            TotalResearchData += value;

            // The balance setter has already refreshed this text; the HUD floating number is then
            // requested and activated with the same value.
            SceneReferenceController.SR.menuController.menuControllerTechTree.currentSciencePointCountText.text = TotalResearchData.ToString();
            SceneReferenceController.SR.menuController.menuControllerHUD.sciencePointsUIItem.RequestFloatingNumber(value);
            SceneReferenceController.SR.menuController.menuControllerHUD.sciencePointsUIItem.ActivateFloatingNumber(value);
        }
    }

    /// <summary>
    /// Tier lists cover tiers 1 to 3 only, so items with any other tier number land in no tier
    /// list. allTiers, tierRequiredResearchList and allCategories are appended to, not replaced, so
    /// every call adds another full set of entries.
    /// </summary>
    public void PopulateTechTreeLists()
    {
        // Tier Lists
        tier1Items = allTechTreeItems.Where(x => x.techTreeTierNum == 1).ToList();
        tier2Items = allTechTreeItems.Where(x => x.techTreeTierNum == 2).ToList();
        tier3Items = allTechTreeItems.Where(x => x.techTreeTierNum == 3).ToList();

        allTiers.Add(tier1Items);
        allTiers.Add(tier2Items);
        allTiers.Add(tier3Items);

        tierRequiredResearchList.Add(tier1RequiredResearch);
        tierRequiredResearchList.Add(tier2RequiredResearch);
        tierRequiredResearchList.Add(tier3RequiredResearch);
        tierRequiredResearchList.Add(tier4RequiredResearch);
        tierRequiredResearchList.Add(tier5RequiredResearch);
        tierRequiredResearchList.Add(tier6RequiredResearch);

        // Category Lists
        category1Items = allTechTreeItems.Where(x => x.techTreeCategory == TechTreeCategory.Population).ToList();
        category2Items = allTechTreeItems.Where(x => x.techTreeCategory == TechTreeCategory.ResearchGenetics).ToList();
        category3Items = allTechTreeItems.Where(x => x.techTreeCategory == TechTreeCategory.LifeSupport).ToList();
        category4Items = allTechTreeItems.Where(x => x.techTreeCategory == TechTreeCategory.Power).ToList();
        category5Items = allTechTreeItems.Where(x => x.techTreeCategory == TechTreeCategory.Exploration).ToList();
        category6Items = allTechTreeItems.Where(x => x.techTreeCategory == TechTreeCategory.Resources).ToList();

        allCategories.Add(category1Items);
        allCategories.Add(category2Items);
        allCategories.Add(category3Items);
        allCategories.Add(category4Items);
        allCategories.Add(category5Items);
        allCategories.Add(category6Items);
    }

    public void CreateTechTree()
    {
        // Have to create an item first so the LifeSupport category is first in the tree
        SceneReferenceController.SR.menuController.menuControllerTechTree.SpawnUIItems(TechTreeCategory.LifeSupport);

        // Links each unlock item to the generated building selection button with the same building
        // type. If there is no match the reference stays null, and
        // UpdateBuildingSelectionLockState logs an error for it.
        for (int i = 0; i < allTechTreeItems.Count; i++)
        {
            if (allTechTreeItems[i].techTreeItemType == TechTreeItemType.Unlock)
            {
                // Get a reference to the selection items so that the tech tree can toggle the isLocked
                TechTreeUnlockItem item = (TechTreeUnlockItem)allTechTreeItems[i];

                item.buildingSelectionUIObject = SceneReferenceController.SR.menuController.menuGenerator.generatedBuildingSelectionBehaviourList.FirstOrDefault(x => x.buildingType == item.buildingType);
            }
        }

        // Make sure first tier of items are available
        SceneReferenceController.SR.menuController.menuControllerTechTree.tierGroupInfos[0].TierUnlocked = true;

        // Tier index 0 is flagged unlocked just before this refresh, so tier-1 items whose
        // prerequisites are all Unlocked, or that have none, become Available.
        UpdateTechTree();
    }


    public void LoadLuaTechTreeItems()
    {
    }

    /// <summary>
    /// Collects every item whose ID matches a prerequisite's ID. Duplicate IDs are all returned,
    /// and a prerequisite with no match contributes nothing.
    /// </summary>
    public List<TechTreeItem> GetPreviousItems(TechTreeItem currentItem)
    {
        List<TechTreeItem> previousItems = new List<TechTreeItem>();

        for (int i = 0; i < currentItem.prerequisiteTechTreeItems.Count; i++)
        {
            previousItems.AddRange(allTechTreeItems.Where(x => x.itemID == currentItem.prerequisiteTechTreeItems[i].itemID));
        }

        return previousItems;
    }

    /// <summary>
    /// Only Unavailable items can change state here. One that fails either check gets the hidden
    /// UI. An item without a UI object still has its state promoted, but skips all UI and building
    /// selection updates.
    /// </summary>
    public void UpdateTechTree()
    {
        for (int i = 0; i < allTechTreeItems.Count; i++)
        {
            if (allTechTreeItems[i].itemState == ItemState.Unavailable)
            {
                // An item becomes Available once its tier is unlocked and its prerequisites are.
                if (ItemIsAvailable(i) && ItemPreRequisitesComplete(allTechTreeItems[i]))
                {
                    allTechTreeItems[i].itemState = ItemState.Available;

                    if (allTechTreeItems[i].techTreeUIObjectRef != null)
                    {
                        allTechTreeItems[i].techTreeUIObjectRef.ActivateAvailableUI();

                        UpdateBuildingSelectionLockState(allTechTreeItems[i]);
                    }
                }
                else if (allTechTreeItems[i].techTreeUIObjectRef != null)
                {
                    allTechTreeItems[i].techTreeUIObjectRef.ActivateHiddenUI();

                    UpdateBuildingSelectionLockState(allTechTreeItems[i]);
                }
            }
            else if (allTechTreeItems[i].itemState == ItemState.Unlocked)
            {
                if (allTechTreeItems[i].techTreeUIObjectRef != null)
                {
                    allTechTreeItems[i].techTreeUIObjectRef.ActivateUnlockedUI();

                    UpdateBuildingSelectionLockState(allTechTreeItems[i]);
                }
            }
            else if (allTechTreeItems[i].itemState == ItemState.Available)
            {
                if (allTechTreeItems[i].techTreeUIObjectRef != null)
                {
                    allTechTreeItems[i].techTreeUIObjectRef.ActivateAvailableUI();

                    UpdateBuildingSelectionLockState(allTechTreeItems[i]);
                }
            }
        }
    }

    /// <summary>
    /// Does nothing for items that are not Unlock items. An Unavailable item with a button gets
    /// ActivateLocked twice, once in the first check and again in the final else. An Unlocked item
    /// also adds its building type to the building menu's list, at most once.
    /// </summary>
    private void UpdateBuildingSelectionLockState(TechTreeItem item)
    {
        if (item.techTreeItemType == TechTreeItemType.Unlock)
        {
            TechTreeUnlockItem unlockItem = (TechTreeUnlockItem)item;

            if (item.itemState == ItemState.Unavailable && unlockItem.buildingSelectionUIObject != null)
            {
                unlockItem.buildingSelectionUIObject.ActivateLocked();
            }

            if (item.itemState == ItemState.Unlocked)
            {
                if (unlockItem.buildingSelectionUIObject != null)
                {
                    unlockItem.buildingSelectionUIObject.ActivateUnLocked();

                    if (!SceneReferenceController.SR.menuController.menuControllerBuilding.buildingTypes.Contains(unlockItem.buildingSelectionUIObject.buildingType))
                    {
                        SceneReferenceController.SR.menuController.menuControllerBuilding.buildingTypes.Add(unlockItem.buildingSelectionUIObject.buildingType);
                    }
                }
                else
                {
                    Debug.LogError("No buildingSelectionUIObject found for: " + unlockItem + "Tech Tree Item");
                }
            }
            else
            {
                if (unlockItem.buildingSelectionUIObject != null)
                {
                    unlockItem.buildingSelectionUIObject.ActivateLocked();
                }
                else
                {
                    Debug.LogError("No buildingSelectionUIObject found for: " + unlockItem + "Tech Tree Item");
                }
            }
        }
    }

    private bool ItemIsAvailable(int index)
    {
        // techTreeTierNum is 1-based and tierGroupInfos is 0-based, so tier 1 reads index 0. A
        // tier number of 0 would index -1 and throw.
        if (SceneReferenceController.SR.menuController.menuControllerTechTree.tierGroupInfos[allTechTreeItems[index].techTreeTierNum - 1].TierUnlocked)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A prerequisite missing from allTechTreeItems counts as incomplete, so an item that depends
    /// on it can never become Available. An empty prerequisite list returns true.
    /// </summary>
    private bool ItemPreRequisitesComplete(TechTreeItem currentItem)
    {
        for (int i = 0; i < currentItem.prerequisiteTechTreeItems.Count; i++)
        {
            TechTreeItem item = allTechTreeItems.FirstOrDefault(x => x.itemID == currentItem.prerequisiteTechTreeItems[i].itemID);

            if (item == null)
            {
                return false;
            }
            if (item.itemState != ItemState.Unlocked)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Finds the item by ID, marks it Unlocked and runs each unlock effect's OnUnlock;
    /// TechnologyUnlockedEffect then applies the type-specific effects. No science points are taken
    /// here. The tree is refreshed twice: inside TechnologyUnlockedEffect, and again after the
    /// event.
    /// </summary>
    public void ResearchTechnology(int techTreeItemID)
    {
        TechTreeItem item = allTechTreeItems.FirstOrDefault(x => x.itemID == techTreeItemID);

        // Unlock Item
        item.itemState = ItemState.Unlocked;

        // Unlock TechTreeEffect
        if (item.techTreeUnlock.Length > 0)
        {
            // Set the buildings to be unlocked
            for (int i = 0; i < item.techTreeUnlock.Length; i++)
            {
                item.techTreeUnlock[i].OnUnlock();
            }
        }

        // Settings for Technology Unlocked
        TechnologyUnlockedEffect(item);

        // Opens up the Tech Tree Item Description panel so the player can see what was researched
        SceneReferenceController.SR.menuController.menuControllerTechTree.SetDescriptionPanel(item);

        // Play the Reearch Complete Audio
        SceneReferenceController.SR.gameAudioController.completeResearchAudio.Play();

        unlockedNewItem?.Invoke(this, techTreeItemID);
        UpdateTechTree();
    }

    /// <summary>
    /// Also used by UnlockAllTechTreeItems. Upgrade items go to the UpgradeController call that
    /// matches their upgrade type, so buildings that are already placed get the multiplier; any
    /// other upgrade type applies nothing here. Unlock items only affect the console selection
    /// wheel.
    /// </summary>
    public void TechnologyUnlockedEffect(TechTreeItem currentItem)
    {
        currentItem.itemState = ItemState.Unlocked;

        if (currentItem.techTreeItemType == TechTreeItemType.Unlock)
        {
            TechTreeUnlockItem currentUnlockItem = (TechTreeUnlockItem)currentItem;

            if (VersionController.VC.isConsoleVersion)
            {
                SceneReferenceController.SR.menuController.menuControllerWheelSelection.ConsoleUpdateBuildingSelectionWheel(currentUnlockItem);
            }
        }

        if (currentItem.techTreeItemType == TechTreeItemType.Upgrade)
        {
            TechTreeUpgradeItem currentUpgradeItem = (TechTreeUpgradeItem)currentItem;

            if (currentUpgradeItem.techTreeUpgradeType == TechTreeUpgradeType.BuildingEffectivness)
            {
                upgradeController.SetAllCurrentPlacedBuildingUpgrades(currentUpgradeItem.buildingToUpgrade, currentUpgradeItem.upgradeMultiplier, currentUpgradeItem.itemID);
            }
            else if (currentUpgradeItem.techTreeUpgradeType == TechTreeUpgradeType.Cloning)
            {
                upgradeController.SetAllPlacedCloningLabUpgrades(currentUpgradeItem.itemID, currentUpgradeItem.upgradeMultiplier);
            }

            else if (currentUpgradeItem.techTreeUpgradeType == TechTreeUpgradeType.Production)
            {
                upgradeController.SetAllPlacedProductionBuildingUpgrades(currentUpgradeItem.buildingToUpgrade, currentUpgradeItem.upgradeMultiplier);
            }
        }
        UpdateTechTree();
    }

    public bool isBuildingUnlocked(GameObject prefabToCheck)
    {
        // Finds the prefab's building entry by comparing it with each entry's gameObject, then
        // passes that entry's building type to the enum overload.
        BuildingPrefab buildingComp = prefabManager.prefabManagerScriptableObject.buildings.FirstOrDefault(x => Equals(x.gameObject, prefabToCheck));

        return isBuildingUnlocked(buildingComp.buildingModule.buildingType);
    }

    /// <summary>
    /// A building type with no unlock item counts as unlocked, so buildings outside the tree are
    /// always allowed. Only the first matching unlock item is checked.
    /// </summary>
    public bool isBuildingUnlocked(BuildingTypesEnum buildingType)
    {
        TechTreeItem currentItem = allTechTreeUnlockItems.FirstOrDefault(x => x.techTreeItemType == TechTreeItemType.Unlock && x.buildingType == buildingType);

        if (currentItem == null)
        {
            return true;
        }

        if (currentItem.itemState == ItemState.Unlocked)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike buildings, an ID with no matching Upgrade item reads as locked.
    /// </summary>
    public bool isUpgradeUnlocked(int upgradeID)
    {
        TechTreeItem currentItem = allTechTreeItems.FirstOrDefault(x => x.techTreeItemType == TechTreeItemType.Upgrade && x.itemID == upgradeID);

        if (currentItem == null)
        {
            return false;
        }

        if (currentItem.itemState == ItemState.Unlocked)
        {
            return true;
        }
        return false;
    }

    public bool isVehicleUnlocked(int vehicleID)
    {
        return true;
    }
    #endregion

    #region Upgrades
    /// <summary>
    /// An unknown ID returns a neutral multiplier of 1. The stored multiplier is returned whether
    /// or not the upgrade has been researched.
    /// </summary>
    public float GetUpgradeMultiplier(int upgradeID)
    {
        TechTreeUpgradeItem currentItem = (TechTreeUpgradeItem)allTechTreeItems.FirstOrDefault(x => x.techTreeItemType == TechTreeItemType.Upgrade && x.itemID == upgradeID);

        if (currentItem == null)
        {
            // Will have to have a deafult behaviour for this event
            return 1;
        }

        return currentItem.upgradeMultiplier;
    }
    #endregion

    #region Dev Commands
    /// <summary>
    /// For each item, this sets Unlocked, applies its effects, spawns tech tree UI for its category
    /// and runs its OnUnlock hooks. TechnologyUnlockedEffect refreshes the tree for every item, so
    /// n items trigger n+1 refreshes.
    /// </summary>
    public void UnlockAllTechTreeItems()
    {
        for (int i = 0; i < allTechTreeItems.Count; i++)
        {
            allTechTreeItems[i].itemState = ItemState.Unlocked;
            TechnologyUnlockedEffect(allTechTreeItems[i]);
            SceneReferenceController.SR.menuController.menuControllerTechTree.SpawnUIItems(allTechTreeItems[i].techTreeCategory);
            for (int j = 0; j < allTechTreeItems[i].techTreeUnlock.Length; j++)
            {
                allTechTreeItems[i].techTreeUnlock[j].OnUnlock();
            }
        }
        UpdateTechTree();
    }
    #endregion

    /// <summary>
    /// Cost of each tier, indexed by the same zero-based tier index that UnlockTechTreeTier
    /// receives.
    /// </summary>
    public int[] tierCosts;

    /// <summary>
    /// index is zero-based and must be valid in both tierCosts and tierGroupInfos. With god mode
    /// on, the cost check and the payment are both skipped. For example, a cost of 40 with 55
    /// points unlocks the tier and leaves 15, while with 30 points only the alert is shown.
    /// </summary>
    public void UnlockTechTreeTier(int index)
    {
        List<TierGroupInfo> information = SceneReferenceController.SR.menuController.menuControllerTechTree.tierGroupInfos;
        // If the Tier being unlocked is less than the list of Tier costs, UNLESS Dev Mode is on

        if ((tierCosts[index] > TotalResearchData))
        {
            if (DeveloperMode.DM.godMode == false)
            {
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(Assets.SimpleLocalization.LocalizationManager.Localize("_NotEnoughSciencePointsText"), OutcomePanels.Negative);
                return;
            }
        }

        // Item becomes Available
        information[index].TierUnlocked = true;
        // The refresh runs before the cost is deducted. The balance setter then updates the tier
        // UI again with the lower total.
        UpdateTechTree();


        // As long as Dev Mode isnt on remove the points for Unlocking that Tier
        if (DeveloperMode.DM.godMode == false)
        {
            // Pay for the tier
            TotalResearchData -= tierCosts[index];
        }

        // Details we want updated on the actual UI visible to the player in the game (text fields, icons that toggle, etc)
        information[index].UnlockTier();

        // Play the Reearch Complete Audio
        SceneReferenceController.SR.gameAudioController.completeResearchTierAudio.Play();

        // Update the Tech trees Unlocked Tier
        currentUnlockedTier = index;

        // Overwritten even if a lower tier is unlocked later. On load, CheckTiersUnlocked unlocks
        // every tier up to whichever index was stored last.
        unlockedNewTier?.Invoke(this, index);
    }

    /// <summary>
    /// The parameter hides the field. Indices 0 through the given value are unlocked inclusive, so
    /// 1 unlocks indices 0 and 1. Only the flags are set; item states are not refreshed.
    /// </summary>
    public void CheckTiersUnlocked(int currentUnlockedTier)
    {
        List<TierGroupInfo> information = SceneReferenceController.SR.menuController.menuControllerTechTree.tierGroupInfos;

        for (int i = 0; i < currentUnlockedTier + 1; i++)
        {
            information[i].TierUnlocked = true;
        }
    }

    #region Save/Load



    /// <summary>
    /// Snapshot written by SaveData and cast back in LoadData. Each item's entry carries its ID and
    /// state, and LoadData matches entries to templates by ID.
    /// </summary>
    [System.Serializable]
    public struct SavableEntityData
    {
        public float totalSciencePoints;
        public int currentUnlockedTier;

        public List<TechTreeItem.SavableEntityData> allTechTreeItems;
        public List<ItemState> allTechTreeItemStates;
    }
    /// <summary>
    /// Each item's own SaveData result is cast to its struct type. The state list is stored as the
    /// same list object, not rebuilt.
    /// </summary>
    public object SaveData()
    {
        List<TechTreeItem.SavableEntityData> techTreeItemsData = new List<TechTreeItem.SavableEntityData>();

        for (int i = 0; i < allTechTreeItems.Count; i++)
        {
            techTreeItemsData.Add((TechTreeItem.SavableEntityData)allTechTreeItems[i].SaveData());
        }

        SavableEntityData data = new SavableEntityData()
        {
            totalSciencePoints = totalSciencePoints,
            currentUnlockedTier = currentUnlockedTier,

            allTechTreeItemStates = allTechTreeItemStates,
            allTechTreeItems = techTreeItemsData
        };
        return data;
    }

    public void LoadData(object loadData)
    {
        // The item, state and unlock lists are emptied before rebuilding, because the rebuild goes through
        // AddTechTreeItemToLists, which appends; without the clear, a load into a running scene
        // would double every item and state.
        allTechTreeItems.Clear();
        allTechTreeItemStates.Clear();
        allTechTreeUnlockItems.Clear();

        // The cast needs the boxed struct that SaveData returns; an object of any other type
        // throws InvalidCastException.
        SavableEntityData data = (SavableEntityData)loadData;

        // Set through the clamped property, whose UI refresh runs before any items have been
        // rebuilt.
        TotalResearchData = data.totalSciencePoints;
        currentUnlockedTier = data.currentUnlockedTier;

        // From Saved TechTreeItems (created from original list) Get the matching items from the Array of BuildingSelection UI

        for (int i = 0; i < techTreeSCManager.techTreeItems.Count; i++)
        {
            // Templates with no saved entry of the same ID are items added after the save was
            // written; they are built fresh from the template with its default state.
            if (techTreeSCManager.techTreeItems[i] == null)
            {
                Debug.LogError("Tech Tree Item is null in TechTreeSCManager, ensure no elements are null");
                // A null template builds no item; saved entries are matched by ID, not index.
                continue;
            }
            // Matches saved entries by item ID. If the save holds two entries with the same ID,
            // the first one is used.
            int savedIndex = data.allTechTreeItems.FindIndex(x => x.itemID == techTreeSCManager.techTreeItems[i].itemID);
            if (savedIndex >= 0)
            {
                if (techTreeSCManager.techTreeItems[i].techTreeItemType == TechTreeItemType.Unlock)
                {
                    TechTreeUnlockItem copyOfItem = (TechTreeUnlockItem)SYLALIAUtilities.CreateCopyScriptableObject(techTreeSCManager.techTreeItems[i]);

                    copyOfItem.itemState = data.allTechTreeItems[savedIndex].itemState;
                    // The ID restored from the save equals the template's ID, because the lookup
                    // above matched on it.
                    copyOfItem.itemID = data.allTechTreeItems[savedIndex].itemID;
                    // CreateTechTree is not called on load, so the building selection button is
                    // linked here instead.
                    copyOfItem.buildingSelectionUIObject = SceneReferenceController.SR.menuController.menuGenerator.generatedBuildingSelectionBehaviourList.FirstOrDefault(x => x.buildingType == copyOfItem.buildingType);

                    AddTechTreeItemToLists(copyOfItem);
                }
                else if (techTreeSCManager.techTreeItems[i].techTreeItemType == TechTreeItemType.Upgrade)
                {
                    TechTreeUpgradeItem copyOfItem = (TechTreeUpgradeItem)SYLALIAUtilities.CreateCopyScriptableObject(techTreeSCManager.techTreeItems[i]);

                    copyOfItem.itemState = data.allTechTreeItems[savedIndex].itemState;
                    copyOfItem.itemID = data.allTechTreeItems[savedIndex].itemID;
                    AddTechTreeItemToLists(copyOfItem);
                }
                else if (techTreeSCManager.techTreeItems[i].techTreeItemType == TechTreeItemType.Default)
                {
                    TechTreeItem copyOfItem = (TechTreeItem)SYLALIAUtilities.CreateCopyScriptableObject(techTreeSCManager.techTreeItems[i]);

                    copyOfItem.itemState = data.allTechTreeItems[savedIndex].itemState;
                    copyOfItem.itemID = data.allTechTreeItems[savedIndex].itemID;
                    AddTechTreeItemToLists(copyOfItem);
                }
            }
            // Else making new city game and if we load in from a progression game. If new tech tree item scriptable objects created mid development add the new tech tree items from selected to new Tech Tree Items list 
            else
            {
                CreateTechTreeItem(techTreeSCManager.techTreeItems[i]);
            }

        }
        // Groups the rebuilt items; CheckTiersUnlocked then restores the tier flags from the saved
        // index. This method does not call UpdateTechTree itself.
        PopulateTechTreeLists();

        CheckTiersUnlocked(currentUnlockedTier);
    }
    #endregion
}
