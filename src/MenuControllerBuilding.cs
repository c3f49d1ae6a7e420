/*
 * Runs the building-selection menu. It opens and closes the main building panel, switches between
 * building categories, and counts how many tech-tree-unlocked buildings each category holds. It
 * also fills a hover panel with a building's or submarine's description, power and oxygen figures,
 * crew roles and resource costs. Opening the menu calls CompareToActivateLock, which refreshes
 * each button's locked overlay and recounts the category totals that ChangeText then displays. The
 * cost list in shownCosts is shared state: the two Show methods set it, UpdateBuildingCost draws
 * from it, and HideBuildingCost clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System.Linq;

public class MenuControllerBuilding : MonoBehaviour, IInitialise
{
    /// <summary>
    /// Only generated selection buttons whose building type appears in this list get their lock
    /// overlay refreshed and count toward category totals. A type listed twice adds its buttons
    /// twice and is counted twice.
    /// </summary>
    [Header("Building ID's")]
    public List<BuildingTypesEnum> buildingTypes = new List<BuildingTypesEnum>(0);

    public MenuController menuController;
    public ResourceController resourceController;
    public ObjectPlacement objectPlacement;

    public Text buildingCountText;

	[Header("Build Building Panel")]
	public GameObject mainBuildingPanel;
    public GameObject hoverPanel;
    /// <summary>
    /// Toggle state read by OpenCloseBuildingSelectionMenu to decide whether the next call opens or
    /// closes the panel.
    /// </summary>
    public bool buildingSelectionMenuOpen = false;

    private bool isConverted = false;

    public bool buildingInfoToggle = false;

    /// <summary>
    /// Indexed by category number; SwapBuildingPanelCategory keeps only the current category's
    /// object active.
    /// </summary>
    public GameObject[] buildingCategoryButtons = null;
	public List<GameObject> buildingCategoryHighlight;
    /// <summary>
    /// Highlight objects indexed by category number; the entry for currentCategory is the one that
    /// stays lit after hovers end.
    /// </summary>
    public GameObject[] selectedCategoryDetail;
    public GameObject[] adviserCategoryHighlight;

    /// <summary>
    /// Applied once in Initialise through SwapBuildingPanelCategory.
    /// </summary>
    public BuildingCategoryEnum initialBuildingCategory;

    /// <summary>
    /// These totals are rebuilt from zero by CountUnlockedBuildingsInCategories and read only by
    /// ChangeText.
    /// </summary>
    [Header("Building Unlocked Count")]
    [SerializeField] int lifeSupportCount = 0;
    [SerializeField] int geneticsCount = 0;
    [SerializeField] int powerCount = 0;
    [SerializeField] int infrastructureCount = 0;
    [SerializeField] int explorationCount = 0;
    [SerializeField] int resourcesCount = 0;
    [SerializeField] int researchCount = 0;
    [SerializeField] int populationCount = 0;

    public Text selectedBuildingCategoryText = null;

    /// <summary>
    /// Starts at 0, so an initial category whose number is also 0 makes SwapBuildingPanelCategory
    /// do nothing, leaving category 0's button, text and highlight as set up in the scene.
    /// </summary>
    int currentCategory = 0;

    List<Button> individualBuildingSpawnAssetButtonInstances = null;

    public List<EventTrigger> individualBuildingSpawnAssetButtonEventTriggers = null;

    /// <summary>
    /// Pooled cost rows, filled from index 0 upward by UpdateBuildingCost, one row per resource
    /// with a positive cost.
    /// </summary>
    public List<ResourceListingBehaviour> buildingCostBehaviours;

    public TextMeshProUGUI buildingPowerRequirementText;
    public TextMeshProUGUI buildingOxygenRequirementText;

    /// <summary>
    /// One slot per building role; ShowBuildingInformationPanel fills the first slots and
    /// deactivates the rest.
    /// </summary>
    [Header("Building Crew Requirements")]
    [SerializeField] private InternalCrewAssignment[] crewSlots;

    [Header("Hover Panel Related Objects")]
    public GameObject buildingFunctionPanel;
    [SerializeField] GameObject buildingRequirementsPanel;
    public List<BuildingFunctionUIItem> buildingFunctionUIItems;

    public GameObject buildingCostPanel;
    [SerializeField] Image buildingIconBG;
    [SerializeField] Image buildingIcon;
    public Text buildingHeaderText;
    public Text buildingDescriptionText;

    [SerializeField] Color defaultColour;
    [SerializeField] Color resourcesRequiredColour;
    [SerializeField] Color defaultTextColour;

    /// <summary>
    /// Localisation keys indexed by category number, so their order must follow the integer values
    /// of BuildingCategoryEnum.
    /// </summary>
    public string[] localisationHoverCategoryKeys;

    /// <summary>
    /// isLoaded is ignored; the start category is selected the same way for new and loaded games.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        SwapBuildingPanelCategory((int)initialBuildingCategory);
    }

    public void UpdateIndividualBuildingMenu()
    {
    }

    public void ShowIndividualBuildingMenu(BuildingTypesEnum buildingType)
    {
    }

    private void DetermineWhichIndividualBuildingPanelToShow(BuildingTypesEnum buildingType)
    {
    }

    public void ToggleIndividualBuildingPanel(bool on)
    {
    }

    /// <summary>
    /// Opening refreshes locks and counts first, so the panel never shows stale affordability or
    /// totals.
    /// </summary>
    public void OpenCloseBuildingSelectionMenu()
    {
        if (buildingSelectionMenuOpen)
        {
            mainBuildingPanel.SetActive(false);
            buildingSelectionMenuOpen = false;
            hoverPanel.gameObject.SetActive(false);
        }
        else
        {
            CompareToActivateLock();
            //open
            ActivateButtonHighlightOnSelect(currentCategory);
            mainBuildingPanel.SetActive(true);
            buildingSelectionMenuOpen = true;
            // Opening this menu closes the clicked-object panels and deselects any clicked object,
            // so the two menus are not shown together.
            SceneReferenceController.SR.menuController.menuControllerClickableObject.CloseAllPanels();
            if (SceneReferenceController.SR.clickController.clickedObject != null)
            {
                SceneReferenceController.SR.clickController.clickedObject.Deselect();
            }
        }
    }

    /// <summary>
    /// Asks the building manager for the cost list and returns whether the resource controller
    /// reports enough of every resource.
    /// </summary>
    private bool CheckBuildingCost(BuildingTypesEnum buildingType)
    {
        bool canBuild = true;

        List< ResourceCapacity> buildingCostList = SceneReferenceController.SR.buildingManager.GetBuildingCostList(buildingType);
        if (SceneReferenceController.SR.resourceController.HasRequiredResources(buildingCostList) == false)
        {
            canBuild = false;
        }
        return canBuild;
    }

    void ActivateButtonHighlightOnSelect(int category)
    {
        DeactivateOtherButtonHighlights(category);
        selectedCategoryDetail[category].SetActive(true);
    }

    /// <summary>
    /// Turns every highlight off, then relights the chosen one; category must be a valid index into
    /// selectedCategoryDetail.
    /// </summary>
    public void DeactivateOtherButtonHighlights(int category)
    {
        for (int i = 0; i < selectedCategoryDetail.Length; i++)
        {
            selectedCategoryDetail[i].SetActive(false);
        }
        selectedCategoryDetail[category].SetActive(true);
    }

    /// <summary>
    /// Refreshes the locked overlay on each tracked selection button and recounts unlocked
    /// buildings per category, then updates the count text for the current category.
    /// </summary>
    public void CompareToActivateLock()
    {
        // The list is copied, so the Clear below does not empty the menu generator's own list.
        List<BuildingSelectionBehaviour> buildingSelectionBehaviourList = new List<BuildingSelectionBehaviour>(SceneReferenceController.SR.menuController.menuGenerator.generatedBuildingSelectionBehaviourList);
        int unlockedPrefabID = 0;
        List<int> unlockedPrefabsID = new List<int>(0);

        List<BuildingSelectionBehaviour> newlist = new List<BuildingSelectionBehaviour>(0);
        // Keeps only buttons whose type is in buildingTypes, ordered by buildingTypes rather than
        // by generation order.
        for (int i = 0; i < buildingTypes.Count; i++)
        {
            for (int j = 0; j < buildingSelectionBehaviourList.Count; j++)
            {
                if (buildingSelectionBehaviourList[j].buildingType == buildingTypes[i])
                {
                    newlist.Add(buildingSelectionBehaviourList[j]);
                }
            }
        }
        buildingSelectionBehaviourList.Clear();
        buildingSelectionBehaviourList = new List<BuildingSelectionBehaviour>(newlist);
        for (int i = 0; i < buildingSelectionBehaviourList.Count; i++)
        {
            BuildingTypesEnum buildingType = buildingSelectionBehaviourList[i].buildingType;

            // The overlay follows affordability only; a building still locked in the tech tree
            // still loses its overlay if the player can pay for it.
            if (CheckBuildingCost(buildingType) == true)
            {
                buildingSelectionBehaviourList[i].DeactivateLockedOverlay();
            }
            else
            {
                buildingSelectionBehaviourList[i].ActivateLockedOverlay();
            }
            // The building type is turned into a prefab list index, which is used both to fetch
            // the prefab and to check exclusion.
            unlockedPrefabID = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(buildingType);

            GameObject unlockedPrefab = SceneReferenceController.SR.prefabManager.GetBuildingGameObject(unlockedPrefabID);
            // Only buildings unlocked in the tech tree and not excluded by the prefab manager are
            // counted.
            if (SceneReferenceController.SR.techTreeController.isBuildingUnlocked(unlockedPrefab) == true && !SceneReferenceController.SR.prefabManager.IsPrefabExcluded(unlockedPrefabID)) //is unlocked in tech tree
            {
                unlockedPrefabsID.Add(unlockedPrefabID);
            }
        }
        CountUnlockedBuildingsInCategories(unlockedPrefabsID);
        ChangeText(currentCategory);
    }

    /// <summary>
    /// Resets all eight totals, then adds one per ID to the total for its building's category. IDs
    /// with no building module, and categories without a case, add nothing. For example, IDs for
    /// two Power buildings and one Research building give powerCount 2 and researchCount 1.
    /// </summary>
    public void CountUnlockedBuildingsInCategories(List<int> unlockedPrefabsID)
    {
        lifeSupportCount = 0;
        geneticsCount = 0;
        powerCount = 0;
        infrastructureCount = 0;
        explorationCount = 0;
        resourcesCount = 0;
        researchCount = 0;
        populationCount = 0;

        BuildingModule currentBuilding;
        for (int i = 0; i < unlockedPrefabsID.Count; i++)
        {
            currentBuilding = SceneReferenceController.SR.prefabManager.GetBuildingModuleFromID(unlockedPrefabsID[i]);
            if (currentBuilding != null)
            {
                switch (currentBuilding.buildingCategory)
                {
                    case BuildingCategoryEnum.LifeSupport:
                        lifeSupportCount++;
                        break;
                    case BuildingCategoryEnum.Genetics:
                        geneticsCount++;
                        break;
                    case BuildingCategoryEnum.Power:
                        powerCount++;

                        break;
                    case BuildingCategoryEnum.Infrastructure:
                        infrastructureCount++;
                        break;
                    case BuildingCategoryEnum.Exploration:
                        explorationCount++;
                        break;
                    case BuildingCategoryEnum.Resources:
                        resourcesCount++;
                        break;
                    case BuildingCategoryEnum.Research:
                        researchCount++;
                        break;
                    case BuildingCategoryEnum.Population:
                        populationCount++;
                        break;
 
                }
            }
        }
    }

    /// <summary>
    /// Does the same as the closing branch of OpenCloseBuildingSelectionMenu, without toggling.
    /// </summary>
    public void CloseBuildingMenu()
    {
		mainBuildingPanel.SetActive(false);
		buildingSelectionMenuOpen = false;
        hoverPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing when the category is already current. Otherwise it swaps the active category
    /// button, points the scroll view at that category's content rect, and updates highlight and
    /// text.
    /// </summary>
    public void SwapBuildingPanelCategory(int category)
    {
        if (category != currentCategory)
        {
            buildingCategoryButtons[currentCategory].SetActive(false);
            buildingCategoryButtons[category].SetActive(true);
            // Each category has its own content RectTransform; swapping ScrollRect.content changes
            // which list of buildings scrolls.
            buildingSelectionScrollView.content = buildingParentRects[category];
            currentCategory = category;
            ActivateButtonHighlightOnSelect(category);
            ChangeText(category);
        }
    }

    /// <summary>
    /// Hover highlight; it only lights the entry and leaves the others as they are.
    /// </summary>
    public void HighlightCategory(int category)
    {
        selectedCategoryDetail[category].SetActive(true);
    }

    /// <summary>
    /// Turns off the hovered highlight, then relights the current category, so leaving the current
    /// category's own button does not clear its highlight.
    /// </summary>
    public void HideHighlight(int category)
    {
        selectedCategoryDetail[category].SetActive(false);

        if (currentCategory != -1)
        {
            selectedCategoryDetail[currentCategory].SetActive(true);
        }
    }

    /// <summary>
    /// With -1, only the category label changes, to a fill text, and the count text keeps its old
    /// value. Otherwise the label comes from the category's key and the count from the matching
    /// total; for example, passing (int)BuildingCategoryEnum.Power shows powerCount.
    /// </summary>
    public void ChangeText(int category)
    {
        if (category != -1)
        {
            selectedBuildingCategoryText.text = Assets.SimpleLocalization.LocalizationManager.Localize(localisationHoverCategoryKeys[category]);
            switch (category)
            {
                case (int)BuildingCategoryEnum.LifeSupport:
                    buildingCountText.text = lifeSupportCount.ToString();
                    break;
                case (int)BuildingCategoryEnum.Genetics:
                    buildingCountText.text = geneticsCount.ToString();
                    break;
                case (int)BuildingCategoryEnum.Power:
                    buildingCountText.text = powerCount.ToString();
                    break;
                case (int)BuildingCategoryEnum.Infrastructure:
                    buildingCountText.text = infrastructureCount.ToString();
                    break;
                case (int)BuildingCategoryEnum.Exploration:
                    buildingCountText.text = explorationCount.ToString();
                    break;
                case (int)BuildingCategoryEnum.Resources:
                    buildingCountText.text = resourcesCount.ToString();
                    break;
                case (int)BuildingCategoryEnum.Research:
                    buildingCountText.text = researchCount.ToString();
                    break;
                case (int)BuildingCategoryEnum.Population:
                    buildingCountText.text = populationCount.ToString();
                    break;
            }
        }
        else selectedBuildingCategoryText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_BuildingCategoryFillText");
    }

    /// <summary>
    /// Turns the advisor highlight for one category on or off; category must index
    /// adviserCategoryHighlight.
    /// </summary>
    public void HighlightCategoryForAdvisor(int category, bool active)
    {
        if (active)
        {
            adviserCategoryHighlight[category].SetActive(true);
        }
        else
        {
            adviserCategoryHighlight[category].SetActive(false);
        }
    }

	/// <summary>
	/// Fills the hover panel for one building type from its prefab entry. It sets header,
	/// description, power and oxygen figures, icon, crew slots, cost rows and function items, then
	/// forces a layout rebuild. Cost rows and function items are hidden first, so rows from a
	/// previous building do not remain.
	/// </summary>
	public void ShowBuildingInformationPanel(BuildingTypesEnum buildingType, string buildingName)
	{
        for (int i = 0; i < buildingCostBehaviours.Count; i++)
        {
            buildingCostBehaviours[i].gameObject.SetActive(false);
        }

        // The int overload of GetBuildingCostList is used here; the result becomes the shared
        // shownCosts read by UpdateBuildingCost.
        shownCosts = SceneReferenceController.SR.buildingManager.GetBuildingCostList((int)buildingType);
        hoverPanel.SetActive(true);

        BuildingModule module = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.buildings.Where(x => x.buildingModule.buildingType == buildingType).FirstOrDefault().buildingModule;

        buildingHeaderText.text = Assets.SimpleLocalization.LocalizationManager.Localize(buildingName);
        buildingDescriptionText.text = Assets.SimpleLocalization.LocalizationManager.Localize(module.objectDescription);

        buildingRequirementsPanel.SetActive(true);

        // Attachment modules show the power and oxygen they add, not the module's own
        // RequiredPower and RequiredOxygen.
        if (module.attachmentModuleBuilding != null)
        {
            buildingPowerRequirementText.text = module.attachmentModuleBuilding.powerRequirementIncrease.ToString() + "";
            buildingOxygenRequirementText.text = module.attachmentModuleBuilding.oxygenRequirementIncrease.ToString() + "";
        }
        else
        {
            buildingPowerRequirementText.text = module.RequiredPower.ToString() + "";
            buildingOxygenRequirementText.text = module.RequiredOxygen.ToString() + "";
        }

        buildingIcon.sprite = SceneReferenceController.SR.prefabManager.GetBuildingSprite(SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(module.buildingType));
        buildingIconBG.color = UIStyle.Instance.GetRelatedBuildingColour(module);
        // Role i goes to slot i, so crewSlots needs at least as many entries as the module has
        // roles.
        for (int i = 0; i < module.buildingRoles.Count; i++)
        {
            crewSlots[i].DisplayCrewOnPanels(ref module.buildingRoles, i);
        }
        for (int i = module.buildingRoles.Count; i < crewSlots.Length; i++)
        {
            crewSlots[i].DeactivateCrewSlots();
        }

        UpdateBuildingCost();

        for (int i = 0; i < buildingFunctionUIItems.Count; i++)
        {
            buildingFunctionUIItems[i].gameObject.SetActive(false);
        }

        var buildingFunctionItems = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.buildings.Where(x=>x.buildingModule.buildingType == buildingType).FirstOrDefault().buildingFunctionItems;

        // Function item i goes to UI item i, so buildingFunctionUIItems needs at least as many
        // entries as the prefab lists.
        if (buildingFunctionItems.Count > 0)
        {
            buildingFunctionPanel.SetActive(true);
            for (int i = 0; i < buildingFunctionItems.Count; i++)
            {
                buildingFunctionUIItems[i].gameObject.SetActive(true);
                buildingFunctionUIItems[i].SetUpBuildingFunctionUIITem(buildingFunctionItems[i], module);
            }
        }
        else 
        {
            buildingFunctionPanel.SetActive(false);
        }

        // Forces the layout groups to resize in the same frame, after text and item visibility
        // have changed.
        RebuildUI();
	}

    

    /// <summary>
    /// Finds the prefab entry whose GameObject equals the given object and shows the panel for its
    /// building type.
    /// </summary>
    public void ShowBuildingCost(GameObject building, string buildingName)
    {
        BuildingPrefab module = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.buildings.Where(x => x.gameObject.Equals(building)).FirstOrDefault();

        ShowBuildingInformationPanel(module.buildingModule.buildingType, buildingName);
    }

    /// <summary>
    /// Reuses the hover panel for a submarine. Function and requirement panels and all crew slots
    /// are hidden, and power and oxygen read "0".
    /// </summary>
    public void ShowSubmarineCost(int submarineIndex, string buildingName)
    {
        for (int i = 0; i < buildingCostBehaviours.Count; i++)
        {
            buildingCostBehaviours[i].gameObject.SetActive(false);
        }

        buildingFunctionPanel.SetActive(false);
        buildingRequirementsPanel.SetActive(false);

        shownCosts = SceneReferenceController.SR.controllableUnitManager.GetSubmarineCostList(submarineIndex);
        hoverPanel.SetActive(true);

        for (int i = 0; i < crewSlots.Length; i++)
        {
            crewSlots[i].DeactivateCrewSlots();
        }

        buildingPowerRequirementText.text = buildingOxygenRequirementText.text = "0";

        buildingHeaderText.text = Assets.SimpleLocalization.LocalizationManager.Localize(buildingName);
        // The description key puts the SubmarineType enum name between "_ControllableUnit" and
        // "DescriptionText".
        buildingDescriptionText.text = Assets.SimpleLocalization.LocalizationManager.Localize(string.Format("_ControllableUnit{0}DescriptionText", (SubmarineType)submarineIndex));

        UpdateBuildingCost();
    }

    /// <summary>
    /// Returns early when no costs are shown. Entry i of shownCosts is the cost of ResourceType i.
    /// Each positive entry fills the next pooled row, so rows are packed with no gaps. For example,
    /// costs [0, 5, 0, 3] fill row 0 with resource 1 and row 1 with resource 3. Rows left over are
    /// not hidden here; the Show methods hide them beforehand.
    /// </summary>
    public void UpdateBuildingCost()
    {
        if (shownCosts == null)
        {
            return;
        }
        // All returns true on an empty list, so an empty cost list hides the cost panel just like
        // a list of all zeros.
        if (shownCosts.All(x => x <= 0) == true)
        {
            buildingCostPanel.SetActive(false);
            return;
        }

        buildingCostPanel.SetActive(true);
        int behaviourIndex = 0;

        for (int i = 0; i < shownCosts.Count; i++)
        {
            if (shownCosts[i] > 0)
            {
                ResourceType type = (ResourceType)i;
                buildingCostBehaviours[behaviourIndex].resourceIcon.sprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(type, false)].resourceSprite;
                buildingCostBehaviours[behaviourIndex].resourceAmountText.text = shownCosts[i].ToString();
                buildingCostBehaviours[behaviourIndex].gameObject.SetActive(true);

                // Colours are reset before the check, so a reused row does not keep the shortage
                // colour from an earlier building.
                buildingCostBehaviours[behaviourIndex].resourceIcon.color = defaultColour;
                buildingCostBehaviours[behaviourIndex].resourceAmountText.color = defaultTextColour;
                // A resource is shown in resourcesRequiredColour when the stored amount at the
                // same index is below the cost.
                if (SceneReferenceController.SR.resourceController.allResources[i] < shownCosts[i])
                {
                    buildingCostBehaviours[behaviourIndex].resourceIcon.color = resourcesRequiredColour;
                    buildingCostBehaviours[behaviourIndex].resourceAmountText.color = resourcesRequiredColour;
                }

                behaviourIndex++;
            }
        }
    }

	/// <summary>
	/// Clearing shownCosts makes later UpdateBuildingCost calls return at once.
	/// </summary>
	public void HideBuildingCost()
    {
		hoverPanel.SetActive(false);
        shownCosts = null;
    }

    /// <summary>
    /// Clears the hover state on every generated selection button, not just the tracked building
    /// types.
    /// </summary>
    public void HideAllBuildingSelectionButtonHoverStates()
    {
        for (int i = 0; i < menuController.menuGenerator.generatedBuildingSelectionBehaviourList.Count; i++)
        {
            menuController.menuGenerator.generatedBuildingSelectionBehaviourList[i].HoverFunctionality(false);
        }
    }
    /// <summary>
    /// Restores the current category's label after a hover preview; currentCategory must not be -1
    /// here, since it indexes the key array.
    /// </summary>
    public void RevertCategoryTextOnHover()
    {
        selectedBuildingCategoryText.text = Assets.SimpleLocalization.LocalizationManager.Localize(localisationHoverCategoryKeys[currentCategory]);
        
    }

    /// <summary>
    /// Previews another category's label without changing currentCategory or the count text.
    /// </summary>
    public void UpdateCategoryTextOnHover(int category)
    {
        selectedBuildingCategoryText.text = Assets.SimpleLocalization.LocalizationManager.Localize(localisationHoverCategoryKeys[category]);
    }

    [SerializeField] ScrollRect buildingSelectionScrollView;
    /// <summary>
    /// Indexed by category number, matching buildingCategoryButtons.
    /// </summary>
    [SerializeField] List<RectTransform> buildingParentRects;
    /// <summary>
    /// Null while no hover panel content is shown; set by the Show methods and cleared by
    /// HideBuildingCost.
    /// </summary>
    List<int> shownCosts;
    [SerializeField] RectTransform[] rebuildTransforms;

    /// <summary>
    /// Rebuilds each listed transform in array order, so nested layouts should be listed child
    /// before parent when sizes depend on children.
    /// </summary>
    void RebuildUI()
    {
        for (int i = 0; i < rebuildTransforms.Length; i++)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rebuildTransforms[i]);
        }
    }
}
