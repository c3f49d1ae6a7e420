/*
 * While the wheel panel is open, the stick angle is read every frame and the active item whose
 * angle range holds it is highlighted, along with its localised name and, for buildings, its cost.
 * PreviousCategory and NextCategory cycle through allWheelCategories with wrap-around, and
 * SetFullScreenCategory switches to the menu category. Every switch refills the shared item list
 * from that category's entries. SelectWheelItem acts on the last highlighted index, so Update must
 * have highlighted an item first. isFullScreenSelectionScreen decides whether an entry is treated
 * as a menu or as a building.
 */
using System.Collections.Generic;
using Assets.SimpleLocalization;
using UnityEngine;

/*
    This class can be found on the Console Selection Wheel

    The WheelSelectionController class runs the console selection wheel. In its normal mode the
        wheel shows the buildings of one category and picking an item starts placing that
        building; the shoulder buttons switch categories. In full screen mode the wheel shows the
        full screen menus and picking an item opens that menu.

        While the wheel is open, the stick angle picks the item whose angle range holds it.
*/
public class WheelSelectionController : MonoBehaviour
{
#region Variables
    public MenuControllerWheelSelection menuControllerWheelSelection;
    public InputController inputController;

    [Header("Categories")]
    public List<WheelCategory> allWheelCategories = new List<WheelCategory>();
    [Tooltip("The full screen menus, in MenuControllerFullscreenMenus.OpenFullScreenPanels order.")]
    public WheelCategory fullScreenWheelCategory;
    public WheelCategory currentWheelCategory;
    /// <summary>
    /// Starts at 0. Only PreviousCategory and NextCategory change it.
    /// </summary>
    private int currentCategoryIndex;

    [Header("Selection")]
    public bool isFullScreenSelectionScreen;
    public float currentSelectionAngle;
    public float previousSelectedAngle;
    /// <summary>
    /// -1 means nothing has been highlighted yet. Only HighlightItem changes it, so after a pick it
    /// keeps the last highlighted index.
    /// </summary>
    public int selectedItemIndex = -1;
    public int previouslySelectedItemIndex = -1;
#endregion

    private void Update()
    {
        if (!menuControllerWheelSelection.selectionWheelPanelGameObject.activeSelf || currentWheelCategory == null)
        {
            return;
        }

        inputController.SelectionWheelAxis();
        currentSelectionAngle = inputController.tempFindDegree;

        List<ConsoleBuildingSelectionItem> items = menuControllerWheelSelection.buildingConsoleSelectionItems;
        for (int i = 0; i < items.Count; i++)
        {
            // The lower bound is inclusive and the upper bound exclusive: with ranges 0–45 and
            // 45–90, an angle of 45 picks the second item. Hidden items are skipped, and the first
            // match wins. If no item matches, the previous highlight stays.
            if (items[i].isActive && currentSelectionAngle >= items[i].buildingItemLowerBoundary &&
                currentSelectionAngle < items[i].buildingItemHigherBoundary)
            {
                // Skipping an unchanged index keeps the highlight reset and the text updates from
                // running every frame.
                if (i != selectedItemIndex)
                {
                    HighlightItem(i);
                }
                break;
            }
        }
    }

    private void HighlightItem(int index)
    {
        selectedItemIndex = index;
        menuControllerWheelSelection.ResetHighlights(menuControllerWheelSelection.buildingConsoleSelectionItems);
        menuControllerWheelSelection.buildingConsoleSelectionItems[index].selectionItemSharedButtonBehaviour.ActivateAndLockHighlight();

        // For an index past the category's entries the item is still highlighted, but its name and
        // cost are not touched.
        if (index >= currentWheelCategory.allBuildings.Count)
        {
            return;
        }

        // The localisation keys are indexed in step with allBuildings, so the key list needs at
        // least as many entries.
        menuControllerWheelSelection.selectedBuildingNameText.text =
            LocalizationManager.Localize(currentWheelCategory.currentWheelSelectionCategoryLocalisationKeys[index]);

        if (!isFullScreenSelectionScreen)
        {
            // Costs are shown only for building categories.
            menuControllerWheelSelection.SetUpConsoleBuildingCostUI(index);
        }
    }

    public void SetCurrentWheelCategory()
    {
        currentWheelCategory = allWheelCategories[currentCategoryIndex];
        UpdateBuildingSelectionWheel();
    }

    public void SetFullScreenCategory()
    {
        // currentCategoryIndex is left unchanged, so a later NextCategory goes on from the last
        // building category. This method does not change isFullScreenSelectionScreen.
        currentWheelCategory = fullScreenWheelCategory;
        UpdateBuildingSelectionWheel();
    }

    public void PreviousCategory()
    {
        // Adding Count before taking % keeps the result non-negative: with index 0 and five
        // categories, (0 - 1 + 5) % 5 = 4.
        currentCategoryIndex = (currentCategoryIndex - 1 + allWheelCategories.Count) % allWheelCategories.Count;
        SetCurrentWheelCategory();
    }

    public void NextCategory()
    {
        currentCategoryIndex = (currentCategoryIndex + 1) % allWheelCategories.Count;
        SetCurrentWheelCategory();
    }

    /// <summary>
    /// Shows the current category on the wheel: one item per entry, with its name and, for
    /// buildings, its icon; the items past the category's entries are hidden.
    /// </summary>
    public void UpdateBuildingSelectionWheel()
    {
        if (currentWheelCategory == null)
        {
            return;
        }

        menuControllerWheelSelection.selectionWheelCategory.text = LocalizationManager.Localize(currentWheelCategory.currentWheelCategoryLocalisationKey);

        PrefabManager prefabManager = SceneReferenceController.SR.prefabManager;
        List<ConsoleBuildingSelectionItem> items = menuControllerWheelSelection.buildingConsoleSelectionItems;
        for (int i = 0; i < items.Count; i++)
        {
            // Items past the category's entries are hidden and marked inactive, which makes Update
            // skip them.
            bool hasEntry = i < currentWheelCategory.allBuildings.Count;
            items[i].isActive = hasEntry;
            items[i].gameObject.SetActive(hasEntry);

            if (!hasEntry)
            {
                continue;
            }

            items[i].buildingNameText.text = LocalizationManager.Localize(currentWheelCategory.currentWheelSelectionCategoryLocalisationKeys[i]);
            if (!isFullScreenSelectionScreen)
            {
                // The sprite is looked up by the building's index in the prefab list. In full
                // screen mode the items keep whatever sprite they already had.
                items[i].buildingImage.sprite = prefabManager.GetBuildingSprite(
                    prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(currentWheelCategory.allBuildings[i]));
            }
        }
    }

    /// <summary>
    /// Picks the highlighted item: in full screen mode it opens that full screen menu, otherwise it
    /// starts placing that building. The wheel closes and remembers the angle and item for the
    /// next time it opens.
    /// </summary>
    public void SelectWheelItem()
    {
        // This rejects the initial -1 and an index left over from a larger category.
        if (selectedItemIndex < 0 || selectedItemIndex >= currentWheelCategory.allBuildings.Count)
        {
            return;
        }

        previousSelectedAngle = currentSelectionAngle;
        previouslySelectedItemIndex = selectedItemIndex;

        // The panel is toggled before the pick is acted on. The angle and index stored just above
        // are kept for the next time the wheel opens.
        menuControllerWheelSelection.ToggleSelectionPanel();

        if (isFullScreenSelectionScreen)
        {
            // The item index is passed straight through as the panel number.
            SceneReferenceController.SR.menuController.menuControllerFullscreenMenus.OpenFullScreenPanels(selectedItemIndex);
        }
        else
        {
            SceneReferenceController.SR.objectPlacement.SpawnGameObject(currentWheelCategory.allBuildings[selectedItemIndex]);
        }
    }
}
