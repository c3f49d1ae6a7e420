/*
 * Holds the references for the tooltip panel. Simple text tooltips are passed straight to the
 * ToolTipManager. The input and output resource tooltips read the clicked building's production
 * module. They find that resource's prefab, localize its key into the header, and show the panel
 * only when the current tooltip type is resource. Hiding moves the anchor off screen, clears the
 * manager's current module and stops the panel following the mouse, which undoes what the show
 * methods set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuControllerToolTip : MonoBehaviour
{
    public MenuController menuController;
    public ToolTipManager toolTipManager;

    [SerializeField]
    [Header("UI Styling")]
    private Image[] uiFramesItems;
    [SerializeField]
    private Text[] uiTextItems;

    [Header("ToolTip")]
    public CanvasScaler tooltipCanvasScaler;
    [Header("Tool Tip(Possibly Deprecated)")]
    public float xOffset;
    public float yOffset;
    public ToolTipType tooltipType;

    public GameObject tooltip;
    public RectTransform tooltipParent;
    public RectTransform tooltipFrame;
    public RectTransform toolTipContent;
    public RectTransform tooltipContainer;
    public RectTransform toolTipAnchor;
    public RectTransform toolTipOffScreenPosition;
    public List<GameObject> toolTipTypeObjects;

    //ToolTip
    [Header("ToolTip")]
    public Text tooltipHeaderText;
    public Text toolTipHeaderAmountText;
    public GameObject toolTipContentArea;

    public GameObject tooltipInfoParentGameObject;
    public GameObject toolTipIcon;
    public GameObject toolTipResourceAmount;
    public GameObject ToolTipDescription;
    public GameObject gatheringRateObject;
    public GameObject gatheringRateText;

    public Text ToolTipDescriptionText;
    

    public bool tooltipPanelFollowMouse;


    [Header("Tool Tip Info Sprites")]
    public Sprite powerInfoSprite;
    public Sprite oxygenInfoSprite;
    public Sprite populationInfoSprite;
    public Sprite foodInfoSprite;
    public Sprite coalInfoSprite;
    public Sprite oilInfoSprite;
    public Sprite uraniumInfoSprite;
    public Sprite fuelInfoSprite;
    public Sprite eventDecisionSprite;
    public Sprite sciencePointSprite;
    public Sprite defaultSprite;
    public Sprite quartzGlassInfoSprite;
    public Sprite concreteInfoSprite;
    public Sprite steelInfoSprite;
    public Sprite aluminiumSprite;
    public Sprite copperInfoSprite;
    public Sprite leadInfoSprite;
    public Sprite ironInfoSprite;
    public Sprite timeInfoSprite;
    public Sprite crewRelations;
    public Sprite genomeSprite;



    public Text toolTipCurrentPopulationText;
    public Text toolTipMaxPopulationText;

    public Text toolTipTechTreeUpgradeText;

    public void SetToolTipType(int type)
    {
        // Casts the integer straight to the enum without a range check. An undefined value will
        // never equal ToolTipType.resource, so neither resource tooltip will appear.
        tooltipType = (ToolTipType)type;
    }

    public void ShowTooltip(string text)
    {
        toolTipManager.ActivateToolTipSimple(text);
    }

    public void ShowInputResourceTooltip()
    {
        // Either guard returns before anything is stored or shown, so a missing building or a
        // building without a production module leaves the tooltip unchanged.
        if (SceneReferenceController.SR.clickController.clickedBuildingModule == null) return;
        if (SceneReferenceController.SR.clickController.clickedBuildingModule.productionModule == null) return;

        // Looks up the input resource's index in the resource prefab list and takes that prefab's
        // localization key. The key is stored whatever the tooltip type is.
        toolTipText = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(
            SceneReferenceController.SR.clickController.clickedBuildingModule.productionModule.inputProductionResource, false)].localizationKey;

        // For any other tooltip type, the key is kept in toolTipText but the panel is not shown.
        if (tooltipType == ToolTipType.resource)
        {
            tooltipHeaderText.text = Assets.SimpleLocalization.LocalizationManager.Localize(toolTipText);
            tooltip.SetActive(true);
            toolTipContentArea.gameObject.SetActive(true);
            // Set here and cleared by HideTooltip.
            tooltipPanelFollowMouse = true;
        }
    }

    public void ShowOutputResourceTooltip()
    {
        if (SceneReferenceController.SR.clickController.clickedBuildingModule == null) return;
        if (SceneReferenceController.SR.clickController.clickedBuildingModule.productionModule == null) return;

        // The same lookup as the input tooltip, but it uses the module's output resource.
        toolTipText = 
            SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(
            SceneReferenceController.SR.clickController.clickedBuildingModule.productionModule.resource,false)].localizationKey;


        if (tooltipType == ToolTipType.resource)
        {
            tooltipHeaderText.text = Assets.SimpleLocalization.LocalizationManager.Localize(toolTipText);

            tooltip.SetActive(true);
            toolTipContentArea.gameObject.SetActive(true);

            tooltipPanelFollowMouse = true;
        }
    }

    /// <summary>
    /// Shared by both resource tooltip methods, so it holds the key from whichever one ran last.
    /// </summary>
    string toolTipText = "";

    public void UpdatePanelLocation(ToolTipModule toolTipModule)
    {
        // With a null module the anchor stays where it was.
        if (toolTipModule != null)
        {
            toolTipAnchor.transform.position = toolTipModule.toolTipPosition.transform.position;
        }
    }

    public void HideTooltip()
    {
        // Moves the anchor off screen as well as deactivating the panel, and clears the manager's
        // current module, so the manager no longer refers to the module that was last shown.
        toolTipAnchor.transform.position = toolTipOffScreenPosition.transform.position;

        toolTipManager.currentToolTipModule = null;
        tooltip.SetActive(false);
        tooltipPanelFollowMouse = false;
    }
}
