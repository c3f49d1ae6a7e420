/*
 * Builds and drives the game's hover tooltips on one shared panel, which every method reaches
 * through SceneReferenceController.SR.menuController.menuControllerToolTip. InitialiseToolTips
 * creates a ToolTip for many ToolTipID values, fills each with ordered ToolTipInfo rows, and
 * subscribes many rows and headers to change events on the game's managers. Description-style
 * Activate methods write only header and body text. ActivateToolTip instead looks up a registered
 * tooltip, fills the pooled toolTipInfoItems row by row, and then restyles frames and rows for
 * that ID in UpdateToolTipInfoItemsUI. currentToolTip is the shared state that every event
 * callback checks, so only the tooltip on screen writes to the panel; DeactivateToolTip clears it
 * and parks the panel off screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Initialise, from IInitialise, is the entry point. Every other public method assumes it has
/// already run, because they read rows, sprites and tooltip fields that only exist after it.
/// </summary>
public class ToolTipManager : MonoBehaviour, IInitialise
{
    /// <summary>
    /// ActivateToolTip and ActivateToolTipLargeDescription(int) receive plain ints and cast them to
    /// this enum, so these members use default positional numbering: Power is 0, Oxygen 1,
    /// Population 2 and Food 3. Inserting or reordering a member shifts the number of every later
    /// member and changes what an existing int caller opens.
    /// </summary>
    public enum ToolTipID
    {
        Power,
        Oxygen,
        Population,
        Food,
        Coal,
        Oil,
        Uranium,
        PoI,
        CrewRelations,
        EventDecisions,
        SciencePoints,
        BuildingDestroy,
        BuildingRepair,
        Cloning,
        CrewEfficiency,
        Genetic,
        QuartzGlass,
        Concrete,
        Steel,
        Copper,
        Aluminium,
        Lead,
        Iron,
        /// <summary>
        /// ActivateToolTipSimple and several description branches set currentToolTip from this ID.
        /// Those panels are plain text, so no row callback ever matches them.
        /// </summary>
        None,
        SubmarineInfo,
        CriticalCrew,
        RemoveCrew,
        AddCrew,
        NoOfAssignedSubs,
        CloningMutation,
        Uses,
        Lifespan,
        CloningLockedSlots,
        SubmarineDestroy,
        GenomeTypes,
        ChanceOfSuccess,
        attachmentModuleToDestroy,
        MarkedForRepair,

        // For Source specific hovers, E.G. Connected Pipes
        PowerBuildingSelection,
        OxygenBuildingSelection,
        CrewBuildingSelection,
        FaunaTrap
    }

    private enum ToolTipSprites
    {
        GeneralistSprite,
        ScientistSprite,
        EngineerSprite,
        ExplorerSprite,
        Genetics
    }

    /// <summary>
    /// Registry that GetToolTip searches in insertion order. If two entries share an id, the first
    /// one added wins. InitialiseToolTips appends to it and never clears it, so calling it twice
    /// leaves duplicates that the earlier entries shadow.
    /// </summary>
    public List<ToolTip> allTooltips = new List<ToolTip>();
    private Sprite toolTipPopulationSprite;
    private Sprite toolTipFoodSprite;

    /// <summary>
    /// The tooltip now on screen. UpdateToolTipInfo, UpdateFoodTooltip and UpdateHeader compare the
    /// event's sender with it and return on a mismatch, so background events for other tooltips
    /// never write into the panel. DeactivateToolTip sets it to null.
    /// </summary>
    public ToolTip currentToolTip;

    /// <summary>
    /// Passed to UpdatePanelLocation by CallUpdatePanelLocation. DeactivateToolTip resets it to
    /// null.
    /// </summary>
    public ToolTipModule currentToolTipModule;

    /// <summary>
    /// Set to true only at the end of LoadTooltips, after the UV-mode labels have been applied.
    /// </summary>
    public bool isLoaded;
    /// <summary>
    /// Pooled UI rows, indexed the same way as the shown tooltip's toolTipinfos: row i of the data
    /// is always drawn in item i. The pool must hold at least as many items as the longest row list
    /// in use (seven for Population and SubmarineInfo), or the indexing loops throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public List<ToolTipInfoUIItem> toolTipInfoItems = new List<ToolTipInfoUIItem>();

    private List<Resource> resources = new List<Resource>();

    // All ToolTip items that can change colour etc
    [Header("Frames and BG")]
    public Image[] uiFramesItems;

    // All Text items that can change colour
    [Header("Text")]
    [SerializeField] Text[] uiTextItems;

    // POWER
    [Header("Power")] private ToolTipInfo powerOutputToolTipInfo;

    private ToolTipInfo powerDemandToolTipInfo;
    private ToolTipInfo powerGridSurplusToolTipInfo;
    private ToolTipInfo powerGridCountToolTipInfo;
    private ToolTipInfo fuelRateOfConsumptionToolTipInfo;
    public ToolTipInfo fuelDaysRemainingToolTipInfo;

    // OXYGEN
    [Header("Oxygen")] private ToolTipInfo oxygenOutputToolTipInfo;
    private ToolTipInfo oxygenDemandToolTipInfo;
    private ToolTipInfo oxygenGridNumberToolTipInfo;
    private ToolTipInfo oxygenGridsRunningDeficitToolTipInfo;
    private ToolTipInfo oxygenGridsWithLowAirQualityToolTipInfo;
    private ToolTipInfo oxygenGridsWithPoorAirQualityToolTipInfo;


    // POPULATION
    [Header("Population")] private ToolTipInfo unemployedCrewToolTipInfo;
    private ToolTipInfo employedCrewToolTipInfo;
    private ToolTipInfo injuredCrewToolTipInfo;
    private ToolTipInfo generalistCrewToolTipInfo;
    private ToolTipInfo scientistCrewToolTipInfo;
    private ToolTipInfo engineerCrewToolTipInfo;
    private ToolTipInfo worshiperCrewToolTipInfo;
    private ToolTipInfo explorerCrewToolTipInfo;


    // FOOD
    [Header("Food")] private ToolTipInfo highQualityFoodInfo;
    private ToolTipInfo lowQualityFoodInfo;
    private ToolTipInfo highQualityFoodProducedPerDayToolTipInfo;
    private ToolTipInfo lowQualityFoodProducedPerDayToolTipInfo;
    private ToolTipInfo foodAtePerDayToolTipInfo;
    private ToolTipInfo foodDaysRemainingTipInfo;


    // SCIENCE POINTS
    [Header("Science Points")] private ToolTipInfo scienceGeneratedPerDayInfo;
    private ToolTipInfo noOfLabs;

    // COAL
    [Header("Coal")] private ToolTipInfo coalRateOfConsumptionToolTipInfo;
    public ToolTipInfo coalDaysRemainingToolTipInfo;

    // OIL
    [Header("Oil")] private ToolTipInfo oilRateOfConsumptionToolTipInfo;
    public ToolTipInfo oilDaysRemainingToolTipInfo;

    // URANIUM
    [Header("Uranium")] private ToolTipInfo uraniumRateOfConsumptionToolTipInfo;
    public ToolTipInfo uraniumDaysRemainingToolTipInfo;

    // FUEL DEFAULT
    [Header("Fuel Default")] private ToolTipInfo dailyGatheringRateFuel;
    /// <summary>
    /// Like dailyGatheringRateFuel, this field is reassigned for coal, oil and uranium in turn.
    /// After initialisation it points at the uranium row; the coal and oil rows stay reachable only
    /// through their tooltips' lists.
    /// </summary>
    private ToolTipInfo extractorReservesFuel;

    // NORMAL RESOURCES
    [Header("Resources")] private ToolTipInfo supplyRate;
    /// <summary>
    /// Reassigned once per building material in InitialiseToolTips, so afterwards it holds Iron's
    /// row. Each material's own row lives only in that tooltip's toolTipinfos.
    /// </summary>
    private ToolTipInfo dailyGatheringRate;
    private ToolTipInfo largeDepositsResource;
    private ToolTipInfo resourceManufactured;

    // IRON SPECIFIC
    [Header("Iron Specific")] private ToolTipInfo ironFunction;
    private ToolTipInfo useAlloyFurnace;
    /// <summary>
    /// Last value stored by GetGatheringRate. InitialiseToolTips copies it into the first row of
    /// several tooltips, and UpdateToolTipInfoItemsUI writes it into the first UI item for fuels
    /// and materials. The number shown is therefore whatever rate was computed last, whatever
    /// resource it was for.
    /// </summary>
    private int gatheringRate;

    // GENOME
    [Header("Genome Types")] private ToolTipInfo generalistTypeToolTipInfo;
    private ToolTipInfo scientistTypeToolTipInfo;
    private ToolTipInfo engineerTypeToolTipInfo;
    private ToolTipInfo explorerTypeToolTipInfo;

    #region TOOL TIPS

    /// <summary>
    /// Kept as fields so the update methods can clear and refill a tooltip's rows directly, without
    /// searching allTooltips.
    /// </summary>
    private ToolTip tooltipPower;
    private ToolTip tooltipOxygen;
    private ToolTip tooltipPopulation;
    private ToolTip tooltipFood;
    private ToolTip tooltipSciencePoints;
    private ToolTip toolTipCoal;
    private ToolTip toolTipOil;
    private ToolTip toolTipUranium;
    private ToolTip toolTipPointOfInterest;
    private ToolTip toolTipCrewRelations;
    private ToolTip toolTipEventDecisions;
    private ToolTip toolTipBuildingRepair;
    private ToolTip toolTipBuildingDestroy;
    private ToolTip toolTipSubmarineDestroy;
    private ToolTip toolTipGeneticInstability;
    private ToolTip toolTipCloningCapacity;
    private ToolTip toolTipCrewEfficiency;
    private ToolTip toolTipQuartzGlass;
    private ToolTip toolTipConcrete;
    private ToolTip toolTipSteel;
    private ToolTip toolTipCopper;
    private ToolTip toolTipAluminium;
    private ToolTip toolTipLead;
    private ToolTip toolTipIron;
    private ToolTip toolTipSubmarineInfo;
    private ToolTip toolTipGenomeTypes;
    private ToolTip tooltipUVMode;
    private ToolTip tooltipAttachmentToDestroy;

    #endregion

    // TOOLTIP UI ITEMS SECTION

    [Header("ToolTip")] public Text tooltipHeaderText;

    public Text toolTipHeaderAmountText;

    public GameObject toolTipContentArea;

    public GameObject tooltipInfoParentGameObject;

    public GameObject toolTipIcon;

    // used for placement of the image as it can get in the way
    public GameObject toolTipResourceAmount;

    public bool tooltipPanelFollowMouse;

    #region INIT

    /// <summary>
    /// The order matters. InitialiseToolTips creates the ToolTipInfo objects that
    /// SetInfoItemSprites assigns sprites to, and LoadTooltips then rewrites the fuel consumption
    /// labels on those same objects. Running either later call first would hit null fields. The
    /// isLoaded parameter is not read here.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        InitialiseToolTips();
        //Set ToolTip Sprites
        SetInfoItemSprites();
        LoadTooltips();
    }

    /// <summary>
    /// Copies sprites from the menu tooltip controller onto individual rows and caches the
    /// population and food sprites. Later styling reads them back: for example the Power and fuel
    /// branches of UpdateToolTipInfoItemsUI use powerOutputToolTipInfo.infoSprite and
    /// coalDaysRemainingToolTipInfo.infoSprite as header icons. Rows not listed here keep the
    /// sprite their constructor gave them.
    /// </summary>
    public void SetInfoItemSprites()
    {
        powerOutputToolTipInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .powerInfoSprite;
        powerDemandToolTipInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .powerInfoSprite;
        oxygenOutputToolTipInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .oxygenInfoSprite;
        oxygenDemandToolTipInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .oxygenInfoSprite;
        // Cached separately because the Population branch of UpdateToolTipInfoItemsUI puts this
        // sprite on every population row icon, not only on the rows assigned here.
        toolTipPopulationSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .populationInfoSprite;
        unemployedCrewToolTipInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .populationInfoSprite;
        employedCrewToolTipInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .populationInfoSprite;
        highQualityFoodInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .foodInfoSprite;
        lowQualityFoodInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .foodInfoSprite;
        scienceGeneratedPerDayInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .sciencePointSprite;
        coalDaysRemainingToolTipInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .coalInfoSprite;
        coalRateOfConsumptionToolTipInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .coalInfoSprite;
        oilDaysRemainingToolTipInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .oilInfoSprite;
        oilRateOfConsumptionToolTipInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .oilInfoSprite;
        uraniumDaysRemainingToolTipInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .uraniumInfoSprite;
        uraniumRateOfConsumptionToolTipInfo.infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip
            .uraniumInfoSprite;
        // Cached for the Food branch, which uses it for both the header icon and every food row
        // icon.
        toolTipFoodSprite = SceneReferenceController.SR.menuController.menuControllerToolTip.foodInfoSprite;
    }

    #endregion

    #region TOOLTIP

    /// <summary>
    /// Linear FirstOrDefault over allTooltips, so an id with no registered tooltip returns null.
    /// ActivateToolTip dereferences the result straight away, so it needs a registered id.
    /// </summary>
    public ToolTip GetToolTip(ToolTipID toolTipID)
    {
        return allTooltips.FirstOrDefault(x => x.id == toolTipID);
    }

    /// <summary>
    /// Shows one of five fixed fauna-trap explanations as a text-only panel. Unlike the other
    /// description methods, it does not touch currentToolTip, which keeps whatever the previous
    /// activation set.
    /// </summary>
    public void ActivateToolTipFaunaTrap(int tooltip)
    {           
        
        // Both switches map the same index to a matching header key and body key; for example 2
        // selects the rarity header and the rarity body. Any value outside 0–4 takes the
        // empty-string arm, and that empty key is still passed to Localize below.
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
            tooltip switch
            {
                0 => "_FaunaTrapBaitHeader",
                1 => "_FaunaTrapPopulationHeader",
                2 => "_FaunaTrapRarityHeader",
                3 => "_FaunaTrapGenomeAttributesHeader",
                4 => "_FaunaTrapPopulationPercentageHeader",
                _ => "",
            };

        SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
            tooltip switch
            {
                0 => "_FaunaTrapBaitBody",
                1 => "_FaunaTrapPopulationBody",
                2 => "_FaunaTrapRarityBody",
                3 => "_FaunaTrapGenomeAttributesBody",
                4 => "_FaunaTrapPopulationPercentageBody",
                _ => "",
            };

        // The switches above store raw keys in the text fields, and these two lines replace each
        // key with its localized string in place. The key must be written before these lines run.
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
            LocalizationManager.Localize(SceneReferenceController.SR.menuController.menuControllerToolTip
                .tooltipHeaderText.text);
        SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
            LocalizationManager.Localize(SceneReferenceController.SR.menuController.menuControllerToolTip
                .ToolTipDescriptionText.text);

        // Switches the panel to description mode: the row content and the header amount and icon
        // are hidden, the description block is shown, and the panel is made active.
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipContent.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescription.gameObject.SetActive(true);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipHeaderAmountText.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipIcon.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltip.SetActive(true);
        // Turned off on every activation path in this class, so the panel is placed once by
        // CallUpdatePanelLocation rather than following the cursor.
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipPanelFollowMouse = false;
        //greyed out
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipContent.gameObject.SetActive(false);
        // Frames 1 and 2 go grey and the header text goes white, the neutral style the description
        // panels share. Frame 3 and the icon slot keep whatever colour the last styled tooltip
        // left.
        uiFramesItems[1].color = Color.grey;
        uiTextItems[0].color = Color.white;
        uiFramesItems[2].color = Color.grey;
        
        // ForceRebuildLayoutImmediate recomputes the panel's sizes this frame, so the rebuild
        // comes before the position update that follows.
        UpdateLayoutGroups();
        CallUpdatePanelLocation();
    }

    /// <summary>
    /// Shows a caller-supplied localization key as the body under a fixed critical-crew header.
    /// </summary>
    public void ActivateToolTipCriticalCrew(string tooltip)
    {
        // Whatever GetToolTip returns here becomes the shown tooltip. Row and header events for
        // any other tooltip then fail the sender check and stop writing to the panel while this
        // text is up.
        currentToolTip = GetToolTip(ToolTipID.CriticalCrew);
        SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
            LocalizationManager.Localize(tooltip);
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
            LocalizationManager.Localize("_CriticalCrewHeaderTextToolTip");
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipContent.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescription.gameObject.SetActive(true);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipHeaderAmountText.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipIcon.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltip.SetActive(true);
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipPanelFollowMouse = false;
        //greyed out
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipContent.gameObject.SetActive(false);
        uiFramesItems[1].color = Color.grey;
        uiTextItems[0].color = Color.white;
        uiFramesItems[2].color = Color.grey;
        UpdateLayoutGroups();
        CallUpdatePanelLocation();
    }

    /// <summary>
    /// Same as ActivateToolTipCriticalCrew, except the caller supplies both the header key and the
    /// body key. It also reuses the CriticalCrew id for currentToolTip.
    /// </summary>
    public void ActivateToolTipLargeDescription(string tooltip, string header)
    {
        currentToolTip = GetToolTip(ToolTipID.CriticalCrew);
        SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
            LocalizationManager.Localize(tooltip);
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
            LocalizationManager.Localize(header);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipContent.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescription.gameObject.SetActive(true);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipHeaderAmountText.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipIcon.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltip.SetActive(true);
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipPanelFollowMouse = false;
        //greyed out
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipContent.gameObject.SetActive(false);
        uiFramesItems[1].color = Color.grey;
        uiTextItems[0].color = Color.white;
        uiFramesItems[2].color = Color.grey;
        UpdateLayoutGroups();
        CallUpdatePanelLocation();
    }

    /// <summary>
    /// Description panels chosen by a ToolTipID passed as an int, for callers such as UI events
    /// that can only pass integers. Each branch sets the header and body text. An id that matches
    /// no branch leaves the previous text and currentToolTip unchanged but still runs the shared
    /// panel setup below.
    /// </summary>
    public void ActivateToolTipLargeDescription(int ID)
    {
        // The cast performs no range check: an int with no matching member becomes an unnamed enum
        // value and matches no branch.
        var possibleID = (ToolTipID) ID;

        if (possibleID == ToolTipID.RemoveCrew)
        {
            currentToolTip = GetToolTip(ToolTipID.RemoveCrew);
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
                LocalizationManager.Localize("_RemoveCrewToolTipHeader");
            SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
                LocalizationManager.Localize("_RemoveCrewToolTipBody");
        }
        else if (possibleID == ToolTipID.AddCrew)
        {
            currentToolTip = GetToolTip(ToolTipID.AddCrew);
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
                LocalizationManager.Localize("_AddCrewToolTipHeader");
            SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
                LocalizationManager.Localize("_AddCrewToolTipBody");
        }
        else if (possibleID == ToolTipID.NoOfAssignedSubs)
        {
            currentToolTip = GetToolTip(ToolTipID.NoOfAssignedSubs);
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
                LocalizationManager.Localize("_NoOfAssignedSubsHeaderToolTip");
            SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
                LocalizationManager.Localize("_NoOfAssignedSubsBodyToolTip");
        }
        else if (possibleID == ToolTipID.CloningMutation)
        {
            // The cloning-screen hovers (mutation, uses, lifespan, locked slots, chance of
            // success) and the later branches all use None as the current tooltip, because their
            // text is fixed and no row events belong to them.
            currentToolTip = GetToolTip(ToolTipID.None);
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
                LocalizationManager.Localize("_MutationHeaderHover");
            SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
                LocalizationManager.Localize("_MutationHover");
        }
        else if (possibleID == ToolTipID.Uses)
        {
            currentToolTip = GetToolTip(ToolTipID.None);
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
                LocalizationManager.Localize("_UsesHeaderHover");
            SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
                LocalizationManager.Localize("_UsesBodyHover");
        }
        else if (possibleID == ToolTipID.Lifespan)
        {
            currentToolTip = GetToolTip(ToolTipID.None);
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
                LocalizationManager.Localize("_LifespanHeaderHover");
            SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
                LocalizationManager.Localize("_LifespanBodyHover");
        }
        else if (possibleID == ToolTipID.CloningLockedSlots)
        {
            currentToolTip = GetToolTip(ToolTipID.None);
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
                LocalizationManager.Localize("_CloningLockedSlotsHeader");
            SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
                LocalizationManager.Localize("_CloningLockedSlotsBody");
        }
        else if (possibleID == ToolTipID.ChanceOfSuccess)
        {
            currentToolTip = GetToolTip(ToolTipID.None);
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
                "Chance of Success";
            SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
                "This is the percentage chance of a successful clone";
        }
        else if (possibleID == ToolTipID.MarkedForRepair)
        {
            currentToolTip = GetToolTip(ToolTipID.None);
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
                "Marked for Repair";
            SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
                "This building has been marked for repair and added to the construction submarine's queue.";
        }
        else if (possibleID == ToolTipID.PowerBuildingSelection)
        {
            currentToolTip = GetToolTip(ToolTipID.None);
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
                "Building Power";
            SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
                "Information about the building's current Power Grid and the amount of Power provided to it.";
        }
        else if (possibleID == ToolTipID.OxygenBuildingSelection)
        {
            currentToolTip = GetToolTip(ToolTipID.None);
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
                "Building O2";
            SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
                "Information about the building's current O2 Grid and the amount of Oxygen being provided to it. Also included is information about the buildings affect on Air Quality";
        }
        else if (possibleID == ToolTipID.CrewBuildingSelection)
        {
            currentToolTip = GetToolTip(ToolTipID.None);
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
                "Building Crew";
            SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescriptionText.text =
                "Information about who currently inhabits this building, either working or living depending on the building category.";
        }

        // Shared tail for every branch: the same description-mode setup as the other text panels.
        // Here the position is updated before the layout rebuild, the reverse of the string
        // overloads.
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipContent.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescription.gameObject.SetActive(true);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipHeaderAmountText.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipIcon.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltip.SetActive(true);
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipPanelFollowMouse = false;

        //greyed out
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipContent.gameObject.SetActive(false);
        uiFramesItems[1].color = Color.grey;
        uiTextItems[0].color = Color.white;
        uiFramesItems[2].color = Color.grey;
        CallUpdatePanelLocation();
        UpdateLayoutGroups();
    }

    /// <summary>
    /// Header-only panel. The key is localized into the header, and the description block, amount,
    /// icon and row content are all hidden, so only the header line remains.
    /// </summary>
    public void ActivateToolTipSimple(string toolTip)
    {
        currentToolTip = GetToolTip(ToolTipID.None);
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
            LocalizationManager.Localize(toolTip);
        SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescription.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipHeaderAmountText.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipIcon.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltip.SetActive(true);
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipPanelFollowMouse = false;

        //greyed out
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipContent.gameObject.SetActive(false);
        uiFramesItems[1].color = Color.grey;
        uiTextItems[0].color = Color.white;
        uiFramesItems[2].color = Color.grey;
        CallUpdatePanelLocation();
        UpdateLayoutGroups();
    }

    /// <summary>
    /// Main entry for data tooltips. It shows the panel in row mode, rebuilds the row lists of the
    /// dynamic tooltips, looks up the registered tooltip, writes its header, fills the pooled rows
    /// and finally styles everything for the id. The id must belong to a tooltip in allTooltips, or
    /// currentToolTip is null and reading its header throws.
    /// </summary>
    public void ActivateToolTip(int id)
    {
        var possibleID = (ToolTipID) id;
        // The content area is enabled and the description block hidden, the reverse of the
        // description panels. This is what switches a panel previously left in text mode back to
        // rows.
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltip.SetActive(true);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipContentArea.SetActive(true);
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipPanelFollowMouse = false;
        SceneReferenceController.SR.menuController.menuControllerToolTip.ToolTipDescription.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipIcon.SetActive(true);


        // Only the stock-style tooltips (materials, fuels, food and population) show the number
        // beside the header. Every other id hides it, so a value left by a previous tooltip cannot
        // linger.
        if (possibleID == ToolTipID.Steel || possibleID == ToolTipID.Concrete ||
            possibleID == ToolTipID.QuartzGlass || possibleID == ToolTipID.Aluminium ||
            possibleID == ToolTipID.Iron || possibleID == ToolTipID.Lead || possibleID == ToolTipID.Copper ||
            possibleID == ToolTipID.Coal ||
            possibleID == ToolTipID.Oil || possibleID == ToolTipID.Uranium ||
            possibleID == ToolTipID.Food || possibleID == ToolTipID.Population)
        {
            SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipHeaderAmountText.gameObject.SetActive(true);
        }
        else
        {
            SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipHeaderAmountText.gameObject.SetActive(false);
        }

        // These rebuild the row lists of the dynamic tooltips before currentToolTip is looked up,
        // so the row-count test below sees fresh rows. UpdateToolTipInfoItemsUI calls the same
        // methods again when it styles the panel.
        if (possibleID == ToolTipID.CrewRelations)
        {
            UpdateCrewRelationsToolTip();
        }

        if (possibleID == ToolTipID.EventDecisions)
        {
            UpdateCurrentDisplayedEventDecisionAffectors();
        }

        if (possibleID == ToolTipID.BuildingRepair)
        {
            UpdateBuildingRepairToolTip();
        }

        if (possibleID == ToolTipID.BuildingDestroy)
        {
            UpdateClickableObjectDestroyToolTip(ToolTipID.BuildingDestroy);
        }

        if (possibleID == ToolTipID.SubmarineDestroy)
        {
            UpdateClickableObjectDestroyToolTip(ToolTipID.SubmarineDestroy);
        }

        if (possibleID == ToolTipID.attachmentModuleToDestroy)
        {
            UpdateClickableObjectDestroyToolTip(ToolTipID.attachmentModuleToDestroy);
        }

        if (possibleID == ToolTipID.Cloning)
        {
            ShowCloningCapacity();
        }

        // Must come after the rebuilds above and before UpdateHeader, which writes only when its
        // argument equals currentToolTip.
        currentToolTip = GetToolTip(possibleID);
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipHeaderText.text =
            LocalizationManager.Localize(currentToolTip.header);

        // Writes the header amount text. For Population, the styling pass later overwrites it with
        // the live crew count.
        UpdateHeader(currentToolTip);

        // Hides every pooled row first. UpdateToolTipInfo then re-enables only as many rows as the
        // new tooltip has, so switching from Population's seven rows to Power's four leaves items
        // 4–6 hidden.
        for (int i = 0; i < toolTipInfoItems.Count; i++)
        {
            toolTipInfoItems[i].gameObject.SetActive(false);
        }

        // Tooltips with no rows, such as PoI or an empty crew-relations list, hide the row
        // container and only reposition the panel. The else branch repositions inside
        // UpdateToolTipInfo instead.
        if (currentToolTip.toolTipinfos.Count <= 0)
        {
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipInfoParentGameObject.SetActive(false);
            CallUpdatePanelLocation();
        }
        else
        {
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipInfoParentGameObject.SetActive(true);
            UpdateToolTipInfo(possibleID);
        }

        UpdateLayoutGroups();
    }

    /// <summary>
    /// Fills the pooled UI rows from currentToolTip's rows: each row's sprite, its localized label
    /// and its amount. It then positions the panel and hands off to UpdateToolTipInfoItemsUI for
    /// colours. The id argument only selects the styling; the data always comes from
    /// currentToolTip.
    /// </summary>
    public void UpdateToolTipInfo(ToolTipID id)
    {
        // Guards against an activation whose lookup returned null, and against calls made after
        // DeactivateToolTip.
        if (currentToolTip == null)
        {
            return;
        }

        // Row text is stored as a localization key and localized here on every display, so a key
        // changed while hidden, for example by UVModeTooltips, shows up on the next activation.
        for (int i = 0; i < currentToolTip.toolTipinfos.Count; i++)
        {
            // Food rows 0 and 1 are the stored high- and low-quality food amounts, read against
            // the same storage slots 18 and 1 that InitialiseToolTips uses for them. Only those
            // two rows show a capacity; the per-day and days-remaining rows show a bare number.
            if (currentToolTip.id == ToolTipID.Food)
            {
                if (i == 0)
                {
                    toolTipInfoItems[i].gameObject.SetActive(true);
                    toolTipInfoItems[i].image.sprite = currentToolTip.toolTipinfos[i].infoSprite;
                    toolTipInfoItems[i].infoText.text = LocalizationManager.Localize(currentToolTip.toolTipinfos[i].text);
                    // For example, an amount of 40 against a capacity of 100 gives "40/100".
                    // UpdateFoodTooltip produces the same format when the amount later changes.
                    toolTipInfoItems[i].infoAmount.text =
                        $"{currentToolTip.toolTipinfos[i].amount}/{SceneReferenceController.SR.resourceController.allResourcesMaxStorage[18]}";
                }
                else if (i == 1)
                {
                    toolTipInfoItems[i].gameObject.SetActive(true);
                    toolTipInfoItems[i].image.sprite = currentToolTip.toolTipinfos[i].infoSprite;
                    toolTipInfoItems[i].infoText.text = LocalizationManager.Localize(currentToolTip.toolTipinfos[i].text);
                    toolTipInfoItems[i].infoAmount.text =
                        $"{currentToolTip.toolTipinfos[i].amount}/{SceneReferenceController.SR.resourceController.allResourcesMaxStorage[1]}";
                }
                else
                {
                    toolTipInfoItems[i].gameObject.SetActive(true);
                    toolTipInfoItems[i].image.sprite = currentToolTip.toolTipinfos[i].infoSprite;
                    toolTipInfoItems[i].infoText.text = LocalizationManager.Localize(currentToolTip.toolTipinfos[i].text);
                    toolTipInfoItems[i].infoAmount.text = currentToolTip.toolTipinfos[i].amount.ToString();
                }
            }
            else
            {
                toolTipInfoItems[i].gameObject.SetActive(true);
                toolTipInfoItems[i].image.sprite = currentToolTip.toolTipinfos[i].infoSprite;
                toolTipInfoItems[i].infoText.text = LocalizationManager.Localize(currentToolTip.toolTipinfos[i].text);
                toolTipInfoItems[i].infoAmount.text = currentToolTip.toolTipinfos[i].amount.ToString();
            }
        }

        // Positioning happens after the rows are enabled, so placement works from the rows
        // actually visible. Styling follows and ends with its own layout rebuild.
        CallUpdatePanelLocation();
        UpdateToolTipInfoItemsUI(id);
    }

    #region Update ToolTip UI

    /// <summary>
    /// Applies per-id colours and sprites to the frame (uiFramesItems 1–3 tints, slot 4 icon
    /// sprite), the header text (uiTextItems[0]) and each pooled row's four images and two texts.
    /// Cases for the dynamic tooltips delegate to their update methods, which style as they
    /// rebuild.
    /// </summary>
    public void UpdateToolTipInfoItemsUI(ToolTipID id)
    {
        // The submarine-destroy warning rows and the submarine heading row set their label to
        // centred. Resetting every row to left-aligned first stops that alignment carrying into
        // the next tooltip.
        for (int i = 0; i < toolTipInfoItems.Count; i++)
        {
            toolTipInfoItems[i].infoText.alignment = TMPro.TextAlignmentOptions.Left;
        }

        switch (id)
        {
            // Power rows are, in InitialiseToolTips order, 0 output, 1 demand, 2 grid surplus and
            // 3 grid count. Rows 1 and 3 get yellow text on black, row 2 gets pale text on dark
            // yellow, and row 0 (the else arm) gets black text on a yellow fill.
            case ToolTipID.Power:

                uiFramesItems[1].color = Color.grey;
                uiFramesItems[2].color = Color.grey;
                uiFramesItems[3].color = Color.grey;

                uiFramesItems[4].sprite = powerOutputToolTipInfo.infoSprite;
                uiFramesItems[4].color = Color.white;

                uiTextItems[0].color = Color.white;

                for (int i = 0; i < currentToolTip.toolTipinfos.Count; i++)
                {
                    if (i == 1 || i == 3)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.DarkPowerYellow);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = powerOutputToolTipInfo.infoSprite;
                        toolTipInfoItems[i].toolTipItemImageItem[3].color =
                            UIStyle.Instance.GetColour(UIColours.PowerYellow);
                        toolTipInfoItems[i].toolTipTextItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.PowerYellow);
                        toolTipInfoItems[i].toolTipTextItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.PowerYellow);
                    }
                    else if (i == 2)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.DarkPowerYellow);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.DarkPowerYellow);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color =
                            UIStyle.Instance.GetColour(UIColours.DarkPowerYellow);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = powerOutputToolTipInfo.infoSprite;
                        toolTipInfoItems[i].toolTipItemImageItem[3].color =
                            UIStyle.Instance.GetColour(UIColours.PowerYellow);
                        toolTipInfoItems[i].toolTipTextItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.DAFFEA);
                        toolTipInfoItems[i].toolTipTextItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.DAFFEA);
                    }
                    else
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.PowerYellow);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.PowerYellow);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color =
                            UIStyle.Instance.GetColour(UIColours.PowerYellow);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = powerOutputToolTipInfo.infoSprite;
                        toolTipInfoItems[i].toolTipItemImageItem[3].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                    }
                }

                break;
            // Oxygen rows are 0 output, 1 demand, 2 grid count, 3 low air quality and 4 poor air
            // quality. Row 1 gets blue text on black, row 2 pale text on dark blue, and rows 0, 3
            // and 4 black text on a blue fill.
            case ToolTipID.Oxygen:
                uiFramesItems[1].color = Color.grey;
                uiFramesItems[2].color = Color.grey;
                uiFramesItems[3].color = Color.grey;

                uiFramesItems[4].sprite = oxygenOutputToolTipInfo.infoSprite;
                uiFramesItems[4].color = Color.white;
                uiTextItems[0].color = Color.white;

                for (int i = 0; i < currentToolTip.toolTipinfos.Count; i++)
                {
                    if (i == 1)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.DarkBlue);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = oxygenOutputToolTipInfo.infoSprite;
                        toolTipInfoItems[i].toolTipItemImageItem[3].color =
                            UIStyle.Instance.GetColour(UIColours.DarkBlue);
                        toolTipInfoItems[i].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.Blue);
                        toolTipInfoItems[i].toolTipTextItem[1].color = UIStyle.Instance.GetColour(UIColours.Blue);
                    }
                    else if (i == 2)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.DarkBlue);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.DarkBlue);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color =
                            UIStyle.Instance.GetColour(UIColours.DarkBlue);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = oxygenOutputToolTipInfo.infoSprite;
                        toolTipInfoItems[i].toolTipItemImageItem[3].color = UIStyle.Instance.GetColour(UIColours.Blue);
                        toolTipInfoItems[i].toolTipTextItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.DAFFEA);
                        toolTipInfoItems[i].toolTipTextItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.DAFFEA);
                    }
                    else
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color = UIStyle.Instance.GetColour(UIColours.Blue);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color = UIStyle.Instance.GetColour(UIColours.Blue);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color = UIStyle.Instance.GetColour(UIColours.Blue);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = oxygenOutputToolTipInfo.infoSprite;
                        toolTipInfoItems[i].toolTipItemImageItem[3].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[1].color = UIStyle.Instance.GetColour(UIColours.Black);
                    }
                }

                break;
            // Population uses a purple frame with a black icon and black header text, in contrast
            // to the white-on-grey neutral style.
            case ToolTipID.Population:
                uiFramesItems[1].color = UIStyle.Instance.GetColour(UIColours.Purple);
                uiFramesItems[2].color = UIStyle.Instance.GetColour(UIColours.Purple);
                uiFramesItems[3].color = UIStyle.Instance.GetColour(UIColours.Purple);

                uiFramesItems[4].sprite = employedCrewToolTipInfo.infoSprite;
                uiFramesItems[4].color = Color.black;
                // Overwrites the header amount that UpdateHeader wrote moments earlier, so on
                // activation the header shows allCrew.Count rather than the stored headerAmount
                // string.
                SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipHeaderAmountText.text =
                    SceneReferenceController.SR.crewManager.allCrew.Count.ToString();
                uiTextItems[0].color = Color.black;
                // Row order from InitialiseToolTips is 0 employed, 1 unemployed, 2 generalist, 3
                // scientist, 4 engineer, 5 explorer and 6 injured. Row 6 is the only red one. Rows
                // 1 and 5 fall to the else arm and share the grey style with row 0.
                for (int i = 0; i < currentToolTip.toolTipinfos.Count; i++)
                {
                    if (i == 0)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.Grey);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = toolTipPopulationSprite;
                        toolTipInfoItems[i].toolTipItemImageItem[3].color =
                            UIStyle.Instance.GetColour(UIColours.DAFFEA);
                        toolTipInfoItems[i].toolTipTextItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.DAFFEA);
                        toolTipInfoItems[i].toolTipTextItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.DAFFEA);
                    }
                    else if (i == 2)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.DAFFEA);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.DAFFEA);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color =
                            UIStyle.Instance.GetColour(UIColours.DAFFEA);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = toolTipPopulationSprite;
                        toolTipInfoItems[i].toolTipItemImageItem[3].color = Color.black;
                        toolTipInfoItems[i].toolTipTextItem[0].color = Color.black;
                        toolTipInfoItems[i].toolTipTextItem[1].color = Color.black;
                    }
                    else if (i == 3)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.Turquoise);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.Turquoise);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color =
                            UIStyle.Instance.GetColour(UIColours.Turquoise);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = toolTipPopulationSprite;
                        toolTipInfoItems[i].toolTipItemImageItem[3].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                    }
                    else if (i == 4)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color = UIStyle.Instance.GetColour(UIColours.Blue);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color = UIStyle.Instance.GetColour(UIColours.Blue);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color = UIStyle.Instance.GetColour(UIColours.Blue);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = toolTipPopulationSprite;
                        toolTipInfoItems[i].toolTipItemImageItem[3].color = Color.black;
                        toolTipInfoItems[i].toolTipTextItem[0].color = Color.black;
                        toolTipInfoItems[i].toolTipTextItem[1].color = Color.black;
                    }
                    else if (i == 6)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.DarkRed);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.DarkRed);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color =
                            UIStyle.Instance.GetColour(UIColours.DarkRed);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = toolTipPopulationSprite;
                        toolTipInfoItems[i].toolTipItemImageItem[3].color = UIStyle.Instance.GetColour(UIColours.Red);
                        toolTipInfoItems[i].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.Red);
                        toolTipInfoItems[i].toolTipTextItem[1].color = UIStyle.Instance.GetColour(UIColours.Red);
                    }
                    else
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color = UIStyle.Instance.GetColour(UIColours.Grey);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color = UIStyle.Instance.GetColour(UIColours.Grey);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color = UIStyle.Instance.GetColour(UIColours.Grey);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = toolTipPopulationSprite;
                        toolTipInfoItems[i].toolTipItemImageItem[3].color =
                            UIStyle.Instance.GetColour(UIColours.DAFFEA);
                        toolTipInfoItems[i].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                        toolTipInfoItems[i].toolTipTextItem[1].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                    }
                }

                // Runs after UpdateToolTipInfo has enabled every row, and hides any population row
                // whose count is exactly zero. With no injured crew, for example, item 6
                // disappears. It reads tooltipPopulation directly, which here is the same object
                // as currentToolTip.
                for (int i = 0; i < tooltipPopulation.toolTipinfos.Count; i++)
                {
                    if (tooltipPopulation.toolTipinfos[i].amount == 0)
                    {
                        toolTipInfoItems[i].gameObject.SetActive(false);
                    }
                }

                break;
            // Every food row gets the same green styling and the cached food sprite. The amount
            // formats differ only in UpdateToolTipInfo.
            case ToolTipID.Food:
                uiFramesItems[1].color = UIStyle.Instance.GetColour(UIColours.Green);
                uiFramesItems[2].color = UIStyle.Instance.GetColour(UIColours.Green);
                uiFramesItems[3].color = UIStyle.Instance.GetColour(UIColours.Green);

                uiFramesItems[4].sprite = toolTipFoodSprite;
                uiFramesItems[4].color = Color.black;

                uiTextItems[0].color = Color.black;

                for (int i = 0; i < currentToolTip.toolTipinfos.Count; i++)
                {
                    toolTipInfoItems[i].toolTipItemImageItem[0].color =
                        UIStyle.Instance.GetColour(UIColours.DarkGreen);
                    toolTipInfoItems[i].toolTipItemImageItem[1].color =
                        UIStyle.Instance.GetColour(UIColours.DarkGreen);
                    toolTipInfoItems[i].toolTipItemImageItem[2].color =
                        UIStyle.Instance.GetColour(UIColours.DarkGreen);
                    toolTipInfoItems[i].toolTipItemImageItem[3].sprite = toolTipFoodSprite;
                    toolTipInfoItems[i].toolTipItemImageItem[3].color = UIStyle.Instance.GetColour(UIColours.Green);
                    toolTipInfoItems[i].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.Green);
                    toolTipInfoItems[i].toolTipTextItem[1].color = UIStyle.Instance.GetColour(UIColours.Green);
                }

                break;

            // Coal, oil and uranium share one orange style. Only the header and row icons differ,
            // each taken from the matching days-remaining row's sprite, which SetInfoItemSprites
            // assigned.
            case ToolTipID.Coal:
            case ToolTipID.Oil:
            case ToolTipID.Uranium:
                uiFramesItems[1].color = UIStyle.Instance.GetColour(UIColours.FuelOrange);
                uiFramesItems[2].color = UIStyle.Instance.GetColour(UIColours.FuelOrange);
                uiFramesItems[3].color = UIStyle.Instance.GetColour(UIColours.FuelOrange);
                if (id == ToolTipID.Coal)
                {
                    uiFramesItems[4].sprite = coalDaysRemainingToolTipInfo.infoSprite;
                }
                else if (id == ToolTipID.Oil)
                {
                    uiFramesItems[4].sprite = oilDaysRemainingToolTipInfo.infoSprite;
                }
                else
                {
                    uiFramesItems[4].sprite = uraniumDaysRemainingToolTipInfo.infoSprite;
                }

                uiFramesItems[4].color = Color.black;

                // Writes gatheringRate into the first UI row's second text element. The number is
                // whatever GetGatheringRate last stored, regardless of the amount held on row 0.
                toolTipInfoItems[0].toolTipTextItem[1].text = gatheringRate.ToString();

                uiTextItems[0].color = Color.black;

                for (int i = 0; i < currentToolTip.toolTipinfos.Count; i++)
                {
                    if (id == ToolTipID.Coal)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = coalDaysRemainingToolTipInfo.infoSprite;
                    }
                    else if (id == ToolTipID.Oil)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = oilDaysRemainingToolTipInfo.infoSprite;
                    }
                    else
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite = uraniumDaysRemainingToolTipInfo.infoSprite;
                    }

                    toolTipInfoItems[i].toolTipItemImageItem[0].color =
                        UIStyle.Instance.GetColour(UIColours.DarkFuelOrange);
                    toolTipInfoItems[i].toolTipItemImageItem[1].color =
                        UIStyle.Instance.GetColour(UIColours.DarkFuelOrange);
                    toolTipInfoItems[i].toolTipItemImageItem[2].color =
                        UIStyle.Instance.GetColour(UIColours.DarkFuelOrange);
                    toolTipInfoItems[i].toolTipItemImageItem[3].color =
                        UIStyle.Instance.GetColour(UIColours.FuelOrange);
                    toolTipInfoItems[i].toolTipTextItem[0].color =
                        UIStyle.Instance.GetColour(UIColours.FuelOrange);
                    toolTipInfoItems[i].toolTipTextItem[1].color =
                        UIStyle.Instance.GetColour(UIColours.FuelOrange);

                    // Fuel rows are 0 gathering rate, 1 consumption, 2 days remaining and 3
                    // extractor reserves. So this swaps the days-remaining row's icon to the time
                    // sprite, after the loop body set it to the fuel sprite.
                    if (i == 2)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite =
                            SceneReferenceController.SR.menuController.menuControllerToolTip.timeInfoSprite;
                    }
                }

                break;

            // Science has one row, daily points. The header and row icons reuse the sprite
            // SetInfoItemSprites gave that row.
            case ToolTipID.SciencePoints:
                uiFramesItems[1].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
                uiFramesItems[2].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
                uiFramesItems[3].color = UIStyle.Instance.GetColour(UIColours.Turquoise);

                uiFramesItems[4].sprite = scienceGeneratedPerDayInfo.infoSprite;
                uiFramesItems[4].color = Color.black;

                uiTextItems[0].color = Color.black;

                for (int i = 0; i < currentToolTip.toolTipinfos.Count; i++)
                {
                    toolTipInfoItems[i].toolTipItemImageItem[0].color =
                        UIStyle.Instance.GetColour(UIColours.DarkTurquoise);
                    toolTipInfoItems[i].toolTipItemImageItem[1].color =
                        UIStyle.Instance.GetColour(UIColours.DarkTurquoise);
                    toolTipInfoItems[i].toolTipItemImageItem[2].color =
                        UIStyle.Instance.GetColour(UIColours.DarkTurquoise);
                    toolTipInfoItems[i].toolTipItemImageItem[3].sprite = scienceGeneratedPerDayInfo.infoSprite;
                    toolTipInfoItems[i].toolTipItemImageItem[3].color =
                        UIStyle.Instance.GetColour(UIColours.Turquoise);
                    toolTipInfoItems[i].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
                    toolTipInfoItems[i].toolTipTextItem[1].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
                }

                break;
            // These tooltips rebuild and style their rows in their own methods, which set their
            // own frame colours. The switch only forwards to them.
            case ToolTipID.CrewRelations:
                UpdateCrewRelationsToolTip();
                break;
            case ToolTipID.BuildingRepair:
                UpdateBuildingRepairToolTip();
                break;
            case ToolTipID.BuildingDestroy:
                UpdateClickableObjectDestroyToolTip(ToolTipID.BuildingDestroy);
                break;
            case ToolTipID.SubmarineDestroy:
                UpdateClickableObjectDestroyToolTip(ToolTipID.SubmarineDestroy);
                break;
            case ToolTipID.attachmentModuleToDestroy:
                UpdateClickableObjectDestroyToolTip(ToolTipID.attachmentModuleToDestroy);
                break;
            case ToolTipID.Cloning:
                ShowCloningCapacity();
                break;
            
            // The same method also runs on every change to the controllable-unit collection,
            // whichever tooltip is open.
            case ToolTipID.SubmarineInfo:
                UpdateSubmarineToolTipInfo();
                break;

            // The seven building materials share an orange style. The header icon comes from the
            // menu controller's per-material sprite, and each row icon copies it further down.
            case ToolTipID.QuartzGlass:
            case ToolTipID.Concrete:
            case ToolTipID.Steel:
            case ToolTipID.Copper:
            case ToolTipID.Aluminium:
            case ToolTipID.Lead:
            case ToolTipID.Iron:

                uiFramesItems[1].color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
                uiFramesItems[2].color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
                uiFramesItems[3].color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);

                uiFramesItems[4].color = Color.black;
                uiTextItems[0].color = Color.black;

                if (id == ToolTipID.QuartzGlass)
                {
                    uiFramesItems[4].sprite =
                        SceneReferenceController.SR.menuController.menuControllerToolTip.quartzGlassInfoSprite;
                }
                else if (id == ToolTipID.Concrete)
                {
                    uiFramesItems[4].sprite =
                        SceneReferenceController.SR.menuController.menuControllerToolTip.concreteInfoSprite;
                }
                else if (id == ToolTipID.Steel)
                {
                    uiFramesItems[4].sprite =
                        SceneReferenceController.SR.menuController.menuControllerToolTip.steelInfoSprite;
                }
                else if (id == ToolTipID.Copper)
                {
                    uiFramesItems[4].sprite =
                        SceneReferenceController.SR.menuController.menuControllerToolTip.copperInfoSprite;
                }
                else if (id == ToolTipID.Aluminium)
                {
                    uiFramesItems[4].sprite =
                        SceneReferenceController.SR.menuController.menuControllerToolTip.aluminiumSprite;
                }
                else if (id == ToolTipID.Lead)
                {
                    uiFramesItems[4].sprite =
                        SceneReferenceController.SR.menuController.menuControllerToolTip.leadInfoSprite;
                }
                else if (id == ToolTipID.Iron)
                {
                    uiFramesItems[4].sprite =
                        SceneReferenceController.SR.menuController.menuControllerToolTip.ironInfoSprite;
                    // Iron alone has two descriptive rows after the gathering rate. Clearing their
                    // second text element leaves those sentences without a number beside them.
                    toolTipInfoItems[1].toolTipTextItem[1].text = "";
                    toolTipInfoItems[2].toolTipTextItem[1].text = "";
                }

                // Same gatheringRate write as the fuel branch: the first row shows the last
                // computed rate.
                toolTipInfoItems[0].toolTipTextItem[1].text = gatheringRate.ToString();

                for (int i = 0; i < currentToolTip.toolTipinfos.Count; i++)
                {
                    toolTipInfoItems[i].toolTipItemImageItem[0].color =
                        UIStyle.Instance.GetColour(UIColours.DarkResourceOrange);
                    toolTipInfoItems[i].toolTipItemImageItem[1].color =
                        UIStyle.Instance.GetColour(UIColours.DarkResourceOrange);
                    toolTipInfoItems[i].toolTipItemImageItem[2].color =
                        UIStyle.Instance.GetColour(UIColours.DarkResourceOrange);
                    toolTipInfoItems[i].toolTipItemImageItem[3].color = 
                        UIStyle.Instance.GetColour(UIColours.ResourceOrange);
                    // Copies the header sprite chosen above, so the per-material branch must run
                    // before this loop.
                    toolTipInfoItems[i].toolTipItemImageItem[3].sprite = uiFramesItems[4].sprite;
                    toolTipInfoItems[i].toolTipTextItem[0].color =
                        UIStyle.Instance.GetColour(UIColours.ResourceOrange);
                    toolTipInfoItems[i].toolTipTextItem[1].color =
                        UIStyle.Instance.GetColour(UIColours.ResourceOrange);

                    // Overrides the orange style on iron's descriptive rows 1 and 2 with pale text
                    // on black, which sets them apart from the numeric gathering row.
                    if (id == ToolTipID.Iron && i > 0)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color = UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color = UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                        toolTipInfoItems[i].toolTipTextItem[1].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                    }
                }

                break;
            // The genome header icon and the row icons come from UIStyle rather than the menu
            // controller.
            case ToolTipID.GenomeTypes:
                uiFramesItems[1].color = Color.grey;
                uiFramesItems[2].color = Color.grey;
                uiFramesItems[3].color = Color.grey;

                uiFramesItems[4].sprite = UIStyle.Instance.GetSprite(UISprites.Gene);
                uiFramesItems[4].color = Color.black;
                uiTextItems[0].color = Color.white;
                // Loops over every pooled UI item rather than over the rows. Only items 0–3 have a
                // case (generalist, scientist, engineer, explorer), and any further items are left
                // untouched. Only items that UpdateToolTipInfo enabled are visible.
                for (int i = 0; i < toolTipInfoItems.Count; i++)
                {
                    if (i == 0)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.DAFFEA);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.DAFFEA);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color =
                            UIStyle.Instance.GetColour(UIColours.DAFFEA);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite =
                            UIStyle.Instance.GetSprite(UISprites.Generalist);
                        toolTipInfoItems[i].toolTipItemImageItem[3].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[1].color = UIStyle.Instance.GetColour(UIColours.Black);
                    }
                    else if (i == 1)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.Turquoise);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.Turquoise);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color =
                            UIStyle.Instance.GetColour(UIColours.Turquoise);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite =
                            UIStyle.Instance.GetSprite(UISprites.Scientist);
                        toolTipInfoItems[i].toolTipItemImageItem[3].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[1].color = UIStyle.Instance.GetColour(UIColours.Black);
                    }
                    else if (i == 2)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color = UIStyle.Instance.GetColour(UIColours.Blue);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color = UIStyle.Instance.GetColour(UIColours.Blue);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color = UIStyle.Instance.GetColour(UIColours.Blue);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite =
                            UIStyle.Instance.GetSprite(UISprites.Engineer);
                        toolTipInfoItems[i].toolTipItemImageItem[3].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[1].color = UIStyle.Instance.GetColour(UIColours.Black);
                    }
                    else if (i == 3)
                    {
                        toolTipInfoItems[i].toolTipItemImageItem[0].color =
                            UIStyle.Instance.GetColour(UIColours.Purple);
                        toolTipInfoItems[i].toolTipItemImageItem[1].color =
                            UIStyle.Instance.GetColour(UIColours.Purple);
                        toolTipInfoItems[i].toolTipItemImageItem[2].color =
                            UIStyle.Instance.GetColour(UIColours.Purple);
                        toolTipInfoItems[i].toolTipItemImageItem[3].sprite =
                            UIStyle.Instance.GetSprite(UISprites.Explorer);
                        toolTipInfoItems[i].toolTipItemImageItem[3].color =
                            UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.Black);
                        toolTipInfoItems[i].toolTipTextItem[1].color = UIStyle.Instance.GetColour(UIColours.Black);
                    }
                }

                break;
            // Neutral style for every id without a case, for example PoI, Genetic and
            // CrewEfficiency: grey frames, white text, the default sprite on the header and on
            // every pooled row.
            default:
                uiFramesItems[1].color = Color.grey;
                uiFramesItems[2].color = Color.grey;
                uiFramesItems[3].color = Color.grey;

                uiFramesItems[4].color = Color.white;
                uiFramesItems[4].sprite = SceneReferenceController.SR.menuController.menuControllerToolTip
                    .defaultSprite;
                uiTextItems[0].color = Color.white;
                for (int i = 0; i < toolTipInfoItems.Count; i++)
                {
                    toolTipInfoItems[i].toolTipItemImageItem[0].color = Color.grey;
                    toolTipInfoItems[i].toolTipItemImageItem[1].color = Color.black;
                    toolTipInfoItems[i].toolTipItemImageItem[2].color = Color.black;
                    toolTipInfoItems[i].toolTipItemImageItem[3].sprite =
                        SceneReferenceController.SR.menuController.menuControllerToolTip.defaultSprite;
                    toolTipInfoItems[i].toolTipItemImageItem[3].color = Color.white;
                    toolTipInfoItems[i].toolTipTextItem[0].color = Color.white;
                    toolTipInfoItems[i].toolTipTextItem[1].color = Color.white;
                }

                break;
        }

        // Colours and sprites can change element sizes, so the layout is rebuilt once more after
        // styling.
        UpdateLayoutGroups();
    }

    #endregion

    /// <summary>
    /// The row callback for the two stored-food rows, which show an amount out of capacity. It
    /// formats the value the same way as UpdateToolTipInfo, but only while Food is the shown
    /// tooltip.
    /// </summary>
    private void UpdateFoodTooltip(ToolTip sender, ToolTipInfo infoSender)
    {
        if (currentToolTip == null || !currentToolTip.Equals(sender))
        {
            return;
        }

        // IndexOf gives -1 for a row not in the list, and toolTipInfoItems[-1] then throws before
        // the switch is reached.
        var index = currentToolTip.toolTipinfos.IndexOf(infoSender);
        var infoObj = toolTipInfoItems[index].infoAmount;
        // Only index 0 (high quality, slot 18) and index 1 (low quality, slot 1) are valid. Any
        // other index throws, so this callback must not be given to rows beyond the first two. The
        // capacity is cast to int, so a capacity of 250 prints as "250".
        infoObj.text = index switch
        {
            0 => $"{infoSender.amount}/{(int) SceneReferenceController.SR.resourceController.allResourcesMaxStorage[18]}",
            1 => $"{infoSender.amount}/{(int) SceneReferenceController.SR.resourceController.allResourcesMaxStorage[1]}",
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    #region Update Functions

    /// <summary>
    /// Default row callback. While the sender is the shown tooltip, it rewrites only that row's
    /// amount text; the label and sprite stay as UpdateToolTipInfo set them.
    /// </summary>
    public void UpdateToolTipInfo(ToolTip sender, ToolTipInfo infoSender)
    {
        if (currentToolTip == null || !currentToolTip.Equals(sender))
        {
            return;
        }

        var index = currentToolTip.toolTipinfos.IndexOf(infoSender);
        // The row's position in toolTipinfos picks the UI item, so the list order set in
        // InitialiseToolTips fixes which item each event updates.
        toolTipInfoItems[index].infoAmount.text = infoSender.amount.ToString();
    }

    /// <summary>
    /// Clears both pieces of shown-tooltip state, so every later row and header event fails its
    /// sender check, and CallUpdatePanelLocation gets a null module.
    /// </summary>
    public void DeactivateToolTip()
    {
        currentToolTipModule = null;
        currentToolTip = null;
        // The panel is hidden by moving its anchor to an off-screen marker rather than by
        // deactivating it.
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipAnchor.transform.position = SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipOffScreenPosition.transform.position;
        SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipPanelFollowMouse = false;
    }

    /// <summary>
    /// Builds every registered tooltip. For each one it creates the rows, subscribes rows and
    /// header amounts to the managers' events, adds the rows in display order, and registers the
    /// tooltip in allTooltips. The order of the Add calls defines the row indices that the styling
    /// switch and UpdateSubmarineToolTipInfo hard-code.
    /// </summary>
    public void InitialiseToolTips()
    {
        //POWER
        tooltipPower = new ToolTip(ToolTipID.Power, "_PowerTooltipHeaderText", "_PowerTooltipDescriptionText");

        // UpdateToolTipInfo is handed to each row as its callback; its (ToolTip, ToolTipInfo)
        // signature matches what the ToolTipInfo constructor takes.
        powerOutputToolTipInfo = new ToolTipInfo(tooltipPower, "_PowerOutputInfoText", UpdateToolTipInfo);
        powerDemandToolTipInfo = new ToolTipInfo(tooltipPower, "_PowerDemandInfoText", UpdateToolTipInfo);
        powerGridSurplusToolTipInfo = new ToolTipInfo(tooltipPower, "_PowerNetInfoText", UpdateToolTipInfo);
        powerGridCountToolTipInfo = new ToolTipInfo(tooltipPower, "_PowerGridCountInfoText", UpdateToolTipInfo);

        // Each manager event is wired to the matching row's UpdateAmount, so row values follow the
        // game state even while the tooltip is hidden. The panel is written only while the tooltip
        // is current.
        SceneReferenceController.SR.powerPriorityManager.PowerOutputEventHandler +=
            powerOutputToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.powerPriorityManager.PowerDemandEventHandler +=
            powerDemandToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.powerPriorityManager.PowerNetSurplusEventHandler +=
            powerGridSurplusToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.powerPriorityManager.PowerGridCountEventHandler +=
            powerGridCountToolTipInfo.UpdateAmount;

        // Rows 0–3, in the order UpdateToolTipInfoItemsUI's Power branch expects.
        tooltipPower.toolTipinfos.Add(powerOutputToolTipInfo);
        tooltipPower.toolTipinfos.Add(powerDemandToolTipInfo);
        tooltipPower.toolTipinfos.Add(powerGridSurplusToolTipInfo);
        tooltipPower.toolTipinfos.Add(powerGridCountToolTipInfo);

        allTooltips.Add(tooltipPower);

        //OXYGEN
        tooltipOxygen = new ToolTip(ToolTipID.Oxygen, "_OxygenTooltipHeaderText", "_OxygenTooltipDescriptionText");
        oxygenOutputToolTipInfo = new ToolTipInfo(tooltipOxygen, "_OxygenOutputInfoText", UpdateToolTipInfo);
        oxygenDemandToolTipInfo = new ToolTipInfo(tooltipOxygen, "_OxygenDemandInfoText", UpdateToolTipInfo);
        oxygenGridNumberToolTipInfo = new ToolTipInfo(tooltipOxygen, "_OxygenGridCountInfoText", UpdateToolTipInfo);
        oxygenGridsWithLowAirQualityToolTipInfo =
            new ToolTipInfo(tooltipOxygen, "_OxygenGridsWIthLowAQ", UpdateToolTipInfo);
        oxygenGridsWithPoorAirQualityToolTipInfo =
            new ToolTipInfo(tooltipOxygen, "_OxygenGridsWIthPoorAQ", UpdateToolTipInfo);

        SceneReferenceController.SR.oxygenManager.OxygenOutputEventHandler += oxygenOutputToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.oxygenManager.OxygenDemandEventHandler += oxygenDemandToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.oxygenManager.OxygenGridCountEventHandler +=
            oxygenGridNumberToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.oxygenManager.OxygenGridLowAirQualityEventHandler +=
            oxygenGridsWithLowAirQualityToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.oxygenManager.OxygenGridPoorAirQualityEventHandler +=
            oxygenGridsWithPoorAirQualityToolTipInfo.UpdateAmount;

        tooltipOxygen.toolTipinfos.Add(oxygenOutputToolTipInfo);
        tooltipOxygen.toolTipinfos.Add(oxygenDemandToolTipInfo);
        tooltipOxygen.toolTipinfos.Add(oxygenGridNumberToolTipInfo);
        tooltipOxygen.toolTipinfos.Add(oxygenGridsWithLowAirQualityToolTipInfo);
        tooltipOxygen.toolTipinfos.Add(oxygenGridsWithPoorAirQualityToolTipInfo);

        allTooltips.Add(tooltipOxygen);


        //POPULATION
        tooltipPopulation = new ToolTip(ToolTipID.Population, "_PopulationTooltipHeaderText",
            "_PopulationTooltipDescriptionText", "0000", UpdateHeader);
        // The Population tooltip (its header seeded with "0000" and given UpdateHeader) gets seven
        // rows, one per crew count.
        employedCrewToolTipInfo = new ToolTipInfo(tooltipPopulation, "_PopulationEmployedCrewInfoText", UpdateToolTipInfo);
        unemployedCrewToolTipInfo =
            new ToolTipInfo(tooltipPopulation, "_PopulationUnemployedCrewInfoText", UpdateToolTipInfo);
        generalistCrewToolTipInfo = new ToolTipInfo(tooltipPopulation, "_PopulationGeneralistCrewInfoText", UpdateToolTipInfo);
        scientistCrewToolTipInfo = new ToolTipInfo(tooltipPopulation, "_PopulationScientistCrewInfoText", UpdateToolTipInfo);
        engineerCrewToolTipInfo = new ToolTipInfo(tooltipPopulation, "_PopulationEngineerCrewInfoText", UpdateToolTipInfo);
        explorerCrewToolTipInfo =
            new ToolTipInfo(tooltipPopulation, "_PopulationExplorerCrewInfoText", UpdateToolTipInfo);
        injuredCrewToolTipInfo =
            new ToolTipInfo(tooltipPopulation, "_PopulationInjuredCrewInfoText", UpdateToolTipInfo);


        SceneReferenceController.SR.crewManager.EmployedCrewEventHandler += employedCrewToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.crewManager.UnemployedCrewEventHandler += unemployedCrewToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.crewManager.GeneralistCrewEventHandler += generalistCrewToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.crewManager.ScientistCrewEventHandler += scientistCrewToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.crewManager.EngineerCrewEventHandler += engineerCrewToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.crewManager.ExplorerCrewEventHandler += explorerCrewToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.crewManager.InjuredCrewEventHandler += injuredCrewToolTipInfo.UpdateAmount;
        // The header amount follows the total-crew event rather than any row.
        SceneReferenceController.SR.crewManager.TotalCrewEventHandler += tooltipPopulation.UpdateHeaderAmountText;


        // Row order here, not field declaration order, fixes the indices the Population styling
        // relies on; injured is last at index 6, the red row.
        tooltipPopulation.toolTipinfos.Add(employedCrewToolTipInfo);
        tooltipPopulation.toolTipinfos.Add(unemployedCrewToolTipInfo);
        tooltipPopulation.toolTipinfos.Add(generalistCrewToolTipInfo);
        tooltipPopulation.toolTipinfos.Add(scientistCrewToolTipInfo);
        tooltipPopulation.toolTipinfos.Add(engineerCrewToolTipInfo);
        tooltipPopulation.toolTipinfos.Add(explorerCrewToolTipInfo);
        tooltipPopulation.toolTipinfos.Add(injuredCrewToolTipInfo);

        allTooltips.Add(tooltipPopulation);


        //FOOD
        tooltipFood = new ToolTip(ToolTipID.Food, "_FoodTooltipHeaderText", "_FoodTooltipDescriptionText", "0000",
            UpdateHeader);

        // The two stored-food rows use UpdateFoodTooltip so that they show "amount/capacity". The
        // other four food rows use the plain UpdateToolTipInfo.
        highQualityFoodInfo = new ToolTipInfo(tooltipFood, "_HighQualityFoodToolTipText", UpdateFoodTooltip);
        lowQualityFoodInfo = new ToolTipInfo(tooltipFood, "_LowQualityFoodToolTipText", UpdateFoodTooltip);
        highQualityFoodProducedPerDayToolTipInfo =
            new ToolTipInfo(tooltipFood, "_HighQualityFoodProducedToolTipText", UpdateToolTipInfo);
        lowQualityFoodProducedPerDayToolTipInfo =
            new ToolTipInfo(tooltipFood, "_LowQualityFoodProducedToolTipText", UpdateToolTipInfo);
        foodAtePerDayToolTipInfo = new ToolTipInfo(tooltipFood, "_FoodConsumedInfoText", UpdateToolTipInfo);
        foodDaysRemainingTipInfo = new ToolTipInfo(tooltipFood, "_FoodDaysRemainingInfoText", UpdateToolTipInfo);

        // The headers get amount by adding the two together and the maximum amount is capacity for both high and low quality food
        tooltipFood.headerAmount =
            (SceneReferenceController.SR.resourceController.allResources[18] +
             SceneReferenceController.SR.resourceController.allResources[1])
            + "/" + (SceneReferenceController.SR.resourceController.allResourcesMaxStorage[18] +
                     SceneReferenceController.SR.resourceController.allResourcesMaxStorage[1]);

        // Seeds the stored-food rows from current stock. A zero or negative stock leaves the row's
        // default amount. The header string above adds the two stocks and the two capacities:
        // stocks 30 and 10 with capacities 100 and 50 give "40/150".
        if (SceneReferenceController.SR.resourceController.allResources[18] > 0)
        {
            highQualityFoodInfo.amount = (int)SceneReferenceController.SR.resourceController.allResources[18];
        }

        if (SceneReferenceController.SR.resourceController.allResources[1] > 0)
        {
            lowQualityFoodInfo.amount = (int)SceneReferenceController.SR.resourceController.allResources[1];
        }

        SceneReferenceController.SR.resourceController.highQualityFoodEventHandler += highQualityFoodInfo.UpdateAmount;
        SceneReferenceController.SR.resourceController.lowQualityFoodEventHandler += lowQualityFoodInfo.UpdateAmount;
        SceneReferenceController.SR.productionManager.highQualityFoodProducedPerDayEventHandler +=
            highQualityFoodProducedPerDayToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.productionManager.lowQualityFoodProducedPerDayEventHandler +=
            lowQualityFoodProducedPerDayToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.productionManager.foodConsumedPerDayEventHandler +=
            foodAtePerDayToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.productionManager.foodDaysRemainingEventHandler +=
            foodDaysRemainingTipInfo.UpdateAmount;
        SceneReferenceController.SR.resourceController.TotalFoodEventHandler +=
            tooltipFood.UpdateHeaderAmountText;

        // Row indices are 0 high stored, 1 low stored, 2 high per day, 3 low per day, 4 days
        // remaining and 5 consumed per day. Only 0 and 1 get the capacity format.
        tooltipFood.toolTipinfos.Add(highQualityFoodInfo);
        tooltipFood.toolTipinfos.Add(lowQualityFoodInfo);
        tooltipFood.toolTipinfos.Add(highQualityFoodProducedPerDayToolTipInfo);
        tooltipFood.toolTipinfos.Add(lowQualityFoodProducedPerDayToolTipInfo);
        tooltipFood.toolTipinfos.Add(foodDaysRemainingTipInfo);
        tooltipFood.toolTipinfos.Add(foodAtePerDayToolTipInfo);

        allTooltips.Add(tooltipFood);

        //COAL
        toolTipCoal = new ToolTip(ToolTipID.Coal, "_CoalTooltipHeaderText", "_CoalTooltipDescriptionText",
            InitaliseHeaderText(ResourceType.Coal), UpdateHeader);

        // The gathering-rate row is not subscribed to any event; its amount comes from
        // gatheringRate, and the UI styling overwrites its text from the same field.
        dailyGatheringRateFuel =
            new ToolTipInfo(toolTipCoal, "_FuelAcquisitionRateText", UpdateToolTipInfo);
        coalRateOfConsumptionToolTipInfo =
            new ToolTipInfo(toolTipCoal, "_FuelDailyConsumptionInfoText", UpdateToolTipInfo);
        coalDaysRemainingToolTipInfo =
            new ToolTipInfo(toolTipCoal, "_FuelDaysRemainingInfoText", UpdateToolTipInfo);
        // This label is a literal phrase rather than a key, and like every row label it is passed
        // through Localize when displayed.
        extractorReservesFuel =
            new ToolTipInfo(toolTipCoal, "Extractor Reserves", UpdateToolTipInfo);

        SceneReferenceController.SR.resourceController.CoalEventHandler +=
            toolTipCoal.UpdateHeaderAmountText;
        SceneReferenceController.SR.powerManager.OnCoalConsumptionChange +=
            coalRateOfConsumptionToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.powerPriorityManager.OnCoalDaysRemaining +=
            coalDaysRemainingToolTipInfo.UpdateAmount;

        // The gathering row is added first so that index 0 is the row written from gatheringRate.
        // Its amount is the value gatheringRate holds at initialisation time.
        toolTipCoal.toolTipinfos.Add(dailyGatheringRateFuel);
        toolTipCoal.toolTipinfos[0].amount = gatheringRate;
        toolTipCoal.toolTipinfos.Add(coalRateOfConsumptionToolTipInfo);
        toolTipCoal.toolTipinfos.Add(coalDaysRemainingToolTipInfo);
        toolTipCoal.toolTipinfos.Add(extractorReservesFuel);

        allTooltips.Add(toolTipCoal);


        //OIL
        toolTipOil = new ToolTip(ToolTipID.Oil, "_OilTooltipHeaderText", "_OilTooltipDescriptionText",
            InitaliseHeaderText(ResourceType.Oil), UpdateHeader);

        // Same four-row layout as coal, reusing the two shared fuel fields and subscribing to the
        // oil events.
        dailyGatheringRateFuel =
            new ToolTipInfo(toolTipOil, "_FuelAcquisitionRateText", UpdateToolTipInfo);
        oilRateOfConsumptionToolTipInfo =
            new ToolTipInfo(toolTipOil, "_FuelDailyConsumptionInfoText", UpdateToolTipInfo);
        oilDaysRemainingToolTipInfo =
            new ToolTipInfo(toolTipOil, "_FuelDaysRemainingInfoText", UpdateToolTipInfo);
        extractorReservesFuel =
            new ToolTipInfo(toolTipOil, "Extractor Reserves", UpdateToolTipInfo);


        SceneReferenceController.SR.resourceController.OilEventHandler +=
            toolTipOil.UpdateHeaderAmountText;
        SceneReferenceController.SR.powerManager.OnOilConsumptionChange +=
            oilRateOfConsumptionToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.powerPriorityManager.OnOilDaysRemaining +=
            oilDaysRemainingToolTipInfo.UpdateAmount;

        toolTipOil.toolTipinfos.Add(dailyGatheringRateFuel);
        toolTipOil.toolTipinfos[0].amount = gatheringRate;
        toolTipOil.toolTipinfos.Add(oilRateOfConsumptionToolTipInfo);
        toolTipOil.toolTipinfos.Add(oilDaysRemainingToolTipInfo);
        toolTipOil.toolTipinfos.Add(extractorReservesFuel);

        allTooltips.Add(toolTipOil);


        //URANIUM
        toolTipUranium = new ToolTip(ToolTipID.Uranium, "_UraniumTooltipHeaderText", "_UraniumTooltipDescriptionText",
            InitaliseHeaderText(ResourceType.Uranium),
            UpdateHeader);
        // Same four-row layout for uranium. After this block the shared fuel fields refer to
        // uranium's rows.
        dailyGatheringRateFuel =
            new ToolTipInfo(toolTipUranium, "_FuelAcquisitionRateText", UpdateToolTipInfo);

        uraniumRateOfConsumptionToolTipInfo =
            new ToolTipInfo(toolTipUranium, "_FuelDailyConsumptionInfoText", UpdateToolTipInfo);
        uraniumDaysRemainingToolTipInfo =
            new ToolTipInfo(toolTipUranium, "_FuelDaysRemainingInfoText", UpdateToolTipInfo);
        extractorReservesFuel =
            new ToolTipInfo(toolTipUranium, "Extractor Reserves", UpdateToolTipInfo);


        SceneReferenceController.SR.resourceController.UraniumEventHandler +=
            toolTipUranium.UpdateHeaderAmountText;
        SceneReferenceController.SR.powerManager.OnUraniumConsumptionChange +=
            uraniumRateOfConsumptionToolTipInfo.UpdateAmount;
        SceneReferenceController.SR.powerPriorityManager.OnUraniumDaysRemaining +=
            uraniumDaysRemainingToolTipInfo.UpdateAmount;


        toolTipUranium.toolTipinfos.Add(dailyGatheringRateFuel);
        toolTipUranium.toolTipinfos.Add(uraniumRateOfConsumptionToolTipInfo);
        toolTipUranium.toolTipinfos.Add(uraniumDaysRemainingToolTipInfo);
        toolTipUranium.toolTipinfos.Add(extractorReservesFuel);

        allTooltips.Add(toolTipUranium);

        // PoI, crew relations and event decisions start with no rows. ActivateToolTip hides the
        // row container for a tooltip that stays empty.
        toolTipPointOfInterest = new ToolTip(ToolTipID.PoI, "_PointOfInterestToolTipHeaderText",
            "_PointOfInterestToolTipDescriptionText");
        allTooltips.Add(toolTipPointOfInterest);

        toolTipCrewRelations = new ToolTip(ToolTipID.CrewRelations, "_CrewRelationsAffectorsHeaderText",
            "_CrewRelationsAffectorsDescriptionText");

        allTooltips.Add(toolTipCrewRelations);

        toolTipEventDecisions = new ToolTip(ToolTipID.EventDecisions, "_EventDecisionToolTipHeaderText",
            "_EventDecisionToolTipDescriptionText");
        allTooltips.Add(toolTipEventDecisions);

        tooltipSciencePoints = new ToolTip(ToolTipID.SciencePoints, "_SciencePointsHeaderText",
            "_SciencePointsDescriptionText");
        // The single science row is fed by the tech tree's daily calculation event;
        // UpdateResearchOnDisplay triggers that calculation on demand.
        scienceGeneratedPerDayInfo =
            new ToolTipInfo(tooltipSciencePoints, "_SciencePointsDailyProducedText", UpdateToolTipInfo);
        SceneReferenceController.SR.techTreeController.CalculateSciencePerDay += scienceGeneratedPerDayInfo.UpdateAmount;
        tooltipSciencePoints.toolTipinfos.Add(scienceGeneratedPerDayInfo);
        allTooltips.Add(tooltipSciencePoints);


        // Repair and destroy tooltips get their rows only when activated, built from the building
        // or unit under the cursor.
        toolTipBuildingRepair = new ToolTip(ToolTipID.BuildingRepair, "_BuildingRepairCostHeaderText",
            "_BuildingRepairCostDescriptionText");
        allTooltips.Add(toolTipBuildingRepair);

        toolTipBuildingDestroy = new ToolTip(ToolTipID.BuildingDestroy,
            "_BuildingDestoryReturnResourcesHeaderText", "_BuildingDestroyReturnResourcesDescriptionText");
        allTooltips.Add(toolTipBuildingDestroy);

        toolTipGeneticInstability = new ToolTip(ToolTipID.Genetic, "_CurrentInstability",
            "_CurrentGenomeInstability");
        allTooltips.Add(toolTipGeneticInstability);

        toolTipCloningCapacity = new ToolTip(ToolTipID.Cloning, "_CloningVatsToolTip",
            "_IncreaseCloningVatsToolTip");
        allTooltips.Add(toolTipCloningCapacity);

        toolTipCrewEfficiency = new ToolTip(ToolTipID.CrewEfficiency, "_BuildingEfficiency",
            "_BuildingSkillToolTipText");
        allTooltips.Add(toolTipCrewEfficiency);


        // Each material tooltip seeds its header with current stock through InitaliseHeaderText
        // and gets one gathering-rate row, whose amount is the gatheringRate value at
        // initialisation.
        toolTipQuartzGlass = new ToolTip(ToolTipID.QuartzGlass, "_QuartzGlassResource",
            "_DefaultToolTipDescription", InitaliseHeaderText(ResourceType.QuartzGlass), UpdateHeader);

        dailyGatheringRate =
            new ToolTipInfo(toolTipQuartzGlass, "Daily Gathering Rate", UpdateToolTipInfo);

        SceneReferenceController.SR.resourceController.QuartsGlassEventHandler +=
            toolTipQuartzGlass.UpdateHeaderAmountText;

        allTooltips.Add(toolTipQuartzGlass);

        toolTipQuartzGlass.toolTipinfos.Add(dailyGatheringRate);
        toolTipQuartzGlass.toolTipinfos[0].amount = gatheringRate;


        toolTipConcrete = new ToolTip(ToolTipID.Concrete, "_ConcreteResource", "_DefaultToolTipDescription",
            InitaliseHeaderText(ResourceType.Concrete), UpdateHeader);
        dailyGatheringRate =
            new ToolTipInfo(toolTipConcrete, "Daily Gathering Rate", UpdateToolTipInfo);

        SceneReferenceController.SR.resourceController.ConcreteEventHandler +=
            toolTipConcrete.UpdateHeaderAmountText;

        toolTipConcrete.toolTipinfos.Add(dailyGatheringRate);
        toolTipConcrete.toolTipinfos[0].amount = gatheringRate;
        allTooltips.Add(toolTipConcrete);

        toolTipSteel = new ToolTip(ToolTipID.Steel, "_ScrapSteelResource", "_DefaultToolTipDescription",
            InitaliseHeaderText(ResourceType.Steel), UpdateHeader);
        dailyGatheringRate =
            new ToolTipInfo(toolTipSteel, "Daily Gathering Rate", UpdateToolTipInfo);

        SceneReferenceController.SR.resourceController.SteelEventHandler +=
            toolTipSteel.UpdateHeaderAmountText;

        toolTipSteel.toolTipinfos.Add(dailyGatheringRate);
        toolTipSteel.toolTipinfos[0].amount = gatheringRate;
        allTooltips.Add(toolTipSteel);

        toolTipCopper = new ToolTip(ToolTipID.Copper, "_CopperResource", "_DefaultToolTipDescription",
            InitaliseHeaderText(ResourceType.Copper), UpdateHeader);
        dailyGatheringRate =
            new ToolTipInfo(toolTipCopper, "Daily Gathering Rate", UpdateToolTipInfo);

        SceneReferenceController.SR.resourceController.CopperEventHandler +=
            toolTipCopper.UpdateHeaderAmountText;

        toolTipCopper.toolTipinfos.Add(dailyGatheringRate);
        toolTipCopper.toolTipinfos[0].amount = gatheringRate;
        allTooltips.Add(toolTipCopper);

        toolTipAluminium = new ToolTip(ToolTipID.Aluminium, "_AluminiumResource", "_DefaultToolTipDescription",
            InitaliseHeaderText(ResourceType.Aluminium), UpdateHeader);
        dailyGatheringRate =
            new ToolTipInfo(toolTipAluminium, "Daily Gathering Rate", UpdateToolTipInfo);

        SceneReferenceController.SR.resourceController.AluminiumEventHandler +=
            toolTipAluminium.UpdateHeaderAmountText;

        toolTipAluminium.toolTipinfos.Add(dailyGatheringRate);
        toolTipAluminium.toolTipinfos[0].amount = gatheringRate;
        allTooltips.Add(toolTipAluminium);

        toolTipLead = new ToolTip(ToolTipID.Lead, "_LeadResource", "_DefaultToolTipDescription",
            InitaliseHeaderText(ResourceType.Lead), UpdateHeader);
        dailyGatheringRate =
            new ToolTipInfo(toolTipLead, "Daily Gathering Rate", UpdateToolTipInfo);

        SceneReferenceController.SR.resourceController.LeadEventHandler +=
            toolTipLead.UpdateHeaderAmountText;

        toolTipLead.toolTipinfos.Add(dailyGatheringRate);
        toolTipLead.toolTipinfos[0].amount = gatheringRate;
        allTooltips.Add(toolTipLead);

        toolTipIron = new ToolTip(ToolTipID.Iron, "_IronResource", "_DefaultToolTipDescription",
            InitaliseHeaderText(ResourceType.Iron), UpdateHeader);
        dailyGatheringRate =
            new ToolTipInfo(toolTipIron, "Daily Gathering Rate", UpdateToolTipInfo);
        // Iron's two extra rows carry descriptive text. Their amounts are blanked by the Iron
        // styling branch.
        ironFunction = new ToolTipInfo(toolTipIron, "Iron can be converted to Steel", UpdateToolTipInfo);
        useAlloyFurnace = new ToolTipInfo(toolTipIron, "Use an Alloy Furnace", UpdateToolTipInfo);
        SceneReferenceController.SR.resourceController.IronEventHandler += toolTipIron.UpdateHeaderAmountText;

        toolTipIron.toolTipinfos.Add(dailyGatheringRate);
        toolTipIron.toolTipinfos.Add(ironFunction);
        toolTipIron.toolTipinfos.Add(useAlloyFurnace);
        toolTipIron.toolTipinfos[0].amount = gatheringRate;
        allTooltips.Add(toolTipIron);


        // No header callback is passed. The submarine rows are refreshed instead by
        // UpdateSubmarineToolTipInfo, which the unit collection's CollectionChanged event drives
        // through the adapter overload.
        toolTipSubmarineInfo = new ToolTip(ToolTipID.SubmarineInfo, "Submarine Information", "_DefaultToolTipDescription",
            InitaliseHeaderText(ResourceType.Iron), null);
        SceneReferenceController.SR.controllableUnitManager.controllableUnits.CollectionChanged += UpdateSubmarineToolTipInfo;


        // Seeds the total as the sum of the four submarine-type counts. UpdateSubmarineToolTipInfo
        // later writes the collection's Count into the same row.
        ToolTipInfo submarineMaximum = new ToolTipInfo(toolTipSubmarineInfo, "_TotalSubsToolTip",
            UpdateToolTipInfo){amount = +SceneReferenceController.SR.controllableUnitManager.GetSubmarineCount(SubmarineType.MiningDrone) +
            SceneReferenceController.SR.controllableUnitManager.GetSubmarineCount(SubmarineType.ConstructionDrone) +
            SceneReferenceController.SR.controllableUnitManager.GetSubmarineCount(SubmarineType.Exploration) +
            SceneReferenceController.SR.controllableUnitManager.GetSubmarineCount(SubmarineType.Transportation)};

        ToolTipInfo currentMaximum = new ToolTipInfo(toolTipSubmarineInfo, "_MaxNumberOfSubsToolTip",
            UpdateToolTipInfo){amount = +SceneReferenceController.SR.controllableUnitManager.CurrentMaxSubmarineAmount};


        // A row with an empty label, used as a section heading. UpdateSubmarineToolTipInfo writes
        // the localized categories text into UI item 2 and centres it.
        ToolTipInfo subHead = new ToolTipInfo(toolTipSubmarineInfo, "", UpdateToolTipInfo);

        ToolTipInfo constructionNum = new ToolTipInfo(toolTipSubmarineInfo, "_ConstructionSubToolTip",
            UpdateToolTipInfo){
            amount = SceneReferenceController.SR.controllableUnitManager.GetSubmarineCount(SubmarineType.ConstructionDrone)};
        ToolTipInfo miningNum = new ToolTipInfo(toolTipSubmarineInfo, "_MiningSubToolTip", UpdateToolTipInfo)
        {
            amount = SceneReferenceController.SR.controllableUnitManager.GetSubmarineCount(SubmarineType.MiningDrone)
        };
        ToolTipInfo transportNum = new ToolTipInfo(toolTipSubmarineInfo, "_TransportationSubToolTip",
            UpdateToolTipInfo){
            amount = SceneReferenceController.SR.controllableUnitManager.GetSubmarineCount(SubmarineType.Transportation)};
        ToolTipInfo explorerNum = new ToolTipInfo(toolTipSubmarineInfo, "_ExplorationSubToolTip",
            UpdateToolTipInfo){
            amount = SceneReferenceController.SR.controllableUnitManager.GetSubmarineCount(SubmarineType.Exploration)};

        
        
        
        // Final indices are 0 current maximum, 1 total, 2 heading, 3 construction, 4 mining, 5
        // transport and 6 exploration, which match the hard-coded writes in
        // UpdateSubmarineToolTipInfo.
        toolTipSubmarineInfo.toolTipinfos.Add(currentMaximum);
        toolTipSubmarineInfo.toolTipinfos.Add(submarineMaximum);
        toolTipSubmarineInfo.toolTipinfos.Add(subHead);
        toolTipSubmarineInfo.toolTipinfos.Add(constructionNum);
        toolTipSubmarineInfo.toolTipinfos.Add(miningNum);
        toolTipSubmarineInfo.toolTipinfos.Add(transportNum);
        toolTipSubmarineInfo.toolTipinfos.Add(explorerNum);
        allTooltips.Add(toolTipSubmarineInfo);


        toolTipSubmarineDestroy = new ToolTip(ToolTipID.SubmarineDestroy,
            "_BuildingDestoryReturnResourcesHeaderText", "_BuildingDestroyReturnResourcesDescriptionText");
        allTooltips.Add(toolTipSubmarineDestroy);


        // The genome header starts with the captured-animal count. Three rows follow the cloning
        // menu's per-type events.
        toolTipGenomeTypes = new ToolTip(ToolTipID.GenomeTypes, "_GenomeTypesToolTipHeader",
            "_DefaultToolTipDescription", InitaliseHeaderTextGenomes(), UpdateHeader);

        generalistTypeToolTipInfo =
            new ToolTipInfo(toolTipGenomeTypes, "_GeneralistGenomeType", UpdateToolTipInfo);
        SceneReferenceController.SR.menuController.menuControllerCloning.GeneralistTypeEventHandler +=
            generalistTypeToolTipInfo.UpdateAmount;
        scientistTypeToolTipInfo = new ToolTipInfo(toolTipGenomeTypes, "_ScientistGenomeType", UpdateToolTipInfo);
        SceneReferenceController.SR.menuController.menuControllerCloning.ScientistTypeEventHandler +=
            scientistTypeToolTipInfo.UpdateAmount;
        engineerTypeToolTipInfo = new ToolTipInfo(toolTipGenomeTypes, "_EngineerGenomeType", UpdateToolTipInfo);
        SceneReferenceController.SR.menuController.menuControllerCloning.EngineerTypeEventHandler +=
            engineerTypeToolTipInfo.UpdateAmount;

        // Initial get of Genome Amount
        SceneReferenceController.SR.menuController.menuControllerCloning.GetNumberOfGenomesPerCategory();

        // The GetNumberOfGenomesPerCategory call above comes after the three subscriptions, so any
        // counts it raises through those handlers land in the new rows.
        toolTipGenomeTypes.toolTipinfos.Add(generalistTypeToolTipInfo);
        toolTipGenomeTypes.toolTipinfos.Add(scientistTypeToolTipInfo);
        toolTipGenomeTypes.toolTipinfos.Add(engineerTypeToolTipInfo);

        allTooltips.Add(toolTipGenomeTypes);

        // Shares the destroy header and body keys with buildings and submarines.
        // UpdateClickableObjectDestroyToolTip fills its rows from the hovered attachment module.
        tooltipAttachmentToDestroy = new ToolTip(ToolTipID.attachmentModuleToDestroy,
            "_BuildingDestoryReturnResourcesHeaderText", "_BuildingDestroyReturnResourcesDescriptionText");
        allTooltips.Add(tooltipAttachmentToDestroy);
    }

    /// <summary>
    /// Applies the threat manager's current UV state to the fuel labels and flashing HUD items,
    /// then marks the manager loaded.
    /// </summary>
    private void LoadTooltips()
    {
        UVModeTooltips(SceneReferenceController.SR.threatManager.UVMode);

        isLoaded = true;
    }

    /// <summary>
    /// Resets every pooled row to grey, black and pale text with the default sprite. The flag only
    /// decides whether the icon image at index 3 is visible, so the default call hides row icons.
    /// </summary>
    public void DefaultStyleToolTips(bool hasResourceIcon = false)
    {
        for (int i = 0; i < toolTipInfoItems.Count; i++)
        {
            toolTipInfoItems[i].toolTipItemImageItem[0].color = Color.gray;
            toolTipInfoItems[i].toolTipItemImageItem[1].color = Color.black;
            toolTipInfoItems[i].toolTipItemImageItem[2].color = Color.black;

            if (hasResourceIcon)
            {
                toolTipInfoItems[i].toolTipItemImageItem[3].gameObject.SetActive(true);
            }
            else
            {
                toolTipInfoItems[i].toolTipItemImageItem[3].gameObject.SetActive(false);
            }

            toolTipInfoItems[i].toolTipItemImageItem[3].sprite =
                SceneReferenceController.SR.menuController.menuControllerToolTip.defaultSprite;
            toolTipInfoItems[i].toolTipItemImageItem[3].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
            toolTipInfoItems[i].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
            toolTipInfoItems[i].toolTipTextItem[1].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
        }
    }

    /// <summary>
    /// Rebuilds the crew-relations rows from the active affectors and styles them neutrally.
    /// Clearing first drops rows from the previous hover even when no affectors remain.
    /// </summary>
    public void UpdateCrewRelationsToolTip()
    {
        toolTipCrewRelations.toolTipinfos.Clear();
        uiFramesItems[1].color = Color.grey;
        uiFramesItems[2].color = Color.grey;
        uiFramesItems[3].color = Color.grey;

        uiFramesItems[4].color = Color.white;
        uiTextItems[0].color = Color.white;
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipIcon.SetActive(false);
        // With no affectors the content area is hidden. ActivateToolTip's later test also finds
        // zero rows and hides the row container.
        if (SceneReferenceController.SR.crewRelationsManager.allActiveAffectors.Count <= 0)
        {
            SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipContentArea.SetActive(false);
            return;
        }

        // One row per affector: its name as the label, its total effect as the amount, and a fixed
        // power sprite. The (int) cast drops any fractional part, rounding toward zero.
        for (int i = 0; i < SceneReferenceController.SR.crewRelationsManager.allActiveAffectors.Count; i++)
        {
            toolTipCrewRelations.toolTipinfos.Add(new ToolTipInfo
            {
                amount = (int) SceneReferenceController.SR.crewRelationsManager.allActiveAffectors[i].totalAffectAmount,
                text = SceneReferenceController.SR.crewRelationsManager.allActiveAffectors[i].name.ToString(),
                infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip.powerInfoSprite
            });
        }

        // DefaultStyleToolTips already styles every pooled item, so each pass of this loop repeats
        // the same reset.
        for (int i = 0; i < toolTipInfoItems.Count; i++)
        {
            DefaultStyleToolTips();
        }
    }

    /// <summary>
    /// Asks the tech tree to recompute daily research, which feeds the science row through its
    /// subscribed event.
    /// </summary>
    public void UpdateResearchOnDisplay()
    {
        SceneReferenceController.SR.techTreeController.CalculateResearchDataEarnedPerDay();
    }

    public void UpdateCurrentDisplayedEventDecisionAffectors()
    {
        toolTipEventDecisions.toolTipinfos.Clear();
        var hoveredIndex =
            SceneReferenceController.SR.menuController.menuControllerMessagingSystem.hoveredOptionButtonIndex;

        var currentMessage =
            (EmergentEvent) SceneReferenceController.SR.eventManager.currentActiveEvents.FirstOrDefault(x =>
                x.uniqueID ==
                SceneReferenceController.SR.menuController.menuControllerMessagingSystem.currentMessage
                    .eventUID);
    }

    // call to update BuildingRepairToolTip
    public void UpdateBuildingRepairToolTip()
    {
        // Rebuilds the repair rows from the repair-cost list for the type of the building module
        // currently selected in the clickable-object menu. That module must be set before this
        // runs.
        toolTipBuildingRepair.toolTipinfos.Clear();
        var repairList =
            SceneReferenceController.SR.buildingManager.GetBuildingRepairCostList(SceneReferenceController.SR
                .menuController.menuControllerClickableObject.currentBuildingModule
                .buildingType);
        uiFramesItems[1].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
        uiFramesItems[2].color = UIStyle.Instance.GetColour(UIColours.Black);
        uiFramesItems[3].color = UIStyle.Instance.GetColour(UIColours.Turquoise);

        uiFramesItems[4].color = UIStyle.Instance.GetColour(UIColours.Black);
        uiTextItems[0].color = UIStyle.Instance.GetColour(UIColours.Black);
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipIcon.SetActive(false);
        // With no repair cost, the content area is hidden and no rows are built.
        if (repairList.Count <= 0)
        {
            SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipContentArea.SetActive(false);
            return;
        }

        // The label is the localization key of the resource prefab found by GetIndex, and the
        // amount is the required quantity.
        for (int i = 0; i < repairList.Count; i++)
        {
            toolTipBuildingRepair.toolTipinfos.Add(new ToolTipInfo
            {
                amount = repairList[i].amount,
                text = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[
                    SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(
                        repairList[i].resourceType)].localizationKey,
                infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip.eventDecisionSprite
            });
        }

        for (int i = 0; i < toolTipBuildingRepair.toolTipinfos.Count; i++)
        {
            // Compares each cost with current stock, indexed by the resource type cast to int. A
            // cost of 50 with 30 in stock turns the amount text red; otherwise it is orange. Row i
            // and repairList[i] stay aligned because the rows were built in list order.
            if (toolTipBuildingRepair.toolTipinfos[i].amount >
                SceneReferenceController.SR.resourceController.allResources[(int) repairList[i].resourceType])
            {
                toolTipInfoItems[i].toolTipTextItem[1].color = UIStyle.Instance.GetColour(UIColours.Red);
            }
            else
            {
                toolTipInfoItems[i].toolTipTextItem[1].color =
                    UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            }

            toolTipInfoItems[i].toolTipItemImageItem[0].color =
                UIStyle.Instance.GetColour(UIColours.DarkResourceOrange);
            toolTipInfoItems[i].toolTipItemImageItem[1].color =
                UIStyle.Instance.GetColour(UIColours.DarkResourceOrange);
            toolTipInfoItems[i].toolTipItemImageItem[2].color =
                UIStyle.Instance.GetColour(UIColours.DarkResourceOrange);
            toolTipInfoItems[i].toolTipItemImageItem[3].sprite =
                SceneReferenceController.SR.menuController.menuControllerToolTip.defaultSprite;
            toolTipInfoItems[i].toolTipItemImageItem[3].color =
                UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            toolTipInfoItems[i].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
        }
    }

    /// <summary>
    /// Builds the refund rows for destroying the selected building, the hovered attachment module
    /// or the clicked submarine. Any type other than the two building cases falls to the submarine
    /// branch, which needs a clicked controllable unit.
    /// </summary>
    public void UpdateClickableObjectDestroyToolTip(ToolTipID type)
    {
        ToolTip destroyToolTip = null;
        List<ResourceCapacity> destroyList = new List<ResourceCapacity>();
        // Determine which tool tip to use and which list to use

        if (type == ToolTipID.BuildingDestroy)
        {
            destroyToolTip = toolTipBuildingDestroy;
            destroyList =
                SceneReferenceController.SR.buildingManager.GetBuildingRefundCost(SceneReferenceController.SR.menuController.menuControllerClickableObject.currentBuildingModule);
        }else if (type == ToolTipID.attachmentModuleToDestroy)
        {
            destroyToolTip = tooltipAttachmentToDestroy;
            destroyList =
                SceneReferenceController.SR.buildingManager.GetBuildingRefundCost(SceneReferenceController.SR.menuController.menuControllerClickableObject.currentHoveredBuildingAttachmentModule);
        }
        else
        {
            destroyToolTip = toolTipSubmarineDestroy;
            destroyList = SceneReferenceController.SR.controllableUnitManager.GetSubmarineCostList(
                SceneReferenceController.SR.clickController.clickedControllableUnit.submarineType);
        }


        // Clears the chosen tooltip's rows, so repeated activations never stack refund rows.
        destroyToolTip.toolTipinfos.Clear();
        uiFramesItems[1].color = UIStyle.Instance.GetColour(UIColours.Red);
        uiFramesItems[2].color = UIStyle.Instance.GetColour(UIColours.Red);
        uiFramesItems[3].color = UIStyle.Instance.GetColour(UIColours.Red);

        uiFramesItems[4].color = Color.black;
        uiTextItems[0].color = Color.black;

        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipIcon.SetActive(false);

        // Unlike the other empty cases, an empty refund list hides the whole tooltip panel, not
        // just the content area.
        if (destroyList.Count <= 0)
        {
            SceneReferenceController.SR.menuController.menuControllerToolTip.tooltip.SetActive(false);
            return;
        }

        for (int i = 0; i < destroyList.Count; i++)
        {
            int destroyAmount = 0;

            // Only BuildingDestroy is scaled. Attachment modules and submarines show the full
            // listed amount, and a building not yet at ConstructionComplete shows 0 for every
            // resource.
            if (type == ToolTipID.BuildingDestroy)
            {
                if (SceneReferenceController.SR.menuController.menuControllerClickableObject.currentBuildingModule
                    .BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
                {
                    // The amount is divided by resourceReturnDivision and truncated to int: with a
                    // division of 2, a cost of 100 refunds 50; with 3, it refunds 33.
                    destroyAmount =
                        (int) (destroyList[i].amount / SceneReferenceController.SR.buildingManager
                            .resourceReturnDivision);
                }
            }
            else
            {
                destroyAmount = destroyList[i].amount;
            }

            destroyToolTip.toolTipinfos.Add(new ToolTipInfo
            {
                amount = destroyAmount,
                text = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[
                    SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(
                        destroyList[i].resourceType)].localizationKey,
                infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip.eventDecisionSprite
            });
        }

        // For submarines, two banner rows are inserted ahead of the costs, which shifts the first
        // cost to index 2.
        if (type == ToolTipID.SubmarineDestroy)
        {
            destroyToolTip.toolTipinfos.Insert(0, new ToolTipInfo
            {
                amount = 0, 
                text = "Warning!",
                infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip.eventDecisionSprite
            });
            destroyToolTip.toolTipinfos.Insert(1, new ToolTipInfo
            {
                amount = 0, 
                text = "This Destroys the Submarine!",
                infoSprite = SceneReferenceController.SR.menuController.menuControllerToolTip.eventDecisionSprite
            });
        }

        // For a submarine, rows 0 and 1 are drawn as black, centred banners with no amount. Their
        // label is written raw here rather than through Localize. Every other row gets the red
        // refund style.
        for (int i = 0; i < destroyToolTip.toolTipinfos.Count; i++)
        {
            if ((i == 0 || i == 1) && type == ToolTipID.SubmarineDestroy)
            {
                toolTipInfoItems[i].toolTipItemImageItem[0].color = UIStyle.Instance.GetColour(UIColours.Black);
                toolTipInfoItems[i].toolTipItemImageItem[1].color = UIStyle.Instance.GetColour(UIColours.Black);
                toolTipInfoItems[i].toolTipItemImageItem[2].color = UIStyle.Instance.GetColour(UIColours.Black);
                toolTipInfoItems[i].toolTipItemImageItem[3].color = UIStyle.Instance.GetColour(UIColours.Black);
                toolTipInfoItems[i].infoAmount.text = "";
                toolTipInfoItems[i].infoText.text = destroyToolTip.toolTipinfos[i].text;
                toolTipInfoItems[i].infoText.alignment = TMPro.TextAlignmentOptions.Center;
                toolTipInfoItems[i].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                continue;
            }
            
            
            toolTipInfoItems[i].toolTipItemImageItem[0].color = UIStyle.Instance.GetColour(UIColours.Red);
            toolTipInfoItems[i].toolTipItemImageItem[1].color = UIStyle.Instance.GetColour(UIColours.Red);
            toolTipInfoItems[i].toolTipItemImageItem[2].color = UIStyle.Instance.GetColour(UIColours.Red);
            toolTipInfoItems[i].toolTipItemImageItem[3].sprite =
                SceneReferenceController.SR.menuController.menuControllerToolTip.defaultSprite;
            toolTipInfoItems[i].toolTipItemImageItem[3].color = Color.black;
            toolTipInfoItems[i].toolTipTextItem[0].color = Color.black;
            toolTipInfoItems[i].toolTipTextItem[1].color = Color.black;
        }
    }

    /// <summary>
    /// Rebuilds the cloning tooltip as a single row holding the cloning manager's numberOfUses,
    /// labelled with a localization key and using the clones icon.
    /// </summary>
    public void ShowCloningCapacity()
    {
        toolTipCloningCapacity.toolTipinfos.Clear();
        var cloningCapacity = SceneReferenceController.SR.cloningManager.numberOfUses;
        uiFramesItems[1].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
        uiFramesItems[2].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
        uiFramesItems[3].color = UIStyle.Instance.GetColour(UIColours.Turquoise);

        uiFramesItems[4].color = Color.black;
        uiTextItems[0].color = Color.black;
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipIcon.SetActive(false);

        toolTipCloningCapacity.toolTipinfos.Add(new ToolTipInfo
        {
            amount = cloningCapacity,
            text = "_CurrentCloningVats",
            infoSprite = SceneReferenceController.SR.menuController.menuControllerCloning.clonesIcon
        });

        toolTipInfoItems[0].toolTipItemImageItem[0].color = Color.black;
        toolTipInfoItems[0].toolTipItemImageItem[1].color = Color.black;
        toolTipInfoItems[0].toolTipItemImageItem[2].color = Color.black;
        toolTipInfoItems[0].toolTipItemImageItem[3].sprite =
            SceneReferenceController.SR.menuController.menuControllerCloning.clonesIcon;
        toolTipInfoItems[0].toolTipItemImageItem[3].color =
            UIStyle.Instance.GetColour(UIColours.Turquoise);
        toolTipInfoItems[0].toolTipTextItem[0].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
        toolTipInfoItems[0].toolTipTextItem[1].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
    }

    /// <summary>
    /// Returns the current stock of a resource as a string, indexing allResources by the enum's
    /// integer value. It seeds header amounts at initialisation.
    /// </summary>
    public string InitaliseHeaderText(ResourceType resourceType)
    {
        return SceneReferenceController.SR.resourceController.allResources[(int) resourceType].ToString();
    }

    /// <summary>
    /// Returns the captured-animal count as a string, used as the genome tooltip's initial header
    /// amount.
    /// </summary>
    public string InitaliseHeaderTextGenomes()
    {
        return SceneReferenceController.SR.cloningManager.capturedAnimalList.Count.ToString();
    }

    #endregion

    /// <summary>
    /// Header callback passed to several tooltips, also called directly by ActivateToolTip. It
    /// writes the header amount only while the given tooltip is the shown one.
    /// </summary>
    public void UpdateHeader(ToolTip toolTip)
    {
        if (currentToolTip == toolTip)
        {
            // Population shows only its stored headerAmount, with no capacity.
            if (currentToolTip.id == ToolTipID.Population)
            {
                SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipHeaderAmountText.text =
                    currentToolTip.headerAmount.ToString();
                return;
            }

            // Each stock tooltip reads a fixed slot of allResourcesMaxStorage as its capacity;
            // Food adds two slots together. Ids without a case leave maxResource at 0.
            float maxResource = 0;
            switch (currentToolTip.id)
            {
                case ToolTipID.Food:
                    maxResource = SceneReferenceController.SR.resourceController.allResourcesMaxStorage[18] +
                                  SceneReferenceController.SR.resourceController.allResourcesMaxStorage[1];
                    break;
                case ToolTipID.Coal:
                    maxResource = SceneReferenceController.SR.resourceController.allResourcesMaxStorage[3];
                    break;
                case ToolTipID.Oil:
                    maxResource = SceneReferenceController.SR.resourceController.allResourcesMaxStorage[17];
                    break;
                case ToolTipID.Uranium:
                    maxResource = SceneReferenceController.SR.resourceController.allResourcesMaxStorage[9];
                    break;
                case ToolTipID.Steel:
                    maxResource = SceneReferenceController.SR.resourceController.allResourcesMaxStorage[15];
                    break;
                case ToolTipID.Concrete:
                    maxResource = SceneReferenceController.SR.resourceController.allResourcesMaxStorage[2];
                    break;
                case ToolTipID.QuartzGlass:
                    maxResource = SceneReferenceController.SR.resourceController.allResourcesMaxStorage[8];
                    break;
                case ToolTipID.Iron:
                    maxResource = SceneReferenceController.SR.resourceController.allResourcesMaxStorage[12];
                    break;
                case ToolTipID.Aluminium:
                    maxResource = SceneReferenceController.SR.resourceController.allResourcesMaxStorage[11];
                    break;
                case ToolTipID.Copper:
                    maxResource = SceneReferenceController.SR.resourceController.allResourcesMaxStorage[10];
                    break;
                case ToolTipID.Lead:
                    maxResource = SceneReferenceController.SR.resourceController.allResourcesMaxStorage[13];
                    break;
            }

            // For example, a headerAmount of "120" with a capacity of 500 prints "120/500"; an id
            // without a case prints "120/0".
            SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipHeaderAmountText.text =
                $"{currentToolTip.headerAmount}/{maxResource}";
        }
    }

    /// <summary>
    /// Adapter that lets the parameterless refresh subscribe to CollectionChanged. Both arguments
    /// are ignored.
    /// </summary>
    public void UpdateSubmarineToolTipInfo(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
    {
        UpdateSubmarineToolTipInfo();
    }

    /// <summary>
    /// Rebuilds the anchor and the container immediately, so that sizes match the new content
    /// within the same frame.
    /// </summary>
    public void UpdateLayoutGroups()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipAnchor);
        LayoutRebuilder.ForceRebuildLayoutImmediate(SceneReferenceController.SR.menuController.menuControllerToolTip.tooltipContainer);
    }


    /// <summary>
    /// Refreshes the submarine rows from the unit manager and styles the frame neutrally with the
    /// propeller icon. The guard skips it while InitialiseToolTips has not yet created the tooltip.
    /// </summary>
    public void UpdateSubmarineToolTipInfo()
    {
        if (toolTipSubmarineInfo == null)
        {
            return;
        }

        uiFramesItems[1].color = Color.grey;
        uiFramesItems[2].color = Color.grey;
        uiFramesItems[3].color = Color.grey;

        uiFramesItems[4].color = Color.white;
        uiFramesItems[4].sprite = UIStyle.Instance.GetSprite(UISprites.SubPropeller);
        uiTextItems[0].color = Color.white;
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipIcon.SetActive(true);
        DefaultStyleToolTips();
        // These indices follow the Add order in InitialiseToolTips. Only the amounts change here;
        // the UI texts update only through the rows' callbacks or the next activation.
        toolTipSubmarineInfo.toolTipinfos[0].amount =
            SceneReferenceController.SR.controllableUnitManager.CurrentMaxSubmarineAmount;
        toolTipSubmarineInfo.toolTipinfos[1].amount =
            SceneReferenceController.SR.controllableUnitManager.controllableUnits.Count;
        
        toolTipSubmarineInfo.toolTipinfos[3].amount =
            SceneReferenceController.SR.controllableUnitManager.GetSubmarineCount(SubmarineType.ConstructionDrone);
        toolTipSubmarineInfo.toolTipinfos[4].amount =
            SceneReferenceController.SR.controllableUnitManager.GetSubmarineCount(SubmarineType.MiningDrone);
        toolTipSubmarineInfo.toolTipinfos[5].amount =
            SceneReferenceController.SR.controllableUnitManager.GetSubmarineCount(SubmarineType.Transportation);
        toolTipSubmarineInfo.toolTipinfos[6].amount =
            SceneReferenceController.SR.controllableUnitManager.GetSubmarineCount(SubmarineType.Exploration);
        
        // UI item 2 is the heading row: black images, no amount, and the localized categories text
        // centred.
        toolTipInfoItems[2].toolTipItemImageItem[0].color = UIStyle.Instance.GetColour(UIColours.Black);
        toolTipInfoItems[2].toolTipItemImageItem[1].color = UIStyle.Instance.GetColour(UIColours.Black);
        toolTipInfoItems[2].toolTipItemImageItem[2].color = UIStyle.Instance.GetColour(UIColours.Black);
        toolTipInfoItems[2].toolTipItemImageItem[3].color = UIStyle.Instance.GetColour(UIColours.Black);
        toolTipInfoItems[2].infoAmount.text = "";
        toolTipInfoItems[2].infoText.text = LocalizationManager.Localize("_SubmarineCategoriesToolTip");
        toolTipInfoItems[2].infoText.alignment = TMPro.TextAlignmentOptions.Center;
    }

    /// <summary>
    /// Makes the coal, oil and uranium stockpile indicators flash while UV mode is on, and swaps
    /// the three consumption labels.
    /// </summary>
    public void UVModeTooltips(bool isOn)
    {
        SceneReferenceController.SR.menuController.menuControllerHUD.coalStatUIItem.stockpileLimitAnimator
            .SetBoolParam("isFlashing", isOn);
        SceneReferenceController.SR.menuController.menuControllerHUD.oilStatUIItem.stockpileLimitAnimator
            .SetBoolParam("isFlashing", isOn);
        SceneReferenceController.SR.menuController.menuControllerHUD.uraniumStatUIItem.stockpileLimitAnimator
            .SetBoolParam("isFlashing", isOn);

        // All three fuels share one key choice: the double-consumption text while UV mode is on,
        // the normal one otherwise. Rows hold keys, so the change shows on the next time
        // UpdateToolTipInfo runs.
        var coalTooltipString = isOn ? "_FuelDailyConsumptionDoubleInfoText" : "_FuelDailyConsumptionInfoText";
        coalRateOfConsumptionToolTipInfo.text = coalTooltipString;
        oilRateOfConsumptionToolTipInfo.text = coalTooltipString;
        uraniumRateOfConsumptionToolTipInfo.text = coalTooltipString;
    }

    /// <summary>
    /// Hands the current module, which is null after DeactivateToolTip, to the menu tooltip
    /// controller's placement routine.
    /// </summary>
    public void CallUpdatePanelLocation()
    {
        SceneReferenceController.SR.menuController.menuControllerToolTip.UpdatePanelLocation(currentToolTipModule);
    }

    /// <summary>
    /// The int is cast to ResourceType, and the controller's rate is truncated to int before being
    /// stored in gatheringRate for the next tooltip that shows a gathering rate.
    /// </summary>
    public void GetGatheringRate(int i)
    {
        gatheringRate = (int) SceneReferenceController.SR.resourceController.CalculateGatheringRate((ResourceType) i);
    }

    #endregion
}
