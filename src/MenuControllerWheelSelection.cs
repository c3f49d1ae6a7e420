/*
 * Drives the console building-selection wheel. Toggling flips the wheel panel and sets the HUD to
 * the opposite state. It hides the category label in full-screen mode and restores the previously
 * selected angle and item. Unlocked buildings are appended to one of three fixed wheel categories
 * before the wheel controller refreshes. The cost panel hides every costing slot, then fills one
 * free slot for each resource the selected building costs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuControllerWheelSelection : MonoBehaviour
{
    public List<Text> allTexts = new List<Text>();

    [Header("Dividers")]
    public List<Image> allDividers = new List<Image>();

    [Header("GeneralReferences")]
    public MenuController menuController;

    [Header("GameObjects")]
    public GameObject selectionWheelPanelGameObject;
    public GameObject selectionWheelPointerGameObject;
    [SerializeField]
    private GameObject selectionWheelCategoryObject;


    [Header("Texts")]
    public Text selectionWheelCategory;

    public List<GameObject> buildingSelectionCategoryHighlights = new List<GameObject>();
    public List<ConsoleBuildingSelectionItem> buildingConsoleSelectionItems = new List<ConsoleBuildingSelectionItem>();

    public List<ResourceCosting> selectedBuildingResources = new List<ResourceCosting>();

    [Header("Selected Building Information")]
    public GameObject consoleSelectedBuildingPanel;
    public Text selectedBuildingNameText;
    public Text selectedBuildingDescriptionText;

    public void ToggleSelectionPanel()
    {
        // The HUD receives the panel's state before the panel flips, so they always end opposite.
        // Opening an inactive panel sets the HUD to false and the panel to true.
        SceneReferenceController.SR.menuController.HUDCanvas.SetActive(selectionWheelPanelGameObject.gameObject.activeSelf);
        selectionWheelPanelGameObject.gameObject.SetActive(!selectionWheelPanelGameObject.gameObject.activeSelf);

        if (SceneReferenceController.SR.wheelSelectionController.isFullScreenSelectionScreen)
        {
            selectionWheelCategoryObject.SetActive(false);
        }
        else
        {
            selectionWheelCategoryObject.SetActive(true);
        }

        // The saved angle and item index are restored on every toggle, whether the panel opens or
        // closes.
        SceneReferenceController.SR.wheelSelectionController.currentSelectionAngle = SceneReferenceController.SR.wheelSelectionController.previousSelectedAngle;
        SceneReferenceController.SR.wheelSelectionController.selectedItemIndex = SceneReferenceController.SR.wheelSelectionController.previouslySelectedItemIndex;
    }

    public void ConsoleUpdateBuildingSelectionWheel(TechTreeUnlockItem item)
    {
        // Category slots are fixed: Population 0, Infrastructure 1, Genetics 4. Other categories
        // add nothing, but the refresh below still runs. The building and key lists are appended
        // together, so they stay aligned by index.
        if (item.buildingCategoryType == BuildingCategoryEnum.Infrastructure)
        {
            SceneReferenceController.SR.wheelSelectionController.allWheelCategories[1].allBuildings.Add(item.buildingType);
            SceneReferenceController.SR.wheelSelectionController.allWheelCategories[1].currentWheelSelectionCategoryLocalisationKeys.Add(item.buildingLocalisationKey);
        }
        else if (item.buildingCategoryType == BuildingCategoryEnum.Genetics)
        {
            SceneReferenceController.SR.wheelSelectionController.allWheelCategories[4].allBuildings.Add(item.buildingType);
            SceneReferenceController.SR.wheelSelectionController.allWheelCategories[4].currentWheelSelectionCategoryLocalisationKeys.Add(item.buildingLocalisationKey);
        }
        else if (item.buildingCategoryType == BuildingCategoryEnum.Population)
        {
             SceneReferenceController.SR.wheelSelectionController.allWheelCategories[0].allBuildings.Add(item.buildingType);
            SceneReferenceController.SR.wheelSelectionController.allWheelCategories[0].currentWheelSelectionCategoryLocalisationKeys.Add(item.buildingLocalisationKey);
        }

        SceneReferenceController.SR.wheelSelectionController.UpdateBuildingSelectionWheel();
    }

    public void ResetHighlights(List<ConsoleBuildingSelectionItem> listOfHighlights)
    {
        for (int i = 0; i < listOfHighlights.Count; i++)
        {
            listOfHighlights[i].selectionItemSharedButtonBehaviour.DeactivateAndUnlockHighlight();
            listOfHighlights[i].selectionItemLineDividerButtonBehaviour.DeactivateAndUnlockHighlight();
        }
    }

    public void SetUpConsoleBuildingCostUI(int index)
    {
        for (int i = 0; i < selectedBuildingResources.Count; i++)
        {
            selectedBuildingResources[i].gameObject.SetActive(false);
            selectedBuildingResources[i].gameObject.SetActive(false);
            selectedBuildingResources[i].gameObject.SetActive(false);
        }

        List<int> costList = new List<int>();

        // index chooses a building from the current wheel category. Its enum value is passed as an
        // int to get a cost list indexed by resource type.
        costList = SceneReferenceController.SR.buildingManager.GetBuildingCostList((int)SceneReferenceController.SR.wheelSelectionController.currentWheelCategory.allBuildings[index]);

        for (int i = 0; i < costList.Count; i++)
        {
            // Zero and negative costs are skipped. Each position i is cast to ResourceType, so a
            // list such as [0, 5, 0, 2] shows ResourceType 1 costing 5 and ResourceType 3 costing
            // 2.
            if (costList[i] > 0)
            {
                ResourceType resourceType = (ResourceType)i;
                SetUpResourceCosting(resourceType, costList[i]);
            }
        }
    }

    public void SetUpResourceCosting(ResourceType resourceType, int buildingCost)
    {
        // Fills the first inactive slot and returns. Once every slot is active, further costs are
        // not shown, so the number of costs displayed is limited by the slot count.
        for (int i = 0; i < selectedBuildingResources.Count; i++)
        {
            if (!selectedBuildingResources[i].gameObject.activeSelf)
            {
                selectedBuildingResources[i].gameObject.SetActive(true);
                selectedBuildingResources[i].UpdateCostUI(resourceType, buildingCost.ToString());
                return;
            }
        }
    }
}
