using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;


using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MenuControllerClickableObject : MonoBehaviour, IInitialise
{
    /// <summary>
    /// Status tag id passed to both AddStatusTag and RemoveObjectStatusTag in SetUpTrapUI. Because
    /// the same id is used every time, a later call can remove the tag that an earlier call added
    /// to the same trap building.
    /// </summary>
    private const string BaitStatusTagId = "23";

    /// <summary>
    /// Number of frames Update waits between runs of currentPanelUpdate. At the default of 30 the
    /// panel is redrawn on every 30th frame while a delegate is set, and any value of 1 or less
    /// redraws it every frame.
    /// </summary>
    public int frameBuffer = 30;//framerate buffer before refreshing playerUI
    /// <summary>
    /// Shape of the periodic refresh stored in currentPanelUpdate: no arguments and no result. The
    /// refresh methods therefore read what to show from the click controller or from fields of this
    /// class rather than from parameters.
    /// </summary>
    public delegate void UpdatePanel();

    [Header("General References")] 
    [SerializeField] private MenuController menuController;
    /// <summary>
    /// Pool that SetUpObservationTowerUI draws its "ToggleButton" objects from. On each rebuild
    /// those objects are deactivated and handed out again rather than destroyed.
    /// </summary>
    public SimpleObjectPooler mccoObjectPooler; 
    
    [Header("External Crew Assignment")]
    [SerializeField] public CrewAssignmentExternal crewAssignmentExternal; //reference to the external crew assignment panel
    /// <summary>
    /// Receives the unit, animal, resource, point of interest and habitat selections through its
    /// UpdateObjectUI overloads; CloseTertiaryPanels closes it.
    /// </summary>
    [SerializeField] private SelectedObjectUI selectedObjectUI;
    [SerializeField] private Text crewTypeCount;
    /// <summary>
    /// UpdateClickedObjectPanel indexes this by the integer value of a building's required
    /// specialist type, so it needs one sprite for every specialist type value, in enum order.
    /// </summary>
    public System.Collections.Generic.List<Sprite> allCrewSkillImages = new List<Sprite>();//Sprites associated with each type can be assigned in the prefab as this somewhat refers to string methodology
    /// <summary>
    /// Indexed by the sortingType argument of OnClickCycleSort; after a click exactly the chosen
    /// button stays highlighted.
    /// </summary>
    [SerializeField] private List<SharedButtonBehaviour> allCrewSortingTypes = new List<SharedButtonBehaviour>();
    [Header("Internal Crew Assignment")] 
    [SerializeField] private List<InternalCrewAssignment> internalCrewSlots = new List<InternalCrewAssignment>(0);
    /// <summary>
    /// Refresh delegate polled by Update. Assigning a method starts the throttled refresh and
    /// CloseAllPanels sets it back to null to stop it; UpdateCurrentPanel calls it without a null
    /// check.
    /// </summary>
    public UpdatePanel currentPanelUpdate;
    /// <summary>
    /// Frames counted since the last refresh. It only advances while currentPanelUpdate is set and
    /// is reset to zero after each refresh.
    /// </summary>
    private int frameCounter;
    
    /// <summary>
    /// Filled by InitCrewVitals with one element per vital definition;
    /// UpdateClickedObjectPanel(Crew) pairs element i with vital definition i.
    /// </summary>
    public List<CrewDefaultVital> allCrewVitalUIElements = new List<CrewDefaultVital>();
    /// <summary>
    /// SetControllableUnitText hides every entry and then writes only the first one, so rows from
    /// an earlier selection never stay visible.
    /// </summary>
    [SerializeField] private List<ResourceListingBehaviour> allResourceListingBehaviours = new List<ResourceListingBehaviour>();

    [Header("Multiselect")]
    [SerializeField] private List<Button> multiselectNameButtons = new List<Button>();
    [SerializeField] private List<Text> multiselectNameTexts = new List<Text>();

    [Header("Crew Scroll View Lists")]
    public List<CrewDisplayUIObject> allAvailableCrewScrollViewItems = new List<CrewDisplayUIObject>();
    /// <summary>
    /// Rebuilt by UpdateAllExternalCrewScrollView with every crew member who does not work in the
    /// current building; OnClickAddCrewToBuilding picks its candidate from this list.
    /// </summary>
    [SerializeField] private List<Crew> allAvailableCrew = new List<Crew>();
    /// <summary>
    /// Objects destroyed and then forgotten by ClearDroneReassignmentUI.
    /// </summary>
    private List<GameObject> activeDroneSlots = new List<GameObject>();

    [Header("Selection Panels")] [SerializeField]
    private GameObject selectedObjectPanel; //Main panel with tabs and panel functionality
    /// <summary>
    /// Index 0 is opened for buildings, 1 for crew and 2 for drones, animals and resources.
    /// SelectMainPanel keeps parentPanelForFunctionality visible only when index 0 is chosen.
    /// </summary>
    public List<GameObject> mainSelectionPanels; //panels that are active from tabs
    public GameObject parentPanelForFunctionality; //the panel that the tabs are housed in, so we don't toggle unnecessary tabs
    [SerializeField] private GameObject buildingInfoPanel;//Panel that houses buildings panels only
    
    [Header("Power Grid Info")] 
    public GameObject buildingPowerGridInfoPanel;
    public Text powerGridNameText;
    public Text powerGridOutputText;
    public Text powerGridDemandText;

    [Header("Building Icon Images")]
    public Image buildingIconBG;
    public Image buildingIcon;
    
    [Header("Building Crew Effect Elements")] 
    [SerializeField] private GameObject buildingRequiredSkillTextGameObject;
    [SerializeField] private Text buildingRequiredSkillText;
    [SerializeField] private Image buildingRequiredSkillTextBackground;
    [SerializeField] private Image buildingRequiredSkillImage;
    [SerializeField] private GameObject buildingEfficiencyGameObject;
    [SerializeField] private Text buildingProductivityText;
    [SerializeField] private Slider buildingProductivitySlider;
    [SerializeField] private Image buildingProductivitySliderImage;
    [SerializeField] private Image buildingProductivitySliderBackgroundImage;
    [SerializeField] private Image efficiencyCrossHatchBackground;
    
    [Header("Building Operability")]
    [SerializeField] private Image buildingOperableImage;
    [SerializeField] private Text buildingOperableText;
    /// <summary>
    /// Index 0 is used while the building is fully functional and index 1 otherwise, so both colour
    /// arrays need at least two entries.
    /// </summary>
    [SerializeField] private Color[] operableImageColours;
    [SerializeField] private Color[] operableTextColours;

    [Header("Building Text Elements")]
    public Image buildingImage;
    public Text generalNameText;
    [SerializeField] private Text generalDescriptionText;
    [SerializeField] private TextMeshProUGUI buildingPowerAmount;
    [SerializeField] private TextMeshProUGUI buildingPowerGrid;
    [SerializeField] private TextMeshProUGUI buildingOxygenAmount;
    [SerializeField] private TextMeshProUGUI buildingOxygenGrid;
    [SerializeField] private TextMeshProUGUI buildingAirQuality;
    [SerializeField] private TextMeshProUGUI buildingEmployed;
    [SerializeField] private TextMeshProUGUI buildingEmployedPercentage;
    [SerializeField] private Image airQualityBG;
    [SerializeField] private Image airQualityIcon;
    [SerializeField] private Text buildingIntegrityText;
    [SerializeField] private Text buildingStatusText;
    [Header("Building GameObjects")] 
    [SerializeField] private GameObject buildingIntegrityObject;
    [SerializeField] private Button destroyBuildingButton;
    [SerializeField] private Button repairBuildingButton;
    [SerializeField] private GameObject repairQueuedHighlight;
    [SerializeField] private Animator repairBuildingButtonAnimator;
    [SerializeField] private Image destroyBuildingImage;
    [SerializeField] private Image repairBuildingImage;
    [SerializeField] private Slider buildingIntegritySlider;
    
    [Header("Tabs")] 
    [SerializeField] private GameObject tabParentPanel; //the parent that tabs come under
    [SerializeField] private GameObject crewTabButton;
    [SerializeField] private GameObject buildingSpecificTabButton;
    [SerializeField] private GameObject biomePanel;
    [SerializeField] private Text buildingSpecificTabText;
    [SerializeField] private Text crewTabText;
    /// <summary>
    /// Indexed by the category argument of SetActivePanelButton.
    /// </summary>
    [SerializeField] private List<SharedButtonBehaviour> buildingTabButtons;
    [SerializeField] private GameObject powerOnButton;
    [SerializeField] private GameObject powerOffButton;
    [SerializeField] private Image powerNoToggleImage;
    
    [Header("Building Function Panels")] 
    public List<GameObject> buildingPanels; //panels that can be active in the tertiary tabs
    
    [Header("Power / Oxygen Generator Specific")]
    [Header("Power")] [Space(10)]
    [SerializeField] private TextMeshProUGUI powerOutput;
    [SerializeField] private TextMeshProUGUI powerResourceName;
    [SerializeField] private TextMeshProUGUI burnTime;
    [SerializeField] private TextMeshProUGUI resourceConsumed;
    [SerializeField] private Image powerResourceImage;
    [Space(10)]
    [Header("Oxygen")]
    [SerializeField] private TextMeshProUGUI oxygenOutput;
    [Header("Power Grid Specific")]
    [SerializeField] private TextMeshProUGUI powerGrid;
    [SerializeField] private TextMeshProUGUI powerGridOutput;
    [SerializeField] private TextMeshProUGUI powerGridDemand;
    [Header("Oxygen Grid Specific")]
    [SerializeField] private TextMeshProUGUI oxygenGrid;
    [SerializeField] private TextMeshProUGUI oxygenGridSupply;
    [SerializeField] private TextMeshProUGUI oxygenGridDemand;
    [SerializeField] private TextMeshProUGUI airQualityPercent;
    [SerializeField] private Slider airQualitySlider;
    [Header("Power Generator Scroll View Elements Generators")]
    public bool powerGeneratorHasRetrievedAllocatedPowers;//powergenerator can retrieve allocated power grid... have to set this due to awake failing to run for some reason
    [HideInInspector] public bool oxygenGeneratorHasRetrievedActiveOxygenBuildings;//check if this oxygen generator has been initialized

    
    [Header("Vehicle Manufacturing Specific")]
    [SerializeField] private GameObject buildingNumberOfConstructedItemsTextObj;
    [SerializeField] private Text buildingNumberOfConstructedItemsText;

    [Header("Crew Assignment")]
    public GameObject allAvailableCrewGameObject;
    [SerializeField] private GameObject allCrewScrollViewParent;
    [SerializeField] private GameObject buildingCrewScrollViewParent;
    [SerializeField] private GameObject crewScrollViewItem;
    [SerializeField] private Text employedCrewAmountText;
    [SerializeField] private Image noCrewWarningImage;
    [SerializeField] private InternalCrewListingInventory internalCrewListingInventory;
    [SerializeField] private ExternalCrewListingInventory externalCrewListingInventory;
    public GameObject crewHoverPanel;
    public Dropdown crewFilter;
    [SerializeField] private string[] crewSkillGrades = { "E", "E+", "D", "D+", "C", "C+", "B", "B+", "A", "A+" };
    /// <summary>
    /// One localisation key per option of crewFilter, looked up by option position. It needs at
    /// least as many entries as the dropdown has options, and the caption uses the entry of the
    /// selected value.
    /// </summary>
    [SerializeField] private string[] crewFilterLocalisation;

    /// <summary>
    /// Role chosen in OpenAllCrewPanel. UpdateAllExternalCrewScrollView reads its specialist type
    /// to pick the crew group and the highlighted button, and skips that step entirely while it is
    /// null.
    /// </summary>
    [HideInInspector] public BuildingRole buildingRoleToFill;
    [Header("Crew Vitals")] 
    public GameObject crewPersonalStatsPanel;
    public GameObject crewVitalParentGameObject;
    public CrewDefaultVital defaultCrewVitalPrefab;//prefab for vitals to appear in external listing
    public Sprite vitalIconHealth;
    public Sprite vitalIconHunger;
    public Sprite vitalIconOxygen;
    public Sprite vitalIconSanity;
    public Sprite vitalIconGeneric;
    [SerializeField] private Image maxHealthImage;
    [SerializeField] private Image maxSanityImage;
    [SerializeField] private Image crewImage;
    [SerializeField] private Text crewStatusText;
    [SerializeField] private Text crewJobText;

    [Header("Crew Skill Stats Text Elements")] 
    public GameObject crewSkillStatsPanel;
    [SerializeField] private Text dexterityText;
    [SerializeField] private Text intelligenceText;
    [SerializeField] private Text mentalFortitudeText;
    [SerializeField] private Text physicalityText;
    [SerializeField] private Text socialSkillText;
    
    [Header("Crew Traits Text Elements")] 
    [SerializeField] private Text crewTraitText;
    [Header("Current Crew Module")]
    [SerializeField] private Crew currentCrewModule;
    [Header("Animal Elements")]
    [SerializeField] private Image fishIconImage;
    [SerializeField] private Text rarityType;
    [SerializeField] private Text genomeGroupText;
    [SerializeField] private List<string> animalRarityTypeKeys;
    public List<string> animalGenomeGroupKeys;
    
    [Header("Drone Elements")]
    [SerializeField] private Text droneStatus;
    [SerializeField] private Text droneRiskText;
    [SerializeField] private GameObject resourcesHeldPanel;
    [SerializeField] private GameObject droneSearchFeatures;
    [SerializeField] private GameObject subSearchCategoriesPanel;
    [SerializeField] private Text droneSearchCategoryText;
    [SerializeField] private Text droneDescriptionText;
    [SerializeField] private GameObject droneSearchCategoriesPanel;
    [SerializeField] private GameObject searchAreaButtonImage;
    public SubSearchInventory subSearchInventory;
    /// <summary>
    /// Appended to by each PopulateSubSearchList call and then reduced to distinct values, so
    /// repeated calls do not duplicate entries.
    /// </summary>
    public List<ResourceType> litResourceTypes;
    /// <summary>
    /// SetMiningSubCategory compares the chosen category index against the count of this list.
    /// </summary>
    public List<ResourceType> allResources;
    [SerializeField] private List<string> controllableUnitStateKeys;
    [Header("Resource Elements")] 
    
    [SerializeField] private Text resourceCategoryText;
    [SerializeField] private Text rarityText;
    [SerializeField] private Text resourceAmountText;
    [Header("Building Function Buttons")] 
    [SerializeField] private List<GameObject> buildingFunctionButtons;
    [SerializeField] private List<GameObject> fullScreenButtons;
    [Header("Current Building Module")]
    [HideInInspector] public BuildingModule currentBuildingModule;
    /// <summary>
    /// Set by OnClickRepairBuilding; OnClickPowerToggle falls back to it when no building is
    /// current.
    /// </summary>
    private BuildingModule selectedBuildingModuleForRepair;
    /// <summary>
    /// DroneproductionUI draws progress only while this is set and its manufacturing module is the
    /// one reporting.
    /// </summary>
    public BuildingModule currentVehicleManufacturingBuilding;
    [SerializeField] private List<BuildingEfficiencyItem> buildingEfficiencyItems;
    /// <summary>
    /// Receives the productivity slider value and text from UpdateClickedObjectPanel so it can show
    /// or hide its effect items for that score.
    /// </summary>
    [SerializeField] private BuildingEfficiencyItem buildingEfficiencyItem;
    /// <summary>
    /// Indexed by the integer value of the building's required specialist type, in the same way as
    /// allCrewSkillImages and skillBackgroundColours.
    /// </summary>
    public Color[] skillColours;
    public Color[] skillBackgroundColours;
    
    [Header("Full Screen references")] 
    [SerializeField] private Button closeFullScreenButton;

    [Header("Reassign Drone references")] 
    [SerializeField] private GameObject droneReassingmentCanvas;
    [SerializeField] private GameObject droneReassignmentSlot;
    [SerializeField] private Transform droneReassignmentPanel;
    [SerializeField] private Text subDropDownHeader;

    [Header("Drone Manufacturing references")] 
    public GameObject vehicleInProductionPanel;
    [SerializeField] public GameObject vehicleLayoutGroupPanel;
    [SerializeField] public Slider percentageCompleteSlider;
    [SerializeField] public Text percentageCompleteText;
    [SerializeField] public Text vehicleConstructionProgressText;

    [Header("Embryonics references")] 
    [SerializeField] private GameObject buildingMenuEmbryonicsLoadingpanel;
    [SerializeField] private Slider buildingMenuEmbryonicsLoadingPanelSlider;
    [SerializeField] private Text buildingMenuEmbryonicsLoadingPanelSliderText;
    public GameObject sciencePointsUIObject;

    [Header("Sonar Tower")] 
    public SonarTowerItemsInventory sonarTowerItemsInventory;
    [SerializeField] private Text sonarCoolDownTimeText;
    [SerializeField] private Slider sonarCoolDownTimeSlider;
    [SerializeField] private GameObject sonarTowerCoolDownPanel;
    [SerializeField] private GameObject sonarTowerBeaconSelectionPanel;
    [SerializeField] private Slider sonarThreatAggressionTracker;

    [SerializeField] private Slider sonarTowerCoolDownTimeSlider;
    
    [Header("Sonar Detection")] 
    public Image detectionCircle;
    [SerializeField] private Text sonarBeaconTypeText;
    [SerializeField] private Image sonarBeaconTypeIcon;
    [SerializeField] private Image sonarBeaconDetectionCircleTypeIcon;
    [SerializeField] private Image sonarBeaconTypeIconBG;
    [SerializeField] private Image sonarBeaconDetectionCircle;
    [SerializeField] private Image sonarBeaconDetectionCircleGradientFrame;
    [SerializeField] private Image sonarBeaconDetectionCircleTypeIconBackground;
    public List<string> sonarBeaconNameKeys = new List<string>();
    /// <summary>
    /// Indexed by the scan type passed to OnClickLaunchSonarBeacon, so it needs an entry for every
    /// scan type a button can send.
    /// </summary>
    public List<string> sonarBeaconDensityKeys = new List<string>();
    
    [Header("Building Awaiting Construction")] 
    public WaitingConstructionInventory waitingConstructionInventory;
    [SerializeField] private GameObject underConstructionPanel;
    [SerializeField] private Text buildingConstructionStatusText;
    [SerializeField] private TextMeshProUGUI constructionProgressPercentage;
    [SerializeField] private Slider constructionProgressSlider;
    [SerializeField] private GameObject awaitingConstructionPanel;
    [SerializeField] private TextMeshProUGUI awaitingConstructionText;
    /// <summary>
    /// Layouts forced to rebuild after the construction panel is filled, so texts that just changed
    /// are measured in the same frame.
    /// </summary>
    [SerializeField] private List<RectTransform> constructionUI = new List<RectTransform>(0);
    
    public bool menuShortcut; //door menus do not write to the log

    public bool fullScreenPanelOpen;
    public GameObject cloningFullScreenPanel;

    [Header("Tunnel Cost Panel")] 
    public GameObject tunnelLineCostPanel;
    [SerializeField] private TextMeshProUGUI costResourceName;
    [SerializeField] private TextMeshProUGUI costResourceAmount;
    [SerializeField] private Image costResourceImage;
    [SerializeField] private TextMeshProUGUI messageText;
    
    [Header("Central Hub")] 
    [SerializeField] private TextMeshProUGUI centralHubPowerOutput;
    [SerializeField] private TextMeshProUGUI centralHubPowerGrid;
    [SerializeField] private TextMeshProUGUI centralHubPowerSupply;
    [SerializeField] private TextMeshProUGUI centralHubPowerDemand;
    [SerializeField] private TextMeshProUGUI centralHubOxygenOutput;
    [SerializeField] private TextMeshProUGUI centralHubOxygenGrid;
    [SerializeField] private TextMeshProUGUI centralHubOxygenSupply;
    [SerializeField] private TextMeshProUGUI centralHubOxygenDemand;
    [Header("Research Panel")] 
    public Text scienceProductionText;
    public ResearchModuleInfoDisplay researchModuleInfoDisplay;
   
    [Header("Mining Relay Panel")]
    public Dropdown inRangeResourcesDropdown;
    [SerializeField] private Text assignedAvailableMiningSubs;
    public Text miningRateText;
    [SerializeField] private Text subsAssignedAny;
    [SerializeField] private Text relayTotalResourcesText;
    [SerializeField] private GameObject anyResourceHighlight;
    [SerializeField] private GameObject anyResourceIncrease;
    [SerializeField] private GameObject anyResourceDecrease;
    /// <summary>
    /// Backing field for the OnSelectedResourceIndex property.
    /// </summary>
    private int onSelectedResourceIndex;
    
    [Header("Trap Building Panel")] 
    public GameObject trapBuildingPanel;
    public Transform trapBuildingGroupParent;
    public Dropdown trapBuildingTargets;
    public Toggle trapSpeedSlow;
    public Toggle trapSpeedMedium;
    public Toggle trapSpeedFast;
    private int trapAnimalIndex = 0;
    public Dropdown baitListDropdown;
    public FaunaTrapInventory faunaTrapInventory;
    [Header("Bait Button and Rarity")]
    public GameObject baitSelectionPanel;
    [SerializeField] private GameObject baitButtonSelectedObject;
    [SerializeField] private TMP_Text baitButtonDefaultObjectText;
    [SerializeField] private TMP_Text baitButtonHighlightObjectText;
    [SerializeField] private TMP_Text baitButtonSelectedObjectText;
    
    
    [SerializeField] private TMP_Text selectedBaitRarityText;
    [SerializeField] private Image selectedBaitRarityBG;
    [SerializeField] private Image selectedBaitRaritySprite;
    public List<Sprite> FaunaRaritySprites = new List<Sprite>();
    /// <summary>
    /// Indexed by an animal rarity value and, for the bait shown in the trap panel, by that value
    /// minus one. It needs an entry for every rarity value the targets can have.
    /// </summary>
    public List<string> FaunaRarityStrings = new List<string>();
    [Header("Target Fauna Details")] 
    [SerializeField] private TMP_Text targetFaunaNameText;
    [SerializeField] private TMP_Text targetFaunaLatinNameText;
    [SerializeField] private TMP_Text targetFaunaPopulationText;
    [Header("Target Fauna Rarity")]     
    [SerializeField] private TMP_Text targetFaunaRarityText;
    [SerializeField] private Image targetFaunaRaritySprite;
    [SerializeField] private Image targetFaunaRarityBG;
    [Header("Target Fauna Mutation")] 
    [SerializeField] private TMP_Text targetFaunaMutationText;
    [SerializeField] private Image targetFaunaMutationSprite;
    [SerializeField] private Image targetFaunaMutationBG;
    [Header("Target Fauna Potency")] 
    [SerializeField] private TMP_Text targetFaunaPotencyText;
    [SerializeField] private Image targetFaunaPotencySprite;
    [SerializeField] private Image targetFaunaPotencyBG;
    [Header("Target Fauna Uses")] 
    [SerializeField] private TMP_Text targetFaunaUsesText;
    [SerializeField] private Image targetFaunaUsesSprite;
    [SerializeField] private Image targetFaunaUsesBG;
    [Header("Capture Slider")] 
    [SerializeField] private Slider faunaCaptureSlider;
    [SerializeField] private TMP_Text faunaCaptureSliderText;
    [SerializeField] private TMP_Text faunaCaptureSliderLabelText;
    [SerializeField] private Image faunaCaptureSliderBG;
    [SerializeField] private Image faunaCaptureSliderFillBar;
    [SerializeField] private Image faunaCaptureSliderSprite;
    [Header("Basic Bait Inventory Item")] 
    [SerializeField] private SharedButtonBehaviour basicBaitButton;
    [SerializeField] private TMP_Text baitRequiredText;
    [SerializeField] private GameObject basicBaitInventoryObject;

    [Header("Marine Stabiliser Panel")] 
    public StabiliserSpeciesInventory stabiliserSpeciesInventory;
    [SerializeField] Slider stabiliserSlider;
    [SerializeField] TextMeshProUGUI replenishmentTime;
    
    [Header("Observation Tower Panel")] 
    public Transform observationGroupParent;

    [Header("Oil Drill Panel")]
    [SerializeField] private Text drillInstructionText;
    [SerializeField] private Text gatherRateText;
    [SerializeField] private Image gatherRateColorImage;
    
    [Header("Oil Well Panel")]
    [SerializeField] private Text oilWellMaxGatherRate;
    [SerializeField] private Text oilWellCurrentGatherRate;
    
    [Header("Localisation")]
    public List<string> resourceRarityTypeKeys;
    public List<string> resourceCategoryTypeKeys;
    [SerializeField] private List<string> buildingRequiredSkillLocalisationKeys;
    /// <summary>
    /// Entry 0 is used for the idle state and for any state that matches nothing, entry 1 for crew
    /// moving to a building.
    /// </summary>
    [SerializeField] private List<string> crewStateStringLocalisationKeys;
    
    //Properties
    public int OnSelectedResourceIndex { get => onSelectedResourceIndex; set => onSelectedResourceIndex = value; }
    public BuildingModule currentHoveredBuildingAttachmentModule; //building currently being hovered with building list

    public MiningRelayResourceListing miningRelayResourceListing;
    public HospitalPatientInventory hospitalPatientInventory;

    [Header("Hospital Panel")] 
    [SerializeField] private Text assignedAvailableHospitalBeds;
    /// <summary>
    /// When true, UpdateClickedObjectPanel(BuildingModule) throws after filling the panel, and its
    /// own catch logs the exception together with the building name.
    /// </summary>
    public bool forceThrow;

    #region Initialisation

    /// <summary>
    /// Hides every panel through CloseAllPanels, which also clears the refresh delegate, and sets
    /// powerGeneratorHasRetrievedAllocatedPowers back to false.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        CloseAllPanels();
        powerGeneratorHasRetrievedAllocatedPowers = false;
    }

    /// <summary>
    /// Runs the Lua function VitalStart when the script defines it, then instantiates one vital
    /// element under crewVitalParentGameObject for each vital definition. It appends, so every call
    /// adds another full set, and it must run before a crew member is shown because
    /// UpdateClickedObjectPanel(Crew) walks these elements.
    /// </summary>
    public void InitCrewVitals()
    {
        var setVitals = LuaController.lua.state.getFunction("VitalStart");
        if (setVitals != null)
        {
            setVitals.call();
        }
        for (var i = 0; i < SceneReferenceController.SR.crewManager.vitalDefinitions.Count; i++)
        {
            var newVital = Instantiate(defaultCrewVitalPrefab.gameObject, crewVitalParentGameObject.transform);
            allCrewVitalUIElements.Add(newVital.GetComponent<CrewDefaultVital>());
        }
    }
    
    #endregion
    
    #region Update
    
    /// <summary>
    /// While a refresh delegate is set the counter climbs by one each frame; when it reaches
    /// frameBuffer the delegate runs and the counter restarts, so 30 frames at 60 frames per second
    /// means two refreshes a second. The counter is not reset when the delegate is cleared, so a
    /// newly assigned delegate can first run before a full buffer has passed.
    /// </summary>
    private void Update()//void for updating the menuController UI active menu items. Use FrameBuffer to define cap update rate and improve performance
    {
        if (currentPanelUpdate != null)
        {
            frameCounter++;
            if (frameCounter >= frameBuffer)
            {
                UpdateCurrentPanel();
                frameCounter = 0;
            }
        }
    }
    #endregion
    
    #region MainPanelMethods
    
    /// <summary>
    /// Shows the shared selected-object panel and leaves active only the entry of
    /// mainSelectionPanels that equals currentPanel, closing the building menu when the match is
    /// found. A panel that is not in the list leaves every entry hidden.
    /// </summary>
    public void SelectMainPanel(GameObject currentPanel) //Activate tab panels
    {
        selectedObjectPanel.SetActive(true);
        for (var i = 0; i < mainSelectionPanels.Count; i++)
        {
            if (currentPanel == mainSelectionPanels[i]) //we have found the right panel
            {
                mainSelectionPanels[i].SetActive(true);
                //check if the building menu is open and close it
                SceneReferenceController.SR.menuController.menuControllerBuilding.CloseBuildingMenu();
                if (currentPanel != mainSelectionPanels[0])//this ensures the tertiary tabs close but submenus such as Change facility remain active
                {
                    parentPanelForFunctionality.SetActive(false);
                }
                else
                {
                    parentPanelForFunctionality.SetActive(true);
                }
            }
            else
            {
                mainSelectionPanels[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Building counterpart of SelectMainPanel for buildingPanels: it shows the building info panel
    /// and the repair, destroy and power widgets, then leaves only currentPanel active.
    /// OpenBuildingSpecificPanel calls it with the fixed index for the building kind.
    /// </summary>
    public void SelectPanel(GameObject currentPanel)//Toggle tertiary panels for buildings
    {
        selectedObjectPanel.SetActive(true);
        buildingInfoPanel.SetActive(true);
        ToggleAdditionalUIElements(true);
        for (var i = 0; i < buildingPanels.Count; i++)
        {
            if (currentPanel == buildingPanels[i])
            {
                buildingPanels[i].SetActive(true);
            }
            else
            {
                buildingPanels[i].SetActive(false);
            }
        }
    }

    private void CloseTertiaryPanels()//Toggle tertiary panels for buildings or just active the parent for all panels
    {
        selectedObjectUI.ClosePanel();
    }
    
    /// <summary>
    /// Hides the tooltip, the selected-object panel, grid info, both power buttons, the crew pool,
    /// every building panel and the crew hover panel, and clears currentPanelUpdate so Update stops
    /// refreshing. Event subscriptions are left in place; ClearAllSubscriptions removes those.
    /// </summary>
    public void CloseAllPanels()
    {
        menuController.menuControllerToolTip.HideTooltip();
        selectedObjectPanel.SetActive(false);
        buildingPowerGridInfoPanel.SetActive(false);
        CloseTertiaryPanels();
        powerOnButton.SetActive(false);
        powerOffButton.SetActive(false);
        allAvailableCrewGameObject.SetActive(false);
        for (var i = 0; i < buildingPanels.Count; i++) //set all active to false
        {
            buildingPanels[i].SetActive(false);;
        }
        currentPanelUpdate = null;
        crewAssignmentExternal.hoverPanel.gameObject.SetActive(false);
        SceneReferenceController.SR.menuController.menuControllerBuilding.HideBuildingCost();
    }

    /// <summary>
    /// Removes the handlers that OpenBuildingSpecificPanel, UpdateClickedObjectPanel and
    /// SetUpTrapUI attach to this building's modules. Removing a C# event handler that is not
    /// attached has no effect, so it can be called for any building; for a sonar module the handler
    /// is removed from the scene's sonar tower manager rather than from the building.
    /// </summary>
    public void ClearAllSubscriptions(BuildingModule building)//unsubscribes all events for updating UI when a building is unselected
    {
        if (building.researchModule)
        {
            building.researchModule.OnRDOutputChange -= UpdateResearchBuildingUI;
        }

        if (building.oxygenGeneratorModule)
        {
            building.oxygenGeneratorModule.OnO2OutputChange -= UpdateOxygenGeneratorUI;
        }

        if (building.powerGeneratorModule)
        {
            building.powerGeneratorModule.OnPowerOutputChange -= UpdatePowerGeneratorPanel;
        }

        if (building.genomeHuntingModule)
        {
            building.genomeHuntingModule.OnFishCapture -= UpdateBaitPool;
            building.genomeHuntingModule.OnCounterValueChanged -= UpdateTrapUI; 
        }

        if (building.sonarTowerModule)
        {
            building.sonarTowerModule.OnCooldownChange -= UpdateSonarTowerUI;
        }

        if (building.sonarModule)
        {
            SceneReferenceController.SR.sonarTowerManager.OnScanCooldownChange -= UpdateSonarBeaconUI;
        }
    }
    
    /// <summary>
    /// Detaches the (sender, unit) overload of UpdateControllableUnitUI from this unit's status
    /// change event.
    /// </summary>
    public void ClearAllSubscriptions(ControllableUnit unit)//unsubscribes all events for updating UI when a unit is unselected
    {
        unit.OnSubStatusChange -= UpdateControllableUnitUI;
    }
    #endregion

    #region UpdateMethods

    /// <summary>
    /// Runs the stored refresh delegate once; callers must make sure currentPanelUpdate is not
    /// null, as Update does.
    /// </summary>
    public void UpdateCurrentPanel()//runs the current update panel technical only
    {
        currentPanelUpdate();
    }

    /// <summary>
    /// Marks the button for this building type as selected in the persistent event system, then
    /// builds the panel for the building the click controller holds.
    /// </summary>
    public void SetUpClickedBuildingUI(BuildingTypesEnum currentBuildingType)//for building selection UI
    {
        SceneReferenceController.SR.persistantController.persistentEventSystem.SetSelectedButton(currentBuildingType);
        OpenBuildingSpecificPanel(SceneReferenceController.SR.clickController.clickedBuildingModule);
    }
    /// <summary>
    /// Refresh target for the building panel. It rereads the click controller's building on each
    /// call, so when assigned to currentPanelUpdate it keeps following the latest click.
    /// </summary>
    public void UpdateClickedBuildingUI()
    {
        UpdateClickedObjectPanel(SceneReferenceController.SR.clickController.clickedBuildingModule);
    }

    public void UpdateClickedCrewUI()
    {
        UpdateClickedObjectPanel(SceneReferenceController.SR.clickController.clickedCrew);
    }

    /// <summary>
    /// Argument-free form that fits currentPanelUpdate; the event form below adds a filter by unit.
    /// </summary>
    public void UpdateControllableUnitUI()
    {
        selectedObjectUI.UpdateObjectUI(SceneReferenceController.SR.clickController.clickedControllableUnit);
    }

    /// <summary>
    /// Event handler form: status changes from any unit other than the one currently clicked are
    /// ignored, so many units can share this one subscriber.
    /// </summary>
    public void UpdateControllableUnitUI(object sender, ControllableUnit unit)
    {
        if (unit == SceneReferenceController.SR.clickController.clickedControllableUnit)
        {
            selectedObjectUI.UpdateObjectUI(unit);
        }
    }

    public void UpdateAnimalUI()
    {
        selectedObjectUI.UpdateObjectUI(SceneReferenceController.SR.clickController.clickedAnimal);
    }

    public void UpdateResourceUI()
    {
        selectedObjectUI.UpdateObjectUI(SceneReferenceController.SR.clickController.clickedResource);
    }

    public void UpdatePointOfInterestUI()
    {
        selectedObjectUI.UpdateObjectUI(SceneReferenceController.SR.clickController.clickedPointOfInterest);
    }
    
    /// <summary>
    /// Hides every building function button. The panel builders call it near the end so buttons
    /// from an earlier selection do not stay on screen.
    /// </summary>
    private void ResetBuildingButtons() //reset ugly building buttons that are editor scripted as permanent UI elements for tertiary tabs for buildings
    {
        for (int i = 0; i < buildingFunctionButtons.Count; i++)
        {
            buildingFunctionButtons[i].SetActive(false);
        }
    }
    /// <summary>
    /// Picks and fills the building-specific tab for currentBuilding and makes it current.
    /// Reselecting the building that is already current while the crew pool is open returns early
    /// and changes nothing else. Otherwise the chain below takes the first matching kind, so the
    /// order of the tests decides which panel a building with several modules gets.
    /// </summary>
    public void OpenBuildingSpecificPanel(BuildingModule currentBuilding)
    {
        tabParentPanel.SetActive(true);
        ToggleBiomePanel(false);
        if (currentBuildingModule == SceneReferenceController.SR.clickController.clickedBuildingModule && allAvailableCrewGameObject.activeSelf)
        {
            allAvailableCrewGameObject.SetActive(true);
            return;
        }
        allAvailableCrewGameObject.SetActive(false);
        currentBuildingModule = currentBuilding;
        
        // Repair, destroy and power widgets are turned on here for active buildings other than the
        // hub and stockpiles; SelectPanel also turns them on whenever it picks a panel.
        if (currentBuilding.buildingType != BuildingTypesEnum.CentralHub && currentBuilding.stockpileModule == null && currentBuilding.BuildingActivityToggle)
        {
            ToggleAdditionalUIElements(true);
        }
        SelectMainPanel(mainSelectionPanels[0]);
        // Both power buttons are shown only when the building allows toggling, and
        // TogglePowerButtons then keeps the one that matches the current activity state.
        EnableDisablePowerButton(currentBuilding.showBuildingActivityToggle);
        if (currentBuilding.showBuildingActivityToggle)
        {
            TogglePowerButtons(currentBuilding.BuildingActivityToggle);
        }
       
        // The icon comes from the prefab manager's building list by type; the under-construction
        // branch below replaces it with the resource sprite.
        buildingIcon.sprite = SceneReferenceController.SR.prefabManager.GetBuildingSprite( SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(currentBuilding.buildingType));

        //When constructed
        if (currentBuilding.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
        {
            // Main and mini hubs use panel 19 and hide the integrity and operability widgets.
            if (currentBuilding.buildingType == BuildingTypesEnum.CentralHub || currentBuilding.buildingType == BuildingTypesEnum.MiniHub)
            {
                SelectPanel(buildingPanels[19]);
                buildingIntegrityObject.SetActive(false);
                buildingOperableImage.gameObject.SetActive(false);
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Turquoise);
            }
            else if (currentBuilding.habitationModule != null)
            {
                //no panels to be active, only basic info
                buildingSpecificTabButton.SetActive(false);
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Green);
            }
            else if (currentBuilding.powerGeneratorModule)
            {
                SelectPanel(buildingPanels[1]);
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.PowerYellow);
            }
            else if (currentBuilding.oxygenGeneratorModule)
            {
                SelectPanel(buildingPanels[2]);
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Blue);
            }
            else if (currentBuilding.buildingType == BuildingTypesEnum.CloningLab)
            {
                SelectPanel(buildingPanels[6]);
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Turquoise);
            }
            else if (currentBuilding.researchModule)
            {
                // Research output changes drive UpdateResearchBuildingUI while this building is
                // selected; ClearAllSubscriptions removes the handler.
                currentBuilding.researchModule.OnRDOutputChange += UpdateResearchBuildingUI;
                SelectPanel(buildingPanels[5]);
                // Current science output is shown through the _UnlockCostText format with a
                // leading plus sign.
                scienceProductionText.text = "+" + LocalizationManager.Localize("_UnlockCostText",currentBuilding.researchModule.CurrentScienceOutput);
                researchModuleInfoDisplay.ShowReseachModuleInfo(currentBuilding.researchModule);
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Turquoise);
            }
            else if (currentBuilding.buildingType == BuildingTypesEnum.VehicleManufacturing)
            {
                SelectPanel(buildingPanels[3]);
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Purple);
            }
            else if (currentBuilding.sonarModule)
            {
                // Sonar modules, sonar towers and stockpiles hide the crew tab.
                ToggleCrewTab(false);
                SelectPanel(buildingPanels[17]);
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Purple);
            }
            else if (currentBuilding.sonarTowerModule)
            {
                ToggleCrewTab(false);
                // Beacon cooldown changes from the tower drive UpdateSonarTowerUI while this
                // building is selected.
                currentBuilding.sonarTowerModule.OnCooldownChange += UpdateSonarTowerUI;
                SelectPanel(buildingPanels[4]);
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Purple);
            }
            else if (currentBuilding.stockpileModule != null)
            {
                ToggleCrewTab(false);
                SelectPanel(buildingPanels[0]);
                // Food stockpiles are green, building material and fuel stockpiles orange; any
                // other stockpile type keeps whatever colour the icon background already had.
                if (currentBuilding.stockpileModule.stockpileType == StockpileTypeEnum.Food)
                {
                    buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Green);
                }
                else if (currentBuilding.stockpileModule.stockpileType == StockpileTypeEnum.BuildingMaterial)
                {
                    buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
                }
                else if (currentBuilding.stockpileModule.stockpileType == StockpileTypeEnum.Fuel)
                {
                    buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
                }
            }
            else if (currentBuilding.productionModule != null)
            {
                // The manufacturing UI is refreshed right after the panel is shown. The colour
                // follows the produced resource, and resources not listed keep the existing
                // colour.
                SelectPanel(buildingPanels[7]);//change to a production panel instead so we can use for conveyor belless production resources as well
                menuController.menuControllerManufacturing.UpdateManufacturingUI();
                if (currentBuilding.productionModule.resource == ResourceType.Coal)
                {
                    buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.FuelOrange);
                }
                else if (currentBuilding.productionModule.resource == ResourceType.Concrete)
                {
                    buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
                }
                else if (currentBuilding.productionModule.resource == ResourceType.Steel)
                {
                    buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
                }
                else if (currentBuilding.productionModule.resource == ResourceType.LowQualityFood || currentBuilding.productionModule.resource == ResourceType.HighQualityFood)
                {
                    buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Green);
                }
            }
            else if (currentBuilding.buildingType == BuildingTypesEnum.ConnectingTunnel ||
                     currentBuilding.buildingType == BuildingTypesEnum.Elevator ||
                     currentBuilding.buildingType == BuildingTypesEnum.Junction || 
                     currentBuilding.buildingType == BuildingTypesEnum.PowerLine)
            {
                // Tunnels, elevators, junctions and power lines share panel 9 and a common name.
                SelectPanel(buildingPanels[9]);
                generalNameText.text = LocalizationManager.Localize("_BuildingConnectingTunnelText");//we overwrite the default value (road box) that buildingManager uses to create the road box tunnel string in awake
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Blue);
            }
            else if (currentBuilding.buildingType == BuildingTypesEnum.SubmarineCommand)
            {
                SelectPanel(buildingPanels[11]);
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Purple);
            }
            else if (currentBuilding.buildingType == BuildingTypesEnum.MiningRelay)
            {
                // SetUpMiningRelayUI reads currentBuildingModule, which is assigned above, so this
                // call has to come after that assignment; the same holds for the trap, observation
                // tower and oil setups below.
                SelectPanel(buildingPanels[12]);
                SetUpMiningRelayUI();
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            }
            else if (currentBuilding.buildingType == BuildingTypesEnum.GenomeHunter || currentBuilding.buildingType == BuildingTypesEnum.AdvancedFaunaTrap)
            {
                // Capture events refresh the bait pool through UpdateBaitPool, which ignores every
                // building other than the current one.
                currentBuilding.genomeHuntingModule.OnFishCapture += UpdateBaitPool;
                SelectPanel(buildingPanels[13]);
                SetUpTrapUI();
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Pink);
            }
            else if (currentBuilding.buildingType == BuildingTypesEnum.ObservationTower)
            {
                SelectPanel(buildingPanels[16]);
                SetUpObservationTowerUI();
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Green);
            }
            else if (currentBuilding.buildingType == BuildingTypesEnum.OilDrill)
            {
                // Oil drills and oil wells share panel 14; SetUpOilDrillUI and SetUpOilWellUI
                // switch which texts inside it are enabled.
                SelectPanel(buildingPanels[14]);
                SetUpOilDrillUI();
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            }
            else if (currentBuilding.buildingType == BuildingTypesEnum.OilWell)
            {
                SelectPanel(buildingPanels[14]);
                SetUpOilWellUI();
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            }
            else if (currentBuilding.powerGridModule != null)
            {
                //no panels to be active, only basic info
                buildingSpecificTabButton.SetActive(false);
                // Grid buildings hide the building-specific tab button but still use panel 15 for
                // grid output.
                SelectPanel(buildingPanels[15]);
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.PowerYellow);
            }
            else if (currentBuilding.medicalBayModule != null)
            {
                SelectPanel(buildingPanels[18]);
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Green);
            }
            else if (currentBuilding.stabiliserModule != null)
            {
                // The slider range is the full production time, so UpdateStabiliserUI can set the
                // remaining time directly as its value.
                stabiliserSlider.maxValue = currentBuilding.stabiliserModule.baseProductionTime;
                SelectPanel(buildingPanels[20]);
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Pink);
            }
            // Once construction is complete the construction progress handler is detached; the
            // else branch attaches it while the building is still being built.
            currentBuilding.OnBuildingConstructionPercentageChange -= UpdateBuildingConstructionPanel;
        }
        else
        {
            currentBuilding.OnBuildingConstructionPercentageChange += UpdateBuildingConstructionPanel;
            // Called once directly so the panel is correct before the first progress event
            // arrives; the building is passed as both sender and argument, which also passes the
            // handler's current-building check.
            UpdateBuildingConstructionPanel(currentBuilding, currentBuilding);
            SelectPanel(buildingPanels[10]);
            buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            buildingIcon.sprite = UIStyle.Instance.GetSprite(UISprites.Resource);
            // Texts changed above need a forced layout rebuild to be sized correctly.
            RebuildConstructionUI();
        }

        // Grid info is shown for power generators and power lines only.
        if (currentBuilding.powerGeneratorModule != null || currentBuilding.powerLineModule != null)
        {
            buildingPowerGridInfoPanel.SetActive(true);
        }
        else
        {
            buildingPowerGridInfoPanel.SetActive(false);
        }
        
        // Grid text is refreshed for every building; a building without a grid gets placeholder
        // text.
        UpdatePowerGridUI(currentBuilding);
    }

    /// <summary>
    /// Construction progress handler that ignores any building that is not current. With
    /// construction units present it shows progress as 100 minus the remaining share of the build
    /// time, so remaining time equal to the full time shows 0 and no remaining time shows 100.
    /// Without units it lists the cost: the whole cost in orange when stock covers it, otherwise
    /// only the missing resources in red.
    /// </summary>
    public void UpdateBuildingConstructionPanel(object sender, BuildingModule constructingBuilding)
    {
        if (constructingBuilding != currentBuildingModule) { return; }

        var costList = SceneReferenceController.SR.buildingManager.GetBuildingCostList(constructingBuilding.buildingType);
        if (constructingBuilding.constructionUnits.Count > 0)
        {
            buildingConstructionStatusText.text = LocalizationManager.Localize("_BuildingUnderConstructionText");
            awaitingConstructionPanel.SetActive(false);
            underConstructionPanel.SetActive(true);
            float constructedValue = 100-((constructingBuilding.RemainingTimeToConstruct/constructingBuilding.timeToConstruct)*100);
            constructionProgressSlider.value = constructedValue;
            constructionProgressPercentage.text = constructionProgressSlider.value + "%";
        }
        else
        {
            awaitingConstructionPanel.SetActive(true);
            underConstructionPanel.SetActive(false);
            // The inventory is cleared before either list is created so rows from an earlier
            // refresh do not remain.
            waitingConstructionInventory.inventoryBase.ClearInventory();
            awaitingConstructionText.text = LocalizationManager.Localize("_AwaitingConstructionText");
            if (SceneReferenceController.SR.controllableUnitManager.resourceController.HasRequiredResources(costList))
            {
                awaitingConstructionText.text = LocalizationManager.Localize("_AwaitingConstructionText");
                waitingConstructionInventory.CreateInventory<ResourceCapacity>(costList);
                // Each slot's first image and first two TMP texts are recoloured, so the slot
                // prefab must provide them.
                for (var i = 0; i < waitingConstructionInventory.inventoryBase.inventorySlots.Count; i++)
                {
                    waitingConstructionInventory.inventoryBase.inventorySlots[i].imagesItems[0].color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
                    waitingConstructionInventory.inventoryBase.inventorySlots[i].textItemsTMP[0].color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
                    waitingConstructionInventory.inventoryBase.inventorySlots[i].textItemsTMP[1].color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
                }
            }
            else
            {
                awaitingConstructionText.text = LocalizationManager.Localize("_RequiresResourceForConstruction");
                var missingCostList = SceneReferenceController.SR.controllableUnitManager.resourceController.GetMissingResources(costList);
                waitingConstructionInventory.CreateInventory<ResourceCapacity>(missingCostList);
                for (var i = 0; i < waitingConstructionInventory.inventoryBase.inventorySlots.Count; i++)
                {
                    waitingConstructionInventory.inventoryBase.inventorySlots[i].imagesItems[0].color = UIStyle.Instance.GetColour(UIColours.Red);
                    waitingConstructionInventory.inventoryBase.inventorySlots[i].textItemsTMP[0].color = UIStyle.Instance.GetColour(UIColours.Red);
                    waitingConstructionInventory.inventoryBase.inventorySlots[i].textItemsTMP[1].color = UIStyle.Instance.GetColour(UIColours.Red);
                }
            }
        }
    }

    private void RebuildConstructionUI()//forces text to update properly
    {
        for (var i = 0; i < constructionUI.Count; i++)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(constructionUI[i]);
        }
    }
    
    /// <summary>
    /// Reopens the panel only when the building on display is still the clicked one, is not null,
    /// and a sonar beacon is not being placed.
    /// </summary>
    public void UpdateBuildingMenuAfterConstruction(BuildingModule buildingModule)
    {
        //Don't want to call this event if the previous window is a menu that has been loaded
        //We therefore check if the menu panels is open and there has been a click object change
        if (currentBuildingModule == SceneReferenceController.SR.clickController.clickedBuildingModule && currentBuildingModule != null && !SceneReferenceController.SR.objectPlacement.placingSonarBeacon)
        {
            OpenBuildingSpecificPanel(SceneReferenceController.SR.clickController.clickedBuildingModule);
        }
    }
    public void ToggleBiomePanel(bool toggle)
    {
        biomePanel.SetActive(toggle);
    }
    
    public void ToggleCrewTab(bool toggle)
    {
        crewTabButton.SetActive(toggle);
    }

    /// <summary>
    /// Fills the shared fields for a selected building: name, description, integrity, repair and
    /// destroy buttons, power, oxygen, crew, productivity and status, then the per-kind panels that
    /// are already active. Everything runs inside a try, so an exception partway leaves the fields
    /// filled up to that point and is logged with the building's object name instead of
    /// propagating. It reads which panels are active, so it depends on OpenBuildingSpecificPanel
    /// having chosen them first.
    /// </summary>
    public void UpdateClickedObjectPanel(BuildingModule currentBuilding)
    {
        try
        {

            double buildingCrewPercentage = 0;
        
            // The drone reassignment canvas is closed whenever a building panel is refreshed.
            if (droneReassingmentCanvas.activeInHierarchy)
            {
                droneReassingmentCanvas.SetActive(false);
            }
        
            // Making the building current here is what lets the event handlers below recognise it
            // as the one on display.
            currentBuildingModule = currentBuilding;
            //Building sprite
            buildingImage.sprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.buildings[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(currentBuilding.buildingType)].buildingSelectionSprite;
            //building localisation keys for readable building names
            generalNameText.text = ((LocalizationManager.Localize(currentBuilding.objectName)) + " " + (SceneReferenceController.SR.buildingManager.GetBuildingNumber(currentBuilding))).ToUpper();
            generalDescriptionText.gameObject.SetActive(true);
            generalDescriptionText.text = LocalizationManager.Localize(currentBuilding.objectDescription);
            buildingEfficiencyGameObject.SetActive(true);
            buildingIntegrityObject.SetActive(true);
            // The integrity value is used both as the percent text and as the slider value.
            buildingIntegrityText.text = currentBuilding.BuildingIntegrity + "%";
            buildingIntegritySlider.value = currentBuilding.BuildingIntegrity;
            // Hubs, elevator shafts, stockpiles and destroyed hubs cannot be destroyed, so the
            // button is swapped for its inactive image.
            if (currentBuilding.buildingType == BuildingTypesEnum.CentralHub || currentBuilding.buildingType == BuildingTypesEnum.ElevatorShaft || currentBuilding.stockpileModule != null || currentBuilding.buildingType == BuildingTypesEnum.DestroyedCentralHub)
            {
                destroyBuildingButton.gameObject.SetActive(false);
                destroyBuildingImage.gameObject.SetActive(true);
            }
            else
            {
                destroyBuildingButton.gameObject.SetActive(true);
                destroyBuildingImage.gameObject.SetActive(false);
            }

            // Repair is offered only when integrity is below 100, no repair units are assigned and
            // repair is neither queued nor under way, and its animator is switched on. A building
            // marked for repair only gets the queued highlight and keeps the button state it had;
            // any other case shows the disabled image and stops the animator.
            if (currentBuilding.BuildingIntegrity < 100 && currentBuilding.repairUnits.Count == 0 && currentBuilding.currentBuildingIntegrityState != BuildingModule.BuildingIntegrityState.MarkedForRepair && currentBuilding.currentBuildingIntegrityState != BuildingModule.BuildingIntegrityState.Repairing)
            {
                repairBuildingButton.gameObject.SetActive(true);
                repairBuildingImage.gameObject.SetActive(false);
                repairQueuedHighlight.SetActive(false);
                if (!repairBuildingButtonAnimator.enabled)
                {
                    repairBuildingButtonAnimator.enabled = true;
                }
            }
            else if(currentBuilding.currentBuildingIntegrityState == BuildingModule.BuildingIntegrityState.MarkedForRepair)
            {
                repairQueuedHighlight.SetActive(true);
            }
            else
            {
                repairQueuedHighlight.SetActive(false);
                repairBuildingButton.gameObject.SetActive(false);
                repairBuildingImage.gameObject.SetActive(true);
                repairBuildingButtonAnimator.enabled = false; 
            }

            // Panel 0 is shown for finished buildings that need crew and are not habitats.
            // Finished habitats and lights hide panels 0 and 11, and lights also get a bulb icon
            // on purple.
            if (currentBuilding.RequiresCrew && currentBuilding.habitationModule == false)
            {
                if(currentBuilding.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
                {
                    buildingPanels[0].SetActive(true);
                }
            }
            else if (currentBuilding.habitationModule && currentBuilding.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
            {
                buildingPanels[0].SetActive(false);
                buildingPanels[11].SetActive(false);
            }
            else if (currentBuilding.lightModule && currentBuilding.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
            {
                buildingPanels[0].SetActive(false);
                buildingPanels[11].SetActive(false);
                buildingIconBG.color = UIStyle.Instance.GetColour(UIColours.Purple);
                buildingIcon.sprite = UIStyle.Instance.GetSprite(UISprites.LightBulb);
            }
            else
            {
                buildingPanels[0].SetActive(false);
            }
            //Update extra UI elements for power, oxygen, and air quality

            if (currentBuilding.requiresPower)
            {
                // A grid name is shown as its last character only, so a grid named "Grid 3" shows
                // "3"; without a grid a question mark is shown.
                var PowerGridInfo = currentBuilding.powerGridRef;
                if (PowerGridInfo == null)
                {
                    buildingPowerGrid.text = "?";
                    buildingPowerAmount.text = currentBuilding.CurrentPower + "/" + currentBuilding.RequiredPower;
                }
                else
                {
                    buildingPowerGrid.text = PowerGridInfo.powerGridName[^1..];
                    buildingPowerAmount.text = currentBuilding.CurrentPower + "/" + currentBuilding.RequiredPower;
                    
                }
            }
            else if (currentBuilding.buildingType == BuildingTypesEnum.CentralHub || currentBuilding.powerGeneratorModule != null)
            {
                // Hubs and generators show 0/0 for consumption but still show their grid.
                var PowerGridInfo = currentBuilding.powerGridRef;
                if (PowerGridInfo == null)
                {
                    buildingPowerGrid.text = "?";
                    buildingPowerAmount.text = "0" + "/" + "0";
                }
                else
                {
                    buildingPowerGrid.text = PowerGridInfo.powerGridName[(PowerGridInfo.powerGridName.Length - 1)..];
                    buildingPowerAmount.text = "0" + "/" + "0";//we aren't in need of power remember to calculate output instead
                }
            }
            else
            {
                buildingPowerGrid.text = "?";
                buildingPowerAmount.text = "0" + "/" + "0";
            }

            // Buildings that need oxygen, and the hub below, show the air quality modifier in blue
            // with a plus sign when it is zero or above, and in red without the added sign when it
            // is negative, because a negative number already prints its minus.
            if (currentBuilding.requiresOxygen)
            {
                airQualityBG.color = UIStyle.Instance.GetColour(UIColours.DarkBlue);
                airQualityIcon.color = UIStyle.Instance.GetColour(UIColours.Blue);
                if (currentBuilding.airQualityModifier >= 0)
                {
                    buildingAirQuality.text = "+" + currentBuilding.airQualityModifier + "%";
                }
                else
                {
                    airQualityBG.color = UIStyle.Instance.GetColour(UIColours.DarkRed);
                    airQualityIcon.color = UIStyle.Instance.GetColour(UIColours.Red);

                    buildingAirQuality.text = currentBuilding.airQualityModifier + "%";
                }
                var oxygenGridinfo = currentBuilding.oxygenGridRef;
                if (oxygenGridinfo == null)
                {
                    buildingOxygenGrid.text = "?";
                    buildingOxygenAmount.text = currentBuilding.CurrentOxygen + "/" + currentBuilding.RequiredOxygen;
                }
                else
                {
                    buildingOxygenGrid.text = oxygenGridinfo.OxygenGridName[^1..];
                    buildingOxygenAmount.text = currentBuilding.CurrentOxygen + "/" + currentBuilding.RequiredOxygen;
                }
            }
            else if (currentBuilding.buildingType == BuildingTypesEnum.CentralHub)
            {
                airQualityBG.color = UIStyle.Instance.GetColour(UIColours.DarkBlue);
                airQualityIcon.color = UIStyle.Instance.GetColour(UIColours.Blue);
                if (currentBuilding.airQualityModifier >= 0)
                {
                    buildingAirQuality.text = "+" + currentBuilding.airQualityModifier + "%";
                }
                else
                {
                    airQualityBG.color = UIStyle.Instance.GetColour(UIColours.DarkRed);
                    airQualityIcon.color = UIStyle.Instance.GetColour(UIColours.Red);

                    buildingAirQuality.text = currentBuilding.airQualityModifier + "%";
                }
                // The hub variant differs only in showing a question mark for air quality when it
                // has no oxygen grid.
                var oxygenGridinfo = currentBuilding.oxygenGridRef;
                if (oxygenGridinfo == null)
                {
                    buildingOxygenGrid.text = "?";
                    buildingOxygenAmount.text = currentBuilding.CurrentOxygen + "/" + currentBuilding.RequiredOxygen;
                    buildingAirQuality.text = "?";
                }
                else
                {
                    buildingOxygenGrid.text = oxygenGridinfo.OxygenGridName[(oxygenGridinfo.OxygenGridName.Length - 1)..];
                    buildingOxygenAmount.text = currentBuilding.CurrentOxygen + "/" + currentBuilding.RequiredOxygen;
                }
            }
            else
            {
                buildingOxygenGrid.text = "?";
                buildingOxygenAmount.text = "0" + "/" + "0";
                buildingAirQuality.text = "0%";
            }
            
            //Update crew employed
            if (currentBuilding.buildingRoles.Count > 0)
            {
                // Habitats other than the hub count residents against roles; 3 residents for 4
                // roles gives 3 / 4 = 0.75, times 100 = 75, rounded to 75%. With no residents the
                // percentage reads N/A.
                if (currentBuilding.habitationModule != null && currentBuilding.buildingType != BuildingTypesEnum.CentralHub)
                {
                    if (currentBuilding.buildingRoles.Count > 0 && currentBuilding.allResidentialCrew.Count > 0)
                    {
                        buildingCrewPercentage = ((double)currentBuilding.allResidentialCrew.Count / (double)currentBuilding.buildingRoles.Count); //stops casting as integer
                        buildingCrewPercentage *= 100;
                        buildingCrewPercentage = Math.Round(buildingCrewPercentage, 0);
                        buildingEmployed.text = (currentBuilding.allResidentialCrew.Count) + "/" + currentBuilding.buildingRoles.Count;
                        buildingEmployedPercentage.text = buildingCrewPercentage + "%";
                    }
                    else
                    {
                        buildingEmployed.text = currentBuilding.allResidentialCrew.Count + "/" + currentBuilding.buildingRoles.Count;
                        buildingEmployedPercentage.text = "N/A";
                    }
                }
                else if (currentBuilding.buildingType == BuildingTypesEnum.CentralHub)
                {
                    // Hub residents are shown against a fixed 99.
                    buildingEmployed.text = currentBuilding.allResidentialCrew.Count + "/99";
                    buildingEmployedPercentage.text = "N/A";
                }
                else
                {
                    // Workplaces compute the same percentage from workplace crew, with N/A when
                    // nobody works there.
                    if (currentBuilding.buildingRoles.Count > 0 && currentBuilding.allWorkplaceCrew.Count > 0)
                    {
                        buildingCrewPercentage =
                            ((double)currentBuilding.allWorkplaceCrew.Count / (double)currentBuilding.buildingRoles.Count); //stops casting as integer
                        buildingCrewPercentage *= 100;
                        buildingCrewPercentage = Math.Round(buildingCrewPercentage, 0);
                        buildingEmployed.text = (currentBuilding.allWorkplaceCrew.Count) + "/" + currentBuilding.buildingRoles.Count;
                        buildingEmployedPercentage.text = buildingCrewPercentage + "%";
                    }
                    else
                    {
                        buildingEmployed.text = currentBuilding.allWorkplaceCrew.Count + "/" + currentBuilding.buildingRoles.Count;
                        buildingEmployedPercentage.text = "N/A";
                    }
                }
            }
            else if (currentBuilding.recreationalModule != null)
            {
                // Recreational buildings use secondary roles and recreation crew. When either
                // count is zero the percentage shows the untouched starting value, 0%.
                if(currentBuilding.recreationalModule != null)
                {
                    if (currentBuilding.secondaryBuildingRoles.Count > 0 && currentBuilding.allRecreationCrew.Count > 0)
                    {
                        buildingCrewPercentage = ((double)currentBuilding.allRecreationCrew.Count /
                                                  (double)currentBuilding.secondaryBuildingRoles.Count); //stops casting as integer
                        buildingCrewPercentage *= 100;
                        buildingCrewPercentage = Math.Round(buildingCrewPercentage, 0);
                        buildingEmployed.text = (currentBuilding.allRecreationCrew.Count) + "/" +
                                                currentBuilding.secondaryBuildingRoles.Count;
                        buildingEmployedPercentage.text = buildingCrewPercentage + "%";
                    }
                    else
                    {
                        buildingEmployed.text = currentBuilding.allRecreationCrew.Count + "/" + currentBuilding.secondaryBuildingRoles.Count;
                        buildingEmployedPercentage.text = buildingCrewPercentage + "%";
                    }
                }
            }
            else
            {
                buildingEmployed.text = "0" + "/" +  "0";
                buildingEmployedPercentage.text = "N/A";
            }

            //Update building productivity
            if (currentBuilding.buildingRoles.Count > 0 || currentBuilding.ignoreEfficiency )
            {
                // Required skill text, background, icon and icon colour are all looked up by the
                // integer specialist type. CalculateProductivity's string goes to the text, the
                // raw efficiency score drives the slider, and the slider's integer value then
                // feeds the efficiency item.
                buildingEfficiencyGameObject.SetActive(true);
                    buildingRequiredSkillText.text = LocalizationManager.Localize(("_" + currentBuilding.buildingRequiredSpecialistType));

                    buildingRequiredSkillTextBackground.color = skillBackgroundColours[(int)currentBuilding.buildingRequiredSpecialistType];
                    buildingRequiredSkillImage.sprite = allCrewSkillImages[(int)currentBuilding.buildingRequiredSpecialistType];
                    buildingRequiredSkillImage.color = skillColours[(int)currentBuilding.buildingRequiredSpecialistType];
                
                buildingProductivityText.text = currentBuilding.CalculateProductivity(currentBuilding.buildingEfficiencyScore);
                var buildingEfficiencyScore = currentBuilding.CalculateProductivity(currentBuilding.buildingEfficiencyScore);

                buildingProductivitySlider.value = currentBuilding.buildingEfficiencyScore;
                buildingEfficiencyItem.ShowEffectInfo((int)buildingProductivitySlider.value,buildingProductivityText.text); //toggle items based on efficiency score
                
                
            }
            else
            {
                // Without roles or the ignore flag productivity is all or nothing: 100% when fully
                // functional, 0% otherwise.
                if(currentBuilding.FullyFunctional)
                {
                    buildingProductivitySlider.value = 100;
                    buildingProductivityText.text = buildingProductivitySlider.value.ToString() + "%";
                }
                else
                {
                    buildingProductivitySlider.value = 0;
                    buildingProductivityText.text = buildingProductivitySlider.value.ToString() + "%";
                }
            }
            //update name of tab depending on if building is residential
            if (currentBuilding.habitationModule != null)
            {
                 crewTabText.text = LocalizationManager.Localize("_CrewTabText");
            }
            else
            {
                crewTabText.text = LocalizationManager.Localize("_HabitationModuleTabText");
            }

            // The handler is removed before it is added, so repeated refreshes of the same
            // generator leave exactly one subscription from this class.
            if (buildingPanels[1].activeSelf)
            {
                currentBuilding.CalculateBuildingSkillScore();//immediately calculate skills when first building is selected to avoid 0% efficiency power generation output
                UpdatePowerGeneratorPanel(this,currentBuilding);
                currentBuilding.powerGeneratorModule.OnPowerOutputChange -= UpdatePowerGeneratorPanel;
                currentBuilding.powerGeneratorModule.OnPowerOutputChange += UpdatePowerGeneratorPanel;
            } 
            // Hub, grid and oxygen panels are handled as alternatives; an oxygen generator gets
            // the same remove-then-add treatment as the power generator.
            if (buildingPanels[19].activeSelf)
            {
                UpdateCentralHubPanel(currentBuilding);
            }
            else if(buildingPanels[15].activeSelf)
            {
                UpdatePowerGridPanel(currentBuilding);
            }
            else if (buildingPanels[2].activeSelf)
            {
                currentBuilding.CalculateBuildingSkillScore();//immediately calculate skills when first building is selected to avoid 0% efficiency power generation output
                UpdateOxygenGeneratorUI(this,currentBuilding);
                currentBuilding.oxygenGeneratorModule.OnO2OutputChange -= UpdateOxygenGeneratorUI;
                currentBuilding.oxygenGeneratorModule.OnO2OutputChange +=UpdateOxygenGeneratorUI;
                SetOxygenGeneratorText(currentBuilding);
            }

            if (currentBuilding.miningRelayModule)
            {
                UpdateMiningRelayUI();
            }

            if (currentBuilding.medicalBayModule)
            {
                UpdateHospitalUI();
            }
            if (currentBuilding.stabiliserModule)
            {
                UpdateStabiliserUI();
            }

            if (currentBuilding.sonarTowerModule)
            {
                UpdateSonarTowerUI(this, currentBuilding);
            }

            // A sonar module attached to a tower shows its parent tower's beacon cooldown.
            if (currentBuilding.sonarModule != null && currentBuilding.sonarModule.parentSonarTowerModule)
            {
                var parentTower = currentBuilding.sonarModule.parentSonarTowerModule;
                UpdateSonarTowerUI(this, parentTower.buildingModule);
            }
            
            // FullyFunctional picks the operable or not-operable badge.
            if (currentBuilding.FullyFunctional)
            {
                ToggleBuildingOperability(true);
            }
            else
            {
                ToggleBuildingOperability();
            }

            // Status text and the button reset run last, after all panels are filled.
            CheckBuildingStatus(currentBuilding);
            ResetBuildingButtons();
            if (forceThrow)
            {
                throw new NullReferenceException();
            }
        }
        catch (Exception ex)
        {
            // The log message names the building's GameObject, or says Null building when no
            // building was passed.
            var buildingName = currentBuilding != null ? currentBuilding.gameObject.name : "Null building";
            Debug.LogError("Error showing clicked object info for: " + buildingName + "\n\t" +ex);
        }
    }

    /// <summary>
    /// Recomputes the generator's current oxygen output from the building efficiency score and
    /// stores it on the module before display, so this handler also changes module state. Supply,
    /// demand and air quality come from the oxygen grid, which must exist; air quality is clamped
    /// to 0 to 100, so 130 shows 100%.
    /// </summary>
    public void UpdateOxygenGeneratorUI(object sender, BuildingModule currentBuilding)
    {
        var Oxygen = LocalizationManager.Localize("_MetresCubedText");
        currentBuilding.oxygenGeneratorModule.currentOxygenOutput = currentBuilding.oxygenGeneratorModule.CalculateOxygenOutputFromScore(currentBuilding.buildingEfficiencyScore);
        oxygenOutput.text = currentBuilding.oxygenGeneratorModule.currentOxygenOutput + Oxygen;
        var oxygenGridName = currentBuilding.oxygenGridRef.OxygenGridName;
        oxygenGrid.text = oxygenGridName[^1..];
        oxygenGridSupply.text = currentBuilding.oxygenGridRef.totalOxygenOutput.ToString();
        oxygenGridDemand.text = currentBuilding.oxygenGridRef.totalOxygenDemand.ToString();
       airQualityPercent.text = Math.Clamp(currentBuilding.oxygenGridRef.AirQuality,0,100) + "%";
       airQualitySlider.value = Math.Clamp(currentBuilding.oxygenGridRef.AirQuality,0,100);
    }
    /// <summary>
    /// Ignores research output changes from any building other than the current one.
    /// </summary>
    public void UpdateResearchBuildingUI(object sender, BuildingModule currentBuilding)
    {
        if (currentBuilding != currentBuildingModule )
        {
            return;
        }
        researchModuleInfoDisplay.ShowReseachModuleInfo(currentBuilding.researchModule);
    }

    /// <summary>
    /// Divides the current scan cooldown by the scan interval and multiplies by 100 for the slider;
    /// the int cast drops any fraction.
    /// </summary>
    public void UpdateSonarBeaconUI(object sender, EventArgs args)
    {
        var percentAmount = (int)((SceneReferenceController.SR.sonarTowerManager.CurrentScanCooldownTime /
                                   SceneReferenceController.SR.sonarTowerManager.scanIntervalInSeconds) * 100);
        sonarCoolDownTimeSlider.value = percentAmount;
    }
    
    /// <summary>
    /// When every beacon slot is used the launch choices are hidden and the slider shows the beacon
    /// cooldown as a truncated percentage, so 15 of 60 gives 25; otherwise the launch choices are
    /// shown. The building passed in must have a sonar tower module.
    /// </summary>
    public void UpdateSonarTowerUI(object sender, BuildingModule currentBuilding)
    {
        if (currentBuilding.sonarTowerModule.currentNumberOfSonarBeacons == currentBuilding.sonarTowerModule.maxNumberOfSonarBeacons)
        {
            sonarTowerCoolDownPanel.SetActive(true);
            sonarTowerBeaconSelectionPanel.SetActive(false);
            var percentAmount = (int)(((float)currentBuilding.sonarTowerModule.CurrentBeaconCooldown / (float)currentBuilding.sonarTowerModule.launchBeaconCooldown) * 100);
            sonarTowerCoolDownTimeSlider.value = percentAmount;
        }
        else
        {
            sonarTowerCoolDownPanel.SetActive(false);
            sonarTowerBeaconSelectionPanel.SetActive(true);
        }
    }
    /// <summary>
    /// Status priority while the building is switched on: missing oxygen (not for oxygen
    /// generators), then missing power, then no workplace crew for crewed non-habitats, then not
    /// fully functional, else active. A switched-off building reads inactive whatever its other
    /// state.
    /// </summary>
    private void CheckBuildingStatus(BuildingModule buildingModule)
    {
        if (buildingModule.BuildingActivityToggle)
        {
            if (buildingModule.CurrentOxygen == 0 && buildingModule.requiresOxygen && buildingModule.oxygenGeneratorModule == null)
            {
                buildingStatusText.text = LocalizationManager.Localize("_BuildingRequiresOxygen");
            }
            else if (buildingModule.CurrentPower == 0 && buildingModule.requiresPower)
            {
                buildingStatusText.text = LocalizationManager.Localize("_BuildingRequiresPower");
            }
            else if (buildingModule.allWorkplaceCrew.Count == 0 && buildingModule.RequiresCrew == true && buildingModule.habitationModule == false)
            {
                buildingStatusText.text = LocalizationManager.Localize("_BuildingRequiresCrew");
            }
            else if (!buildingModule.FullyFunctional)
            {
                buildingStatusText.text = LocalizationManager.Localize("_BuildingInactive");
            }
            else
            {
                buildingStatusText.text = LocalizationManager.Localize("_BuildingActive");
            }
            
        }
        else
        {
            buildingStatusText.text = LocalizationManager.Localize("_BuildingInactive");
        }
    }
    /// <summary>
    /// Crew counterpart of the building refresh: it hides building-only widgets, opens crew panel
    /// 1, refreshes the crew's description and role, then fills name, portrait, status, job and
    /// vitals.
    /// </summary>
    public void UpdateClickedObjectPanel(Crew currentCrew)
    {
        buildingIntegrityObject.SetActive(false);
        powerOnButton.SetActive(false);
        powerOffButton.SetActive(false);
        ToggleAdditionalUIElements(false);
        tabParentPanel.SetActive(false);
        currentCrewModule = currentCrew;
        SelectMainPanel(mainSelectionPanels[1]);//set the panel to crew info panel
        destroyBuildingButton.gameObject.SetActive(false);
        repairBuildingButton.gameObject.SetActive(false);
        UpdateCrewDescription(currentCrew);
        UpdateCrewStatusRole(currentCrew);
        buildingEfficiencyGameObject.SetActive(false);

        // The crew's sprite index must be valid for the crew manager's sprite list.
        crewImage.sprite = SceneReferenceController.SR.crewManager.allCrewSprites[currentCrew.crewSpriteIndex];
        generalNameText.text = currentCrew.crewFirstName + " " + currentCrew.crewLastName;
        generalDescriptionText.gameObject.SetActive(true);
        generalDescriptionText.text = currentCrew.crewDescription;
        crewStatusText.text = SetCrewStatus(currentCrew);
        //get the current building name the crew member is in
        if (currentCrew.currentBuildingModule != null)
        {
            // Job text prefers the building the crew is in, then its destination, and otherwise
            // says the crew is searching.
            crewJobText.text = LocalizationManager.Localize(currentCrew.currentBuildingModule.objectName);
        }
        else if (currentCrew.destinationBuildingModule != null)
        {
            crewJobText.text = LocalizationManager.Localize(currentCrew.destinationBuildingModule.objectName);
        }
        else
        {
            crewJobText.text = LocalizationManager.Localize("_CrewSearchingText");
        }

      // Element i shows vital definition i: the icon by definition id, the localised name, and the
      // value from vitalValues[i + 1] rounded to a whole number, so the crew's vital list is read
      // one slot ahead of the definitions.
      for (var i = 0; i < allCrewVitalUIElements.Count; i++)
        {
            allCrewVitalUIElements[i].vitalImage.overrideSprite = ImageForVital(SceneReferenceController.SR.crewManager.vitalDefinitions[i].id);
            allCrewVitalUIElements[i].name = Assets.SimpleLocalization.LocalizationHelper.TryToLocalize(SceneReferenceController.SR.crewManager.vitalDefinitions[i].name);
            allCrewVitalUIElements[i].vitalNameText.text = Assets.SimpleLocalization.LocalizationHelper.TryToLocalize(SceneReferenceController.SR.crewManager.vitalDefinitions[i].name);//set name
            allCrewVitalUIElements[i].vitalSlider.value = Mathf.RoundToInt(currentCrewModule.vitalValues[i+1].currentValue);//set bar
            allCrewVitalUIElements[i].vitalCurrentAmountText.text =   allCrewVitalUIElements[i].vitalSlider.value.ToString();//set text
        }
        

        // Only the first genome effect is shown, as effect and multiplier percent; a crew with
        // none gets empty text.
        if (currentCrew.genomeEffects.Count > 0)
        {
            crewTraitText.text = currentCrew.genomeEffects[0].resourceEffect + " " + currentCrew.genomeEffects[0].effectMultiplier + "%";
        }
        else
        {
            crewTraitText.text = "";
        }
     
        
        ResetBuildingButtons();
    }

    /// <summary>
    /// Maps vital definition ids 1 to 4 to their dedicated icons; any other id gets the generic
    /// icon.
    /// </summary>
    private Sprite ImageForVital(int id)
    {
        switch (id)
        {
            case 1 :
                return vitalIconHealth;
            case 2 :
                return vitalIconHunger;
            case 3 :
                return vitalIconOxygen;
            case 4 :
                return vitalIconSanity;
            default:
                return vitalIconGeneric;
        }
    }

    /// <summary>
    /// Fills the shared panel for a drone or submarine and opens panel 2. The unit's current state
    /// computes the status text, which is stored on the unit before being shown, and the risk text
    /// follows whether the unit is lit.
    /// </summary>
    public void SetControllableUnitText(ControllableUnit controllableUnit)
    {
        allAvailableCrewGameObject.SetActive(false);
        droneSearchFeatures.SetActive(false);
        if (controllableUnit.IsLit)
        {
           droneRiskText.text = LocalizationManager.Localize("_ControllableUnitLowRiskText");
        }
        else
        {
            droneRiskText.text = LocalizationManager.Localize("_ControllableUnitHighRiskText");
        }
        
        buildingEfficiencyGameObject.SetActive(false);
        tabParentPanel.SetActive(false);
        ResetBuildingButtons();
        generalNameText.text = LocalizationManager.Localize(controllableUnit.objectName);
        destroyBuildingButton.gameObject.SetActive(false);
        repairBuildingButton.gameObject.SetActive(false);
        buildingIntegrityObject.SetActive(true);
        buildingIntegrityText.text = controllableUnit.Integrity + "%";
        buildingIntegritySlider.value = controllableUnit.Integrity;
        generalDescriptionText.text = LocalizationManager.Localize(controllableUnit.objectDescription);
        generalDescriptionText.gameObject.SetActive(false);
        SelectMainPanel(mainSelectionPanels[2]);
        controllableUnit.StateDescription = controllableUnit.CurrentState.SetControllableUnitText(controllableUnit);
        droneStatus.text = controllableUnit.StateDescription;
        droneDescriptionText.text = "";
        // Type NULL gets the genome search header and features, with the search button image shown
        // while not hunting; exploration hides the search features; mining drones switch the
        // resource lens on if it is off.
        if (controllableUnit.submarineType == SubmarineType.NULL)
        {
            subDropDownHeader.text = LocalizationManager.Localize("_ControllableUnitSearchByGenomeHeaderText");
            droneDescriptionText.text = LocalizationManager.Localize("_ControllableUnitHuntingDroneDescriptionText");
            droneSearchFeatures.SetActive(true);
            subSearchCategoriesPanel.SetActive(true);
            ToggleSearchAreaButton(!controllableUnit.huntingSubmarineModule.hunting);
        }else if (controllableUnit.submarineType == SubmarineType.Exploration)
        {
            droneDescriptionText.text = LocalizationManager.Localize("_ControllableUnitSubmarineDescriptionText");
            droneSearchFeatures.SetActive(false);
            subSearchCategoriesPanel.SetActive(false);
        }else if (controllableUnit.submarineType == SubmarineType.MiningDrone)
        {
            subDropDownHeader.text = LocalizationManager.Localize("_ControllableUnitSearchByResourceHeaderText");
            droneDescriptionText.text = LocalizationManager.Localize("_ControllableUnitMiningDroneDescriptionText");
            if (!SceneReferenceController.SR.lensController.resourceLensActive)
            {
                SceneReferenceController.SR.menuController.menuControllerLenses.ToggleResourceLens();
            }
        }
        // The resources-held panel is shown for every type except NULL and Exploration; it is not
        // hidden anywhere in this method.
        if (controllableUnit.submarineType != SubmarineType.NULL &&
            controllableUnit.submarineType != SubmarineType.Exploration)
        {
            resourcesHeldPanel.SetActive(true);
        }
        for (var i = 0; i < allResourceListingBehaviours.Count; i++)
        {
            allResourceListingBehaviours[i].gameObject.SetActive(false);
        }
        // Only the first held resource is listed, named through its prefab's localisation key.
        if (controllableUnit.allHoldingResources.Count > 0)
        {
            allResourceListingBehaviours[0].gameObject.SetActive(true);
            allResourceListingBehaviours[0].resourceNameText.text =
                LocalizationManager.Localize(SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(controllableUnit.allHoldingResources[0].resourceType,false)].localizationKey);
            allResourceListingBehaviours[0].resourceAmountText.text = controllableUnit.allHoldingResources[0].amount.ToString();
        }

        // A captured animal overwrites that first row with the animal's name and an empty amount.
        if (controllableUnit.huntingSubmarineModule != null && controllableUnit.huntingSubmarineModule.fishCaptured)
        {
            allResourceListingBehaviours[0].gameObject.SetActive(true);
            allResourceListingBehaviours[0].resourceNameText.text =
                LocalizationManager.Localize(controllableUnit.huntingSubmarineModule.targetAnimal.animalDefinition.GetNameLocalisationKey());
            allResourceListingBehaviours[0].resourceAmountText.text = "";
        }
    }

    /// <summary>
    /// Fills name, description, image and rarity from the animal instance's definition and opens
    /// panel 2.
    /// </summary>
    public void SetClickedAnimalText(AnimalDefinition animalClickableObject, AnimalInstance animal)
    {
        allAvailableCrewGameObject.SetActive(false);
        tabParentPanel.SetActive(false);
        buildingEfficiencyGameObject.SetActive(false);
        ResetBuildingButtons();
        generalNameText.text = LocalizationManager.Localize(animal.animalDefinition.GetNameLocalisationKey());
        generalDescriptionText.text = LocalizationManager.Localize(animal.animalDefinition.GetDescriptionKey());
        destroyBuildingButton.gameObject.SetActive(false);
        repairBuildingButton.gameObject.SetActive(false);
        buildingIntegrityObject.SetActive(false);

        fishIconImage.sprite = animal.animalDefinition.GetAnimalImage();
        rarityType.text = LocalizationManager.Localize(animal.animalDefinition.GetAnimalRarityKey());
        SelectMainPanel(mainSelectionPanels[2]);
    }

    /// <summary>
    /// Destroys each drone slot object and empties the list so the next fill starts from nothing.
    /// </summary>
    private void ClearDroneReassignmentUI()
    {
        for (var i = 0; i < activeDroneSlots.Count; i++)
        {
            Destroy(activeDroneSlots[i]);
        }
        activeDroneSlots.Clear();
    }

    //Drone Production UI
    public void DroneproductionUI(VehicleManufacturingModule vehicleManufacturingModule, float productionTime, float currentTime)
    {
        // Progress is currentTime as a share of productionTime, so 45 of 60 gives 75, shown as
        // 75.00%. The slider only moves while the value is below 100, and a report from another
        // module switches back to the vehicle list.
        var percentComplete = (currentTime / productionTime) * 100;

        if (currentVehicleManufacturingBuilding)
        {
            if (vehicleManufacturingModule == currentVehicleManufacturingBuilding.vehicleManufacturingModule)
            {
                vehicleInProductionPanel.SetActive(true);
                vehicleLayoutGroupPanel.SetActive(false);
                vehicleConstructionProgressText.text = LocalizationManager.Localize("_VehicleIsUnderProductionText");
                if (percentComplete < 100)
                {
                    percentageCompleteSlider.value = percentComplete;
                }
                percentageCompleteText.text = percentComplete.ToString("0.00") + "%";
            }
            else
            {
                vehicleInProductionPanel.SetActive(false);
                vehicleLayoutGroupPanel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Ends the progress view and restores the vehicle list, whichever module reports completion.
    /// </summary>
    public void CompleteDroneProduction(VehicleManufacturingModule vehicleManufacturingModule, float percentage)
    {
        vehicleInProductionPanel.SetActive(false);
        vehicleLayoutGroupPanel.SetActive(true);
    }

    public void DisplayHabitatPanel(Habitat habitat)
    {
        selectedObjectUI.UpdateObjectUI(habitat);
    }
    
    /// <summary>
    /// Large deposits use the extraction format and small ones the small deposit format, both
    /// wrapped around the resource's localised name. The amount text is hidden when the amount is
    /// zero or less, infinite deposits show INFINITE, and categories other than fuel and ore leave
    /// the category text unchanged.
    /// </summary>
    public void SetResourceText(Resource currentResource)// resource cliccked ui
    {
        allAvailableCrewGameObject.SetActive(false);
        tabParentPanel.SetActive(false);
        if (currentResource.isLargeResourceDeposit)
        {
            generalNameText.text = LocalizationManager.Localize("_ResourceExtractionText",LocalizationManager.Localize(SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(currentResource.resourceType,false)].localizationKey));
        }
        else
        {
            generalNameText.text = LocalizationManager.Localize("_SmallDepositText",LocalizationManager.Localize(SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(currentResource.resourceType,false)].localizationKey));
        }
        destroyBuildingButton.gameObject.SetActive(false);
        repairBuildingButton.gameObject.SetActive(false);
        buildingEfficiencyGameObject.SetActive(false);
        buildingIntegrityObject.SetActive(false);
        if (currentResource.ResourceAmount > 0)
        {
            resourceAmountText.gameObject.SetActive(true);
        }
        else
        {
            resourceAmountText.gameObject.SetActive(false);
        }

        if (currentResource.resourceCategory == ResourceCategory.Fuel)
        {
            resourceCategoryText.text = LocalizationManager.Localize("_ResourceCategoryFuelText");
        }else if (currentResource.resourceCategory == ResourceCategory.Resource)
        {
            resourceCategoryText.text = LocalizationManager.Localize("_ResourceCategoryOreText");
        }
        generalDescriptionText.text = LocalizationManager.Localize(currentResource.objectDescription);
        // The rarity key is looked up by rarity value, so the key list must cover every rarity.
        rarityText.text = LocalizationManager.Localize(resourceRarityTypeKeys[(int)currentResource.rarity]);
        
        if (currentResource.isInfiniteDeposit)
        {
            resourceAmountText.text = "INFINITE";
        }
        else
        {
            resourceAmountText.text = currentResource.ResourceAmount.ToString();
        }
        SelectMainPanel(mainSelectionPanels[2]);
        ResetBuildingButtons();
    }

    public void SetPowerGeneratorText(BuildingModule currentBuildingModule)
    {
        ResetBuildingButtons();
    }

    public void SetOxygenGeneratorText(BuildingModule currentBuildingModule)
    {
        ResetBuildingButtons();
    }

    /// <summary>
    /// Deactivates rather than destroys the objects, so the caller can reuse them.
    /// </summary>
    public void ClearScrollViewItems(List<GameObject> gameObjects)
    {
        for (var i = 0; i < gameObjects.Count; i++)
        {
            gameObjects[i].SetActive(false);
        }
    }

    /// <summary>
    /// Shows the hub's own generator output and the totals of its power and oxygen grids, with grid
    /// names cut to their last character. The hub needs both grids and both generator modules for
    /// this to run.
    /// </summary>
    public void UpdateCentralHubPanel(BuildingModule buildingModule)
    {
        var powerGridName = buildingModule.powerGridRef.powerGridName;
        centralHubPowerOutput.text = ((int)buildingModule.powerGeneratorModule.PowerOutput).ToString(); //should be total for all generators but this has no event
        centralHubPowerGrid.text = powerGridName[^1..];
        centralHubPowerSupply.text = buildingModule.powerGridRef.totalGridPowerOutput.ToString();
        centralHubPowerDemand.text = buildingModule.powerGridRef.totalGridPowerDemand.ToString();
        var oxygenGridName = buildingModule.oxygenGridRef.OxygenGridName;
        centralHubOxygenOutput.text = buildingModule.oxygenGeneratorModule.currentOxygenOutput.ToString();//should be total for all generators but this has no event
        centralHubOxygenGrid.text = oxygenGridName[^1..];
        centralHubOxygenSupply.text = buildingModule.oxygenGridRef.totalOxygenOutput.ToString();
        centralHubOxygenDemand.text = buildingModule.oxygenGridRef.totalOxygenDemand.ToString();
    }
    
    /// <summary>
    /// When fully functional it shows output, the fuel name built as "_" + resource type +
    /// "Resource", the amount used and the burn time: remaining seconds divided by 5 and truncated,
    /// so 12 gives 2 with the plural text, 7 gives 1 with the singular text and 4 gives 0, shown as
    /// &lt;1. When not functional the fuel fields read zero but output and the fuel icon still
    /// appear.
    /// </summary>
    private void UpdatePowerGeneratorPanel(object sender, BuildingModule currentBuilding)
    {
        if (currentBuilding.FullyFunctional)
        {
            powerOutput.text = currentBuilding.powerGeneratorModule.PowerOutput.ToString();
            powerResourceName.text = LocalizationManager.Localize("_" + currentBuilding.powerGeneratorModule.resourceType + "Resource");
            resourceConsumed.text = "-" + currentBuilding.powerGeneratorModule.amountOfResourceToUse;
            var remainingBurnTime = (int)(currentBuilding.powerGeneratorModule.remainingBurnTimeSeconds / 5);
            if (remainingBurnTime > 1)
            {
                burnTime.text = LocalizationManager.Localize("_HoursAbbrevText",remainingBurnTime);
            }else if (remainingBurnTime == 1)
            {
                burnTime.text = LocalizationManager.Localize("_1HourAbbrevText",remainingBurnTime);
            }
            else
            {//less than a single hour remaining
                burnTime.text = LocalizationManager.Localize("_1HourAbbrevText","<1");
            }
            
            powerResourceImage.sprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(currentBuilding.powerGeneratorModule.resourceType,false)].resourceSprite;
        }
        else
        {
            powerOutput.text = currentBuilding.powerGeneratorModule.PowerOutput.ToString();
            powerResourceName.text ="0";
            resourceConsumed.text = "0";
            burnTime.text = LocalizationManager.Localize("_HoursAbbrevText","0");
            powerResourceImage.sprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(currentBuilding.powerGeneratorModule.resourceType,false)].resourceSprite;
        }
        // The grid part needs powerGridRef and shows the grid name's last character.
        var powerGName = currentBuilding.powerGridRef.powerGridName;
        powerGrid.text = powerGName[^1..];
        powerGridOutput.text = currentBuilding.powerGridRef.totalGridPowerOutput.ToString();
        powerGridDemand.text = currentBuilding.powerGridRef.totalGridPowerDemand.ToString();
        SetPowerGeneratorText(currentBuilding);
    }
    
    /// <summary>
    /// The grid building panel reads the grid module's own current power and demand.
    /// </summary>
    private void UpdatePowerGridPanel(BuildingModule currentBuilding)
    {
        powerGridOutput.text = currentBuilding.powerGridModule.gridCurrentPower.ToString();
        powerGridDemand.text =  currentBuilding.powerGridModule.gridCurrentDemand.ToString();
    }

    /// <summary>
    /// Hides every name button, then shows one per selected unit in order; a null entry keeps its
    /// button visible with whatever text it had.
    /// </summary>
    public void SetMultiselectText(List<ControllableUnit> selectedCrew)
    {
        ResetBuildingButtons();
        for (var i = 0; i < multiselectNameButtons.Count; i++)
        {
            multiselectNameButtons[i].gameObject.SetActive(false);
        }

        for (var i = 0; i < selectedCrew.Count; i++)
        {
            multiselectNameButtons[i].gameObject.SetActive(true);
            if (selectedCrew[i] != null)
            {
                multiselectNameTexts[i].text = selectedCrew[i].objectName;
            }
            
        }
    }

    public void MarkAnimalForCapture()
    {

    }

    /// <summary>
    /// True only when curr is strictly greater than prev; equal values give false.
    /// </summary>
    public bool CheckIfHigher(float prev, float curr)
    {
        if (curr > prev)
        {
            return true;
        }
        return false;
    }

    //Building Crew UI
    public void UpdateBuildingCrewInternalScrollView()//update the internal crew scrollview and player slots
    {
        // Rebuilds the crew list inside the building. For a normal building slot i receives the
        // role list and its index, slots past the role count are deactivated and unassigned, and
        // the inventory lists every role, filled or not. For the hub only filled roles are listed
        // and every slot is turned off.
        internalCrewListingInventory.inventoryBase.ClearInventory();
        if (currentBuildingModule != null)
        {
            var roles = currentBuildingModule.buildingRoles;//check override for central hub as we don't need so many slots
            if (currentBuildingModule.buildingType != BuildingTypesEnum.CentralHub)
            {
                for (var i = 0; i < roles.Count; i++)
                {
                    internalCrewSlots[i].ChangeCrewSlots(ref roles,i);
                }
                for (var i = roles.Count; i < internalCrewSlots.Count; i++)
                {
                    internalCrewSlots[i].DeactivateCrewSlots();
                    internalCrewSlots[i].isAssigned = false;
                }
                internalCrewListingInventory.CreateInventory<BuildingRole>(roles);
            }
            else
            {
                // Filtered list of filled roles; OnClickRemoveCrewFromBuilding builds the same
                // list, so a row index refers to the same role in both.
                roles = ( from x in currentBuildingModule.buildingRoles where x.crewMemberInRole != null select x).ToList();
                internalCrewListingInventory.CreateInventory<BuildingRole>(roles);
                for (var i = 0; i < internalCrewSlots.Count; i++)
                {
                    internalCrewSlots[i].DeactivateCrewSlots();
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the pool list, then unlocks every sort button and locks the highlight on the chosen
    /// one.
    /// </summary>
    public void OnClickCycleSort(int sortingType)
    {
        UpdateAllExternalCrewScrollView(currentBuildingModule);
        for (var i = 0; i < allCrewSortingTypes.Count; i++)
        {
            allCrewSortingTypes[i].DeactivateAndUnlockHighlight();//turn off all actives
        }
        allCrewSortingTypes[sortingType].ActivateAndLockHighlight();
        

    }
    
    /// <summary>
    /// Rebuilds the crew pool for a building: employed over total crew, allAvailableCrew refilled
    /// with crew not working in this building, filter options localised and, when a role is waiting
    /// to be filled, its specialist group shown. Generalist, scientist, engineer and explorer map
    /// to groups 0 to 3 and highlights 1 to 4, other types to group 0 and highlight 1; with no role
    /// set the list is cleared and stays empty.
    /// </summary>
    public void UpdateAllExternalCrewScrollView(BuildingModule currentBuildingModule)//aka "All crew in the crew pool window"
    {
        externalCrewListingInventory.inventoryBase.ClearInventory();
        var employedCrewAmount = SceneReferenceController.SR.crewManager.GetEmployedCrewAmount();
        employedCrewAmountText.text = employedCrewAmount + "/" + SceneReferenceController.SR.crewManager.allCrew.Count;
        allAvailableCrew.Clear();//clear the saved crew to be reassigned
        allAvailableCrewScrollViewItems.Clear();
        for (var i = 0; i < SceneReferenceController.SR.crewManager.allCrew.Count; i++)
        {
            if (!currentBuildingModule.allWorkplaceCrew.Contains(SceneReferenceController.SR.crewManager.allCrew[i]))
            {
                allAvailableCrew.Add(SceneReferenceController.SR.crewManager.allCrew[i]);
            }
        }
        
        // Option texts and the caption are re-localised on every refresh, indexed by option
        // position.
        for (var i = 0; i < crewFilter.options.Count; i++) { crewFilter.options[i].text = LocalizationManager.Localize(crewFilterLocalisation[i]); }
        crewFilter.captionText.text=LocalizationManager.Localize(crewFilterLocalisation[crewFilter.value]);
        if (buildingRoleToFill != null)
        {
            switch (buildingRoleToFill.specialistTypeRequired)
            {
                case CrewSpecialistType.Generalist:
                    PopulateSpecialistInventory(0);
                    crewAssignmentExternal.ActivateButtonHighlightOnSelect(1);
                    break;
                case CrewSpecialistType.Scientist:
                    PopulateSpecialistInventory(1);
                    crewAssignmentExternal.ActivateButtonHighlightOnSelect(2);
                    break;
                case CrewSpecialistType.Engineer:
                    PopulateSpecialistInventory(2);
                    crewAssignmentExternal.ActivateButtonHighlightOnSelect(3);
                    break;
                case CrewSpecialistType.Explorer:
                    PopulateSpecialistInventory(3);
                    crewAssignmentExternal.ActivateButtonHighlightOnSelect(4);
                    break;
                default:
                    PopulateSpecialistInventory(0);
                    crewAssignmentExternal.ActivateButtonHighlightOnSelect(1);
                    break;
            }
           
            
        }

    }

    public void ApplyDropdownFilter()
    {
        if (currentBuildingModule != null)
        {
            UpdateAllExternalCrewScrollView(currentBuildingModule);
        }
    }
    
    /// <summary>
    /// A group of 0 or more keeps crew whose specialist type's integer equals it, a negative group
    /// keeps everyone. The crewFilter value then orders the list: 0 by vitalValues[1] high to low,
    /// 1 low to high, 2 by last name, 3 by workplace, 4 and 5 by lifespan up and down; any other
    /// value leaves the list empty.
    /// </summary>
    public void PopulateSpecialistInventory(int group)//group references the button index
    {
        var specialistCrewInventory = new List<Crew>();
        var filteredCrewInventory = new List<Crew>();
        if (group > -1)
        {
            specialistCrewInventory = SceneReferenceController.SR.crewManager.allCrew.Where(x=> (int)x.crewSpecialistType == group).ToList();
        }
        else
        {
            specialistCrewInventory = SceneReferenceController.SR.crewManager.allCrew.ToList();
        }
        //vitals
        var crewFilterInt = crewFilter.value;
        switch (crewFilterInt)
        {
            case 0:
                filteredCrewInventory = specialistCrewInventory.OrderByDescending(x => x.vitalValues[1].currentValue).ToList();
                break;
            case 1:
                filteredCrewInventory = specialistCrewInventory.OrderBy(x =>x.vitalValues[1].currentValue).ToList();
                break;
            case 2:
                filteredCrewInventory = specialistCrewInventory.OrderBy(x => x.crewLastName).ToList();
                break;
            case 3:
                // Crew with no workplace come first, then workers ordered by building type and
                // then building number; the stable sort below moves incapacitated crew to the end
                // while keeping that order.
                var inRole = specialistCrewInventory.Where(x => x.crewWorkplaceRole != null).ToList();
                var noRole = specialistCrewInventory.Where(x => x.crewWorkplaceRole == null).ToList();
                filteredCrewInventory.AddRange(noRole);
                filteredCrewInventory.AddRange(inRole.OrderBy(x => x.crewWorkplaceRole.buildingModule.buildingType)
                    .ThenBy(x => SceneReferenceController.SR.buildingManager.GetBuildingNumber(x.crewWorkplaceRole.buildingModule)).ToList());
                filteredCrewInventory = filteredCrewInventory.OrderBy(x => x.IsCrewMemberIncapacitated).ToList();
                break;
            case 4:
                filteredCrewInventory = specialistCrewInventory.OrderBy(x => x.crewLifespan).ToList();
                break;
            case 5:
                filteredCrewInventory = specialistCrewInventory.OrderByDescending(x => x.crewLifespan).ToList();
                break;
        }
        externalCrewListingInventory.inventoryBase.ClearInventory();
        // This last stable sort puts crew with neither a workplace nor a submarine role first and
        // keeps the filter order inside each of the two groups.
        filteredCrewInventory =  filteredCrewInventory.OrderByDescending(x => x.crewWorkplaceRole == null && x.crewSubmarineRole == null).ToList();
        externalCrewListingInventory.CreateInventory<Crew>(filteredCrewInventory);
        // The count shown is the number of rows listed.
        crewTypeCount.text = filteredCrewInventory.Count.ToString();//for tracking a display of available cross at all times
    }
    
    /// <summary>
    /// Takes the first crew in allAvailableCrew with the role's specialist type and no workplace;
    /// for non-habitats they are assigned when CheckBuildingAvailability passes, and an alert shows
    /// when nobody matches. Habitats ignore the pick and pass the building to
    /// CheckCrewLivingQuarters. allAvailableCrew must have been filled by
    /// UpdateAllExternalCrewScrollView first.
    /// </summary>
    public void OnClickAddCrewToBuilding(BuildingRole buildingRole)//button to add crew to building (functional)
    {
        Crew crewToBeAdded = allAvailableCrew.Where( x => x.crewSpecialistType == buildingRole.specialistTypeRequired && x.crewWorkplaceRole == null).FirstOrDefault();
        if (buildingRole.buildingModule.habitationModule == null)
        {
            if (crewToBeAdded != null)
            {
                if (CheckBuildingAvailability(crewToBeAdded, buildingRole.buildingModule))
                {
                    SceneReferenceController.SR.crewManager.crewAssignmentManager.AssignCrewToBuilding(crewToBeAdded, buildingRole, true);
                }
            }
            else
            {
                menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize("_NoAvailableCrew"),OutcomePanels.Invalid);
            }
        }
        else
        {
            SceneReferenceController.SR.crewManager.crewAssignmentManager.CheckCrewLivingQuarters(buildingRole.buildingModule);
        }
    }

    /// <summary>
    /// Coroutine that waits three seconds and asks the HUD to float the generator's output, power
    /// checked before oxygen. It also floats the negated current oxygen when the building is fully
    /// supplied with fewer than two workers, and the negated current power when fully supplied with
    /// power.
    /// </summary>
    public IEnumerator ActivatePowerOxygenFloatingNumber(BuildingModule module)
    {
        yield return new WaitForSeconds(3f);
        if (module.powerGeneratorModule)
        {
            SceneReferenceController.SR.menuController.menuControllerHUD.powerStatUIItem.RequestFloatingNumber(module.powerGeneratorModule.PowerOutput);
        }else if (module.oxygenGeneratorModule)
        {
            SceneReferenceController.SR.menuController.menuControllerHUD.oxygenStatUIItem.ActivateFloatingNumber(module.oxygenGeneratorModule.currentOxygenOutput);
        }

        if (module.CurrentOxygen == module.RequiredOxygen && module.allWorkplaceCrew.Count < 2)
        {
            SceneReferenceController.SR.menuController.menuControllerHUD.oxygenStatUIItem.RequestFloatingNumber(-module.CurrentOxygen);
        }

        if (module.CurrentPower == module.RequiredPower)
        {
            SceneReferenceController.SR.menuController.menuControllerHUD.powerStatUIItem.RequestFloatingNumber(-module.CurrentPower);
        }
    }

    /// <summary>
    /// Moves the UI selection to the console's add-crew slider.
    /// </summary>
    public void SetNextSelectedCrew()//for setting specialists available in a new play
    {
        SceneReferenceController.SR.persistantController.persistentEventSystem.SetSelectedUIElement(SceneReferenceController.SR.menuController
            .menuControllerConsole.addCrewSlider);
    }

    /// <summary>
    /// True when the building has fewer workers than roles and this crew is not already one of
    /// them. A full building raises the max-crew alert with both counts; a crew already present
    /// returns false without an alert.
    /// </summary>
    public bool CheckBuildingAvailability(Crew crewToBeAdded, BuildingModule currentBuildingModule)
    {
        if (currentBuildingModule.allWorkplaceCrew.Count < currentBuildingModule.buildingRoles.Count)
        {
            if (!currentBuildingModule.allWorkplaceCrew.Contains(crewToBeAdded))
            {
                return true;
            }
        }
        else
        {
            menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize("_AlertMaxCrewReachedText",currentBuildingModule.allWorkplaceCrew.Count,currentBuildingModule.buildingRoles.Count),OutcomePanels.Invalid);
        }
        return false;
    }

    /// <summary>
    /// Refreshes both crew lists through the controller instance registered on the scene reference,
    /// then recalculates the destination's skill score so productivity reflects the new crew.
    /// </summary>
    public void UpdateCrewedBuilding(Crew crewToBeAdded, BuildingModule endDestinationBuildingModule)
    {
        SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateBuildingCrewInternalScrollView();
        SceneReferenceController.SR.menuController.menuControllerClickableObject.UpdateAllExternalCrewScrollView(endDestinationBuildingModule);
        endDestinationBuildingModule.CalculateBuildingSkillScore();
    }

    /// <summary>
    /// Removes the crew shown in row delegateCrewIndex of the internal list. The role list is
    /// rebuilt with the same filter UpdateBuildingCrewInternalScrollView used, so the index maps to
    /// the same role. The role is locked from auto-assignment and the crew gets this building as
    /// doNotEnterBuildingModule before removal, then both lists are rebuilt.
    /// </summary>
    public void OnClickRemoveCrewFromBuilding(int delegateCrewIndex)
    {
        var crewSlots = internalCrewListingInventory.inventoryBase.GetInventoryItem(delegateCrewIndex);
        
        var listedRoles = currentBuildingModule.buildingType == BuildingTypesEnum.CentralHub
            ? (from x in currentBuildingModule.buildingRoles where x.crewMemberInRole != null select x).ToList()
            : currentBuildingModule.buildingRoles;
        listedRoles[delegateCrewIndex].autoAssignmentLocked = true;
        
        var crewToMove = listedRoles[delegateCrewIndex].crewMemberInRole;
        crewToMove.doNotEnterBuildingModule = currentBuildingModule;
        SceneReferenceController.SR.crewManager.crewAssignmentManager.RemoveCrewFromBuilding(crewToMove, currentBuildingModule, true, true);
        UpdateBuildingCrewInternalScrollView();
        UpdateAllExternalCrewScrollView(currentBuildingModule);
    }

    /// <summary>
    /// Sorts descending by first name, last name or specialist type; any other category returns an
    /// empty list.
    /// </summary>
    public List<Crew> SortCrewList(List<Crew> currentCrewList, CrewSortingCategories crewSorting)
    {
        var returnList = new List<Crew>(currentCrewList.Count);
        
        if (crewSorting is CrewSortingCategories.FirstName)
        {
            returnList = currentCrewList.OrderByDescending(x => x.crewFirstName).ToList();
        }else if (crewSorting is CrewSortingCategories.LastName)
        {
            returnList = currentCrewList.OrderByDescending(x => x.crewLastName).ToList();
        }else if (crewSorting is CrewSortingCategories.Specialist)
        {
            returnList = currentCrewList.OrderByDescending(x => x.crewSpecialistType).ToList();
        }
        return returnList;
    }
            
    //Unemployed crew are always on top
    public List<Crew> SortByEmployment(List<Crew> currentCrewList)
    {
        // Puts crew without a workplace before employed crew, then a stable sort on the
        // incapacitated flag moves incapacitated crew last while keeping that split.
        var returnList = new List<Crew>();
        var containsCrewModule = new List<Crew>();
        var doesNotContainCrewModule = new List<Crew>();
        
        containsCrewModule = currentCrewList.Where(x => x.crewWorkplaceRole != null).ToList();
        doesNotContainCrewModule = currentCrewList.Where(x => x.crewWorkplaceRole == null).ToList();
        returnList.AddRange(doesNotContainCrewModule);
        returnList.AddRange(containsCrewModule);
        
        returnList = returnList.OrderBy(x => x.IsCrewMemberIncapacitated).ToList();//if the crew memer is incapacitated add them to the end

        return returnList;
    }

    /// <summary>
    /// Only the idle and moving states rewrite the description, using the current building or the
    /// destination respectively, so that building must be set in that state. Any other state keeps
    /// the previous description.
    /// </summary>
    public void UpdateCrewDescription(Crew currentCrew)//override for if crew are repairing medbays or cloning labs etc
    {
        if (currentCrew.iCurrentState == SceneReferenceController.SR.crewManager.crewStateManager.crewIdleState)
        {
            currentCrew.crewDescription = currentCrew.crewFirstName + " " +  LocalizationManager.Localize("_CrewIsWorkingOnDescriptionText") + " " + LocalizationManager.Localize(currentCrew.currentBuildingModule.objectName);
        }else if (currentCrew.iCurrentState == SceneReferenceController.SR.crewManager.crewStateManager.crewMovingToBuilding)
        {
            currentCrew.crewDescription = currentCrew.crewFirstName + " " + LocalizationManager.Localize("_CrewIsOnThereWayText") + " " + LocalizationManager.Localize(currentCrew.destinationBuildingModule.objectName);
        }
    }

    /// <summary>
    /// Sets the role to unemployed when the crew is in the hub or a habitat and to the building's
    /// name otherwise; crew outside any building keep their previous role.
    /// </summary>
    public void UpdateCrewStatusRole(Crew currentCrew)
    {
        if (currentCrew.currentBuildingModule != null)
        {
            if (currentCrew.currentBuildingModule.buildingType == BuildingTypesEnum.CentralHub
                || currentCrew.currentBuildingModule.habitationModule != null)
            {
                currentCrew.crewRole = LocalizationManager.Localize("_CrewRoleUnemployedText");
            }
            else if (currentCrew.currentBuildingModule != null)
            {
                currentCrew.crewRole = LocalizationManager.Localize(currentCrew.currentBuildingModule.objectName);
            }
            else
            {
                currentCrew.crewRole = LocalizationManager.Localize("_CrewRoleUnemployedText");
            }
        }
    }

    /// <summary>
    /// Idle and any unmatched state both return key 0; moving returns key 1.
    /// </summary>
    public string SetCrewStatus(Crew currentCrew)
    {
        if (currentCrew.iCurrentState == SceneReferenceController.SR.crewManager.crewStateManager.crewIdleState)
        {
            return LocalizationManager.Localize(crewStateStringLocalisationKeys[0]);
        }else if (currentCrew.iCurrentState == SceneReferenceController.SR.crewManager.crewStateManager.crewMovingToBuilding)
        {
            return LocalizationManager.Localize(crewStateStringLocalisationKeys[1]);
        }

        return LocalizationManager.Localize(crewStateStringLocalisationKeys[0]);
    }
    /// <summary>
    /// Hides every building panel, then reopens the clicked building so the right panel is chosen
    /// again and its update methods run.
    /// </summary>
    public void SetActivePanel(int num)
    {
        for (var i = 0; i < buildingPanels.Count; i++) //set all active to false
        {
            buildingPanels[i].SetActive(false);;
        }
        OpenBuildingSpecificPanel(SceneReferenceController.SR.clickController.clickedBuildingModule);//refresh the clicked object to ensure that update methods run
    }

    /// <summary>
    /// Unlocks every tab highlight, then locks the one at category.
    /// </summary>
    public void SetActivePanelButton(int category)//building tab button
    {
        for (var i = 0; i < buildingTabButtons.Count; i++)
        {
            buildingTabButtons[i].DeactivateAndUnlockHighlight();//turn off all actives
        }
        buildingTabButtons[category].ActivateAndLockHighlight();
    }
    
    /// <summary>
    /// Toggles the crew pool for the current building. Opening stores the role to fill and rebuilds
    /// the list; closing leaves the stored role as it was. Habitats cannot be staffed by hand and
    /// get an alert instead.
    /// </summary>
    public void OpenAllCrewPanel(BuildingRole selectedBuildingRole)//assumes passed in value is correct as button active only in specific circumstance
    {
        if (currentBuildingModule.habitationModule == null)
        {
            if (allAvailableCrewGameObject.activeSelf)
            {
                allAvailableCrewGameObject.SetActive(false);
            }
            else
            {
                allAvailableCrewGameObject.SetActive(true);

                buildingRoleToFill = selectedBuildingRole;
                UpdateAllExternalCrewScrollView(currentBuildingModule);
            }
        }
        else
        {
            menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize("_CannotManuallyAssignCrewToLivingQuarters"), OutcomePanels.Invalid);
        }
    }
    
    
    public void ToggleCrewHoverPanel(bool activeStatus)
    {
        crewHoverPanel.SetActive(activeStatus);
    }
    
    /// <summary>
    /// Adds pointer enter and exit entries to the trigger that show and hide the tooltip text.
    /// Entries are appended, so calling it twice on one trigger adds a second pair.
    /// </summary>
    public void SetPointerEvents(EventTrigger currentEventTrigger, string toolTipText)
	{
		var pointerEnterEvent = new EventTrigger.Entry();
		pointerEnterEvent.eventID = EventTriggerType.PointerEnter;
		pointerEnterEvent.callback.AddListener((eventData) => { menuController.menuControllerToolTip.ShowTooltip(toolTipText); });
		currentEventTrigger.triggers.Add(pointerEnterEvent);
        
		var pointerExitEvent = new EventTrigger.Entry();
		pointerExitEvent.eventID = EventTriggerType.PointerExit;
		pointerExitEvent.callback.AddListener((eventData) => { menuController.menuControllerToolTip.HideTooltip();});
		currentEventTrigger.triggers.Add(pointerExitEvent);
	}
    
    
    /// <summary>
    /// Queues the current building for repair and swaps the repair button for its disabled image
    /// straight away; the building is also remembered for OnClickPowerToggle.
    /// </summary>
    public void OnClickRepairBuilding()
    {
        if (currentBuildingModule != null)
        {
            selectedBuildingModuleForRepair = currentBuildingModule;
            SceneReferenceController.SR.buildingManager.SetBuildingForRepair(selectedBuildingModuleForRepair);
            repairBuildingButton.gameObject.SetActive(false);
            repairBuildingImage.gameObject.SetActive(true);
            SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.DeactivateToolTip();
        }
    }
    
    /// <summary>
    /// Panels close only when the building manager reports the building as destroyed.
    /// </summary>
    public void OnClickDestroyBuilding()
    {
        if (SceneReferenceController.SR.buildingManager.DestroyBuilding(currentBuildingModule, true))
        {
            CloseAllPanels();
        }
    }

    /// <summary>
    /// Closes everything only when bm is the building on display.
    /// </summary>
    public void CloseOpenBuildingPanel(BuildingModule bm)
    {
        if (currentBuildingModule != null)
        {
            if (currentBuildingModule == bm)
            {
                CloseAllPanels();
            }
        }
    }
    


    /// <summary>
    /// Shows the cost panel while dragging. A message replaces the cost widgets, which are hidden
    /// only when the message text was not already visible. Without a message the message is hidden;
    /// power lines also fill the icon, a steel label and the line cost from the powerline builder,
    /// while other types keep whatever cost widgets were showing. When the drag stops the panel is
    /// hidden.
    /// </summary>
    public void ToggleDraggableObjectCostingUI(BuildingTypesEnum buildingTypesEnum, bool currentlyDragging, string message = null)
    {
        if (currentlyDragging)
        {
            tunnelLineCostPanel.SetActive(true);
            if (message != null)
            {
                messageText.text = message;
                if(!messageText.gameObject.activeSelf) //toggle off tunnel tile stuff, set active the message text
                {
                    costResourceImage.gameObject.SetActive(false);
                    costResourceName.gameObject.SetActive(false);
                    costResourceAmount.gameObject.SetActive(false);
                    messageText.gameObject.SetActive(true);
                }
            }
            else
            {
                var buildingCostList = SceneReferenceController.SR.buildingManager.GetBuildingCostList(buildingTypesEnum);

                if (buildingTypesEnum == BuildingTypesEnum.PowerLine)
                {
                    costResourceImage.sprite =
                        SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject
                            .resourcePrefabs[
                                SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(
                                    buildingCostList[0].resourceType, false)]
                            .resourceSprite;
                    costResourceName.text = LocalizationManager.Localize("_SteelResource") + ": "; 
                    costResourceAmount.text =
                        SceneReferenceController.SR.objectPlacement.powerlineBuilder.GetPowerLineCost().ToString();
                    costResourceImage.gameObject.SetActive(true);
                    costResourceName.gameObject.SetActive(true);
                    costResourceAmount.gameObject.SetActive(true);
                    messageText.gameObject.SetActive(false);

                }

                messageText.gameObject.SetActive(false);
            }
        }
        else
        {
            tunnelLineCostPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Power lines show the builder's cost, connecting tunnels the first cost amount times the
    /// count of tunnelConnectionPrefabs, and other types RoundUpToNearest of the height with 16,
    /// divided by 16. The loop writes the same value on each pass, and an empty cost list falls
    /// back to the height formula; the panel is then moved over the drag point.
    /// </summary>
    public void UpdateDraggableCostingUI(BuildingTypesEnum buildingTypesEnum, Vector3 worldPosition)
    {
        var buildingCostList = SceneReferenceController.SR.buildingManager.GetBuildingCostList(buildingTypesEnum);
        for (var i = 0; i < buildingCostList.Count; i++)
        {
            if (buildingTypesEnum == BuildingTypesEnum.PowerLine)
            {
                costResourceAmount.text =SceneReferenceController.SR.objectPlacement.powerlineBuilder.GetPowerLineCost().ToString();
            }
            else if (buildingTypesEnum == BuildingTypesEnum.ConnectingTunnel)
            {
                costResourceAmount.text =
                    (buildingCostList[0].amount *
                     SceneReferenceController.SR.pathController.objectPlacement.tunnelBuilder.tunnelConnectionPrefabs
                         .Count).ToString();
            }
            else
            {
                float flatCost = SYLALIAUtilities.RoundUpToNearest(worldPosition.y,16) / 16;
                costResourceAmount.text = flatCost.ToString();
            }
        }

        if (buildingCostList.Count == 0)
        {
            float roundedCost = SYLALIAUtilities.RoundUpToNearest(worldPosition.y,16) / 16;
            costResourceAmount.text = roundedCost.ToString();
        }
        
        var worldMousePos = SceneReferenceController.SR.mainCamera.WorldToScreenPoint(worldPosition);

        // A point behind the camera gives a negative z; the whole screen vector is negated before
        // the conversion below.
        if (worldMousePos.z < 0)
        {
            worldMousePos *= -1;
        }
        // The screen point is converted into the threat canvas's local space and raised by 100 so
        // the panel sits above the drag point.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(menuController.menuControllerThreat.threatCanvasRect, worldMousePos, SceneReferenceController.SR.mainCamera, out var movePos);
        movePos = new Vector2(movePos.x, movePos.y + 100);
        tunnelLineCostPanel.transform.localPosition = movePos;
    }
    #endregion

    
    
    #region DroneButtonMethods

    /// <summary>
    /// Search button for the clicked unit. Hunting drones flip hunting and release a captured
    /// animal when stopping; exploration units advance their state; mining drones flip isActive.
    /// Only the first matching module type is handled, and the button image shows when the unit
    /// ends up idle.
    /// </summary>
    public void OnClickSearchArea()
    {
        if (SceneReferenceController.SR.clickController.clickedControllableUnit.huntingSubmarineModule != null)
        {
            if (!SceneReferenceController.SR.clickController.clickedControllableUnit.huntingSubmarineModule.hunting)
            {
                ToggleSearchAreaButton(false);
                SceneReferenceController.SR.clickController.clickedControllableUnit.huntingSubmarineModule.hunting = true;
            }
            else
            {
                //drop the animal in the closest animal friendly habitat
                if (SceneReferenceController.SR.clickController.clickedControllableUnit.huntingSubmarineModule.fishCaptured)
                {
                    SceneReferenceController.SR.clickController.clickedControllableUnit.huntingSubmarineModule.ReleaseAnimal();
                }
                ToggleSearchAreaButton(true);
                SceneReferenceController.SR.clickController.clickedControllableUnit.huntingSubmarineModule.hunting = false;
            }
        }else if (SceneReferenceController.SR.clickController.clickedControllableUnit.explorationSubmarineModule != null)
        {
            SceneReferenceController.SR.clickController.clickedControllableUnit.controllableUnitManager.UpdateState(SceneReferenceController.SR.clickController.clickedControllableUnit);
            ToggleSearchAreaButton(false); 
        }else if (SceneReferenceController.SR.clickController.clickedControllableUnit.miningSubmarineModule != null)
        {
            if (!SceneReferenceController.SR.clickController.clickedControllableUnit.miningSubmarineModule.isActive)
            {
                ToggleSearchAreaButton(false);
                SceneReferenceController.SR.clickController.clickedControllableUnit.miningSubmarineModule.isActive =
                    true;
            }
            else
            {
                ToggleSearchAreaButton(true);
                SceneReferenceController.SR.clickController.clickedControllableUnit.miningSubmarineModule.isActive =
                    false;
            }
        }

    }

    /// <summary>
    /// Mining drones take i as their resource category; every unit type then switches the view from
    /// search categories back to held resources.
    /// </summary>
    public void SetDroneTargetCategory(int i)
    {
        if (SceneReferenceController.SR.clickController.clickedControllableUnit.miningSubmarineModule != null)
        {
            SetMiningSubCategory(i);
        }
        resourcesHeldPanel.SetActive(true);
        droneSearchCategoriesPanel.SetActive(false);
    }

    /// <summary>
    /// Passes i to the module, then turns specific search and activity on when i is at most the
    /// count of allResources and off otherwise.
    /// </summary>
    public void SetMiningSubCategory(int i)
    {
        SceneReferenceController.SR.clickController.clickedControllableUnit.miningSubmarineModule.GetResourceTypeToFind(i);
            
        if (i <= allResources.Count)
        {
            SceneReferenceController.SR.clickController.clickedControllableUnit.miningSubmarineModule.searchingForSpecificResource = true;
            SceneReferenceController.SR.clickController.clickedControllableUnit.miningSubmarineModule.isActive = true;
        }
        else
        {
            SceneReferenceController.SR.clickController.clickedControllableUnit.miningSubmarineModule.searchingForSpecificResource = false;
            SceneReferenceController.SR.clickController.clickedControllableUnit.miningSubmarineModule.isActive = false;
        }
    }

    /// <summary>
    /// For mining drones: asks the resource manager to refresh lit resources, appends their types,
    /// removes duplicates, drops oil, and fills the sub search inventory as a resource list.
    /// </summary>
    public void PopulateSubSearchList()
    {
        if (SceneReferenceController.SR.clickController.clickedControllableUnit.miningSubmarineModule != null)
        {
            SceneReferenceController.SR.resourceManager.GetLitResources();
            for (var i = 0; i < SceneReferenceController.SR.resourceManager.litResources.Count; i++)
            {
                litResourceTypes.Add(SceneReferenceController.SR.resourceManager.litResources[i].resourceType);
            }

            litResourceTypes = litResourceTypes.Distinct().ToList();
            if (litResourceTypes.Contains(ResourceType.Oil))
            {
                litResourceTypes.Remove(ResourceType.Oil);
            }

            subSearchInventory.isResourceList = true;
            subSearchInventory.CreateInventory<ResourceType>(litResourceTypes);
        }
    }

    public void ToggleSearchAreaButton(bool toggle)
    {
        searchAreaButtonImage.SetActive(toggle);
    }

    //For drones
    public void ToggleResourcesHeldList()
    {
        // Swaps the held-resources view and the search categories; the category list is refilled
        // each time it becomes visible.
        resourcesHeldPanel.SetActive(!resourcesHeldPanel.activeSelf);
        droneSearchCategoriesPanel.SetActive(!droneSearchCategoriesPanel.activeSelf);
        if (droneSearchCategoriesPanel.activeSelf)
        {
            PopulateSubSearchList();
        }
    }

    public void ResetResourceHeldList()
    {
        resourcesHeldPanel.SetActive(true);
        droneSearchCategoriesPanel.SetActive(false);
    }
    
    #endregion

    #region BuildingButtonMethods

    /// <summary>
    /// Records a manual power-down as the inverse of active and then applies it; with no current
    /// building it falls back to the building last sent for repair.
    /// </summary>
    public void OnClickPowerToggle(bool active)
    {
        if (currentBuildingModule == null)
        {
            currentBuildingModule = selectedBuildingModuleForRepair;
        }

        currentBuildingModule.buildingManuallyPoweredDown = !active;
        BuildingTogglePower(currentBuildingModule, active);
        //Instantly respond to press by toggling power generation
    }
    
    /// <summary>
    /// Damaged buildings cannot be toggled and raise an alert. Otherwise activity is set and the
    /// power buttons follow; switching off removes all crew and floats the negated remaining power
    /// or oxygen output, and the internal crew list is rebuilt in either direction.
    /// </summary>
    public void BuildingTogglePower(BuildingModule currentBuildingModule, bool active)
    {
        if (currentBuildingModule.currentBuildingIntegrityState != BuildingModule.BuildingIntegrityState.Damaged)
        {
            currentBuildingModule.ToggleActivity(active);
            TogglePowerButtons(active);
            if (!active)
            {
                SceneReferenceController.SR.crewManager.crewAssignmentManager.RemoveAllCrewFromBuilding(currentBuildingModule,false);
                //with no power consumed so we can rebalance on next resource grids update
                if (currentBuildingModule.powerGeneratorModule)
                {
                    SceneReferenceController.SR.menuController.menuControllerHUD.powerStatUIItem.RequestFloatingNumber(-currentBuildingModule.powerGeneratorModule.remainingPowerOutput);
                }else if (currentBuildingModule.oxygenGeneratorModule)
                {
                    SceneReferenceController.SR.menuController.menuControllerHUD.oxygenStatUIItem.RequestFloatingNumber(-currentBuildingModule.oxygenGeneratorModule.oxygenRemaining);
                }
            }

            UpdateBuildingCrewInternalScrollView();
        }
        else
        {
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize("_AlertBuildingDamagedText"),OutcomePanels.Invalid);
        }
    }

    /// <summary>
    /// Badge text and colours use index 0 when operable and 1 otherwise; called with no argument it
    /// shows the not-operable state.
    /// </summary>
    public void ToggleBuildingOperability(bool isOperable = false)
    {
        buildingOperableImage.gameObject.SetActive(true);
        if (isOperable)
        {
            buildingOperableText.text = LocalizationManager.Localize("_BuildingFullyFunctional");
            buildingOperableText.color = operableTextColours[0];
            buildingOperableImage.color = operableImageColours[0];
        }
        else
        {
            buildingOperableText.text = LocalizationManager.Localize("_BuildingNotFullyFunctional");
            buildingOperableText.color = operableTextColours[1];
            buildingOperableImage.color = operableImageColours[1];
        }
    }

    /// <summary>
    /// Shows or hides both power buttons together; TogglePowerButtons then keeps only one.
    /// </summary>
    private void EnableDisablePowerButton(bool toggle)
    {
        powerOffButton.SetActive(toggle);
        powerOnButton.SetActive(toggle);
    }

    /// <summary>
    /// Shows the on button while active and the off button while inactive.
    /// </summary>
    private void TogglePowerButtons(bool toggle)
    {
        powerOnButton.SetActive(toggle);
        powerOffButton.SetActive(!toggle);
    }
  

    #endregion
    
    #region POI
    /// <summary>
    /// Closes the panels when the given point of interest is the one the click controller holds.
    /// </summary>
    public void CheckActivePOIUI(PointOfInterest pointOfInterest)
    {
        if (pointOfInterest == SceneReferenceController.SR.clickController.clickedPointOfInterest)
        {
            CloseAllPanels();
        }
    }
    #endregion

    #region HospitalMethods

    /// <summary>
    /// Shows patients against secondary roles and rebuilds the patient list.
    /// </summary>
    public void UpdateHospitalUI()
    {
        assignedAvailableHospitalBeds.text = currentBuildingModule.medicalBayModule.patientsInHospital.Count + "/" +
                                             currentBuildingModule.secondaryBuildingRoles.Count;
        hospitalPatientInventory.inventoryBase.ClearInventory();
        hospitalPatientInventory.CreateInventory<Crew>(currentBuildingModule.medicalBayModule.patientsInHospital);
    }
    #endregion
    
    #region StabiliserMethods

    /// <summary>
    /// Points the species list at the current stabiliser and rebuilds it from the habitats in its
    /// area. Time remaining drives the slider and, divided by 5 and truncated, the hour text: above
    /// 1 the plural text, exactly 1 the singular text, below 1 shows &lt;1.
    /// </summary>
    public void UpdateStabiliserUI()
    {
        stabiliserSpeciesInventory.stabiliser = currentBuildingModule.stabiliserModule;
        stabiliserSpeciesInventory.inventoryBase.ClearInventory();
        stabiliserSpeciesInventory.CreateInventory<Habitat>(currentBuildingModule.stabiliserModule.aoeHabitats);
        stabiliserSlider.value = currentBuildingModule.stabiliserModule.timeRemaining;
        var remainingBurnTime = (int)(currentBuildingModule.stabiliserModule.timeRemaining / 5);
            if (remainingBurnTime > 1)
            {
                replenishmentTime.text = LocalizationManager.Localize("_HoursAbbrevText",remainingBurnTime);
            }else if (remainingBurnTime == 1)
            {
                replenishmentTime.text = LocalizationManager.Localize("_1HourAbbrevText",remainingBurnTime);
            }
            else
            {//less than a single hour remaining
                replenishmentTime.text = LocalizationManager.Localize("_1HourAbbrevText","<1");
            }
    }
    #endregion
    #region MiningRelayMethods
    /// <summary>
    /// Assigns every mining submarine with no target resource to the resource of listing index and
    /// rechecks the relay after each one; a submarine's relay field is not tested. With no mining
    /// submarines it returns at once.
    /// </summary>
    public void AssignAllAvailableSubsToResource(int index)
    {
        var availableSubmarines = SceneReferenceController.SR.controllableUnitManager.controllableUnits
            .Where(x => x.miningSubmarineModule != null).ToList();
        if (availableSubmarines.Count <= 0)
        {
            return;
        }
        for (var i = 0; i < availableSubmarines.Count; i++)
        {
            if (availableSubmarines[i].miningSubmarineModule.targetResourceToMine == null)
            {
                currentBuildingModule.miningRelayModule.AssignMiningSubmarineToResource(availableSubmarines[i],currentBuildingModule.miningRelayModule.miningRelayListings[index].resource);
                currentBuildingModule.miningRelayModule.CheckAssignedSubmarines();
            }
        }
    }
    /// <summary>
    /// Walks mining submarines from last to first and unassigns each one targeting this listing's
    /// resource from both the relay and the resource, rechecking after each.
    /// </summary>
    public void UnassignAllSubsFromResource(int index)
    {
        var availableSubmarines = SceneReferenceController.SR.controllableUnitManager.controllableUnits
            .Where(x => x.miningSubmarineModule != null).ToList();
        if (availableSubmarines.Count <= 0)
        {
            return;
        }
        for (var i = availableSubmarines.Count-1; i >= 0; i--)
        {
            if (availableSubmarines[i].miningSubmarineModule.targetResourceToMine != null)
            {
                if (availableSubmarines[i].miningSubmarineModule.targetResourceToMine ==
                    currentBuildingModule.miningRelayModule.miningRelayListings[index].resource)
                {
                    currentBuildingModule.miningRelayModule.UnassignFromMiningRelay(availableSubmarines[i]);
                    currentBuildingModule.miningRelayModule.UnassignMiningSubmarineFromResource(availableSubmarines[i],false);
                    currentBuildingModule.miningRelayModule.CheckAssignedSubmarines();
                }
            }
        }
    }
    
    /// <summary>
    /// Takes the first mining submarine with neither a relay nor a resource; if there is none it
    /// plays the invalid sound and alerts. Otherwise it is assigned to any resource and the any
    /// counter and buttons refresh.
    /// </summary>
    public void IncreaseRelayMiningSubmarinesAny()
    {
        var availableSubmarine = SceneReferenceController.SR.controllableUnitManager
            .controllableUnits
            .Where(x => x.miningSubmarineModule != null).ToList()
            .Where(x => x.miningSubmarineModule.targetMiningRelayModule == null &&
                        x.miningSubmarineModule.targetResourceToMine == null)
            .FirstOrDefault();
        if (availableSubmarine == null)
        {
            //play buzz sound FX
            SceneReferenceController.SR.gameAudioController.invalidBuildingPlacementAudio.Play();
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_MiningRelaySubCannotBeAssigned",OutcomePanels.Invalid);
            return;
        }
        currentBuildingModule.miningRelayModule.AssignMiningSubmarineToAnyResource(availableSubmarine);
        currentBuildingModule.miningRelayModule.CheckAssignedSubmarines();
        subsAssignedAny.text = currentBuildingModule.miningRelayModule.subAssignedToMiningRelayAny.ToString();
        CheckAnyButtonHighlight();
    }

    /// <summary>
    /// Same search as the any version, but assigns to the resource of listing index and does not
    /// refresh the any counter or buttons.
    /// </summary>
    public void IncreaseRelayMiningSubmarines(int index)
    {
        var availableSubmarine = SceneReferenceController.SR.controllableUnitManager
            .controllableUnits
            .Where(x => x.miningSubmarineModule != null).ToList()
            .Where(x => x.miningSubmarineModule.targetMiningRelayModule == null &&
                        x.miningSubmarineModule.targetResourceToMine == null)
            .FirstOrDefault();
        if (availableSubmarine == null)
        {
            //play buzz sound FX
            SceneReferenceController.SR.gameAudioController.invalidBuildingPlacementAudio.Play();
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_MiningRelaySubCannotBeAssigned",OutcomePanels.Invalid);
            return;
        }
        currentBuildingModule.miningRelayModule.AssignMiningSubmarineToResource(availableSubmarine,currentBuildingModule.miningRelayModule.miningRelayListings[index].resource);
        currentBuildingModule.miningRelayModule.CheckAssignedSubmarines();
    }

    /// <summary>
    /// anyResourceIncrease is shown once assigned submarines reach the total mining submarine
    /// count, and anyResourceDecrease when none are assigned; with 3 mining submarines and 3
    /// assigned only the increase object shows.
    /// </summary>
    public void CheckAnyButtonHighlight()
    {
        var MinigSubAmountInt = SceneReferenceController.SR.controllableUnitManager.controllableUnits
            .Where(x => x.miningSubmarineModule != null).ToList().Count;
        if (currentBuildingModule.miningRelayModule.assignedMiningSubmarines.Count < MinigSubAmountInt)
        {
            anyResourceIncrease.gameObject.SetActive(false);
        }
        else
        {
            anyResourceIncrease.gameObject.SetActive(true);
        }
        if (currentBuildingModule.miningRelayModule.assignedMiningSubmarines.Count > 0)
        {
            anyResourceDecrease.gameObject.SetActive(false);
        }
        else
        {
            anyResourceDecrease.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Picks the first assigned submarine flagged isMiningLowestResource; if none is flagged it
    /// plays the invalid sound and alerts.
    /// </summary>
    public void DecreaseRelayMiningSubmarinesAny()
    {
        var assignedMiningSubmarines = currentBuildingModule.miningRelayModule.assignedMiningSubmarines
            .FirstOrDefault(x => x.miningSubmarineModule.isMiningLowestResource);
        if (assignedMiningSubmarines == null)
        {
            //play buzz sound FX
            SceneReferenceController.SR.gameAudioController.invalidBuildingPlacementAudio.Play();
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_MiningRelaySubCannotBeUnassigned",OutcomePanels.Invalid);
            return;
        }
        currentBuildingModule.miningRelayModule.UnassignFromMiningRelay(assignedMiningSubmarines);
        currentBuildingModule.miningRelayModule.UnassignMiningSubmarineFromResource(assignedMiningSubmarines,false);
        currentBuildingModule.miningRelayModule.CheckAssignedSubmarines();
        subsAssignedAny.text = currentBuildingModule.miningRelayModule.subAssignedToMiningRelayAny.ToString();
        CheckAnyButtonHighlight();
    }

    /// <summary>
    /// Refuses with sound and alert when the relay has no submarines or none on this listing's
    /// resource; otherwise the first submarine on that resource is unassigned.
    /// </summary>
    public void DecreaseRelayMiningSubmarines(int index)
    {
        if (currentBuildingModule.miningRelayModule.assignedMiningSubmarines.Count <= 0)
        {
            //play buzz sound FX
            SceneReferenceController.SR.gameAudioController.invalidBuildingPlacementAudio.Play();
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_MiningRelaySubCannotBeUnassigned",OutcomePanels.Invalid);
            return;
        }
        var availableSubmarines =
            currentBuildingModule.miningRelayModule.GetMiningSubsAssignedToResource(
                currentBuildingModule.miningRelayModule.miningRelayListings[index].resource);
        if (availableSubmarines.Count <= 0)
        {
            //play buzz sound FX
            SceneReferenceController.SR.gameAudioController.invalidBuildingPlacementAudio.Play();
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_MiningRelaySubCannotBeUnassigned",OutcomePanels.Invalid);
            return;
        }
        currentBuildingModule.miningRelayModule.UnassignFromMiningRelay(availableSubmarines.First());
        currentBuildingModule.miningRelayModule.UnassignMiningSubmarineFromResource(availableSubmarines.First(),false);
        currentBuildingModule.miningRelayModule.CheckAssignedSubmarines();
    }
    
    /// <summary>
    /// Full relay refresh: rate text is the assigned count times 2.1, the count pair sets assigned
    /// against mining submarines with no relay, placement info refreshes, listings are rebuilt from
    /// in-range resources, the any counter and highlights update, and total in-range resources are
    /// shown against the relay's initial total.
    /// </summary>
    public void UpdateMiningRelayUI()
    {
        miningRateText.text = "Mining Rate: " + (currentBuildingModule.miningRelayModule.assignedMiningSubmarines.Count * 2.1f);
        var availableSubs = SceneReferenceController.SR.controllableUnitManager.controllableUnits
            .Where(x => x.miningSubmarineModule != null).ToList();
        assignedAvailableMiningSubs.text = currentBuildingModule.miningRelayModule.assignedMiningSubmarines.Count + "/" +
                                           availableSubs.Where(x =>
                                               x.miningSubmarineModule.targetMiningRelayModule == null)
                                               .ToList().Count;//update sub count
        SceneReferenceController.SR.menuController.menuControllerBuildingPlacement.UpdateMiningRelayPlacedInformationUI();
        
        miningRelayResourceListing.inventoryBase.ClearInventory();
        var resources = currentBuildingModule.miningRelayModule.GetInRangeResourceTypes();
        var miningResourceListing = new List<MiningRelayListing>();
        for (var i = 0; i < resources.Count; i++)
        {
            miningResourceListing.Add(new MiningRelayListing
            {
                miningRelaySelectionType =  MiningRelaySelectionType.Resource,
                resource =  resources[i]
            });
        }
        miningRelayResourceListing.CreateInventory<MiningRelayListing>(miningResourceListing);

        subsAssignedAny.text = currentBuildingModule.miningRelayModule.subAssignedToMiningRelayAny.ToString();
        CheckAnyButtonHighlight();
        if (currentBuildingModule.miningRelayModule.subAssignedToMiningRelayAny > 0)
        {
            anyResourceHighlight.gameObject.SetActive(true);
        }
        else
        {
            anyResourceHighlight.gameObject.SetActive(false);
        }

        relayTotalResourcesText.text = currentBuildingModule.miningRelayModule.GetInRangeResourcesTotal() +
                                       "/" +
                                       currentBuildingModule.miningRelayModule.initialTotalResourcesPerRelay;
    }

    /// <summary>
    /// Returns quietly when no building or no relay module is current, which allows the call during
    /// initial panel setup; otherwise clears the dropdown and rebuilds the listings from in-range
    /// resource types.
    /// </summary>
    public void SetUpMiningRelayUI()
    {
        if (currentBuildingModule == null)
        {
            return; //for initial panel set up
        }

        if (currentBuildingModule.miningRelayModule == null)
        {
            return; //could not find mining relay
        }

        inRangeResourcesDropdown.ClearOptions();
        //get all small resource deposits within range

        var resources = currentBuildingModule.miningRelayModule.GetInRangeResourceTypes();
        var miningResourceListing = new List<MiningRelayListing>();
        for (var i = 0; i < resources.Count; i++)
        {
            miningResourceListing.Add(new MiningRelayListing
            {
                miningRelaySelectionType =  MiningRelaySelectionType.Resource,
                resource =  resources[i]
            });
        }
        miningRelayResourceListing.inventoryBase.ClearInventory();
        miningRelayResourceListing.CreateInventory<MiningRelayListing>(miningResourceListing);
        CheckAnyButtonHighlight();
    }

    #endregion

    #region TrapMethods

    /// <summary>
    /// Fills the trap panel for the current building's genome hunting module, whose target is the
    /// first habitant of its target habitat. Capture progress is subscribed only when there are
    /// trappable habitants, a bait is selected and the population is above zero; otherwise the bar
    /// is set to the full capture time and turned red.
    /// </summary>
    public void SetUpTrapUI()
    {
        if (currentBuildingModule == null) { return; }//for initial panel set up
        if (currentBuildingModule.genomeHuntingModule == null) { return; }//could not find fish catcher
        var genomeHunter = currentBuildingModule.genomeHuntingModule;
        var currentBaitIndex = genomeHunter.GetCurrentBaitIndex();
        // The target habitat and its first habitant are read before any check, so both must exist.
        var targetAnimalDef = genomeHunter.targetHabitat.habitants[0].AnimalDefinition;
        if (faunaCaptureSlider != null)
        {
            faunaCaptureSlider.maxValue = targetAnimalDef.captureTime;
            if (genomeHunter.trappableHabitants.Count > 0 && currentBaitIndex > -1)
            {
                if (genomeHunter.targetHabitat?.habitants[0].Population > 0)
                {
                    genomeHunter.OnCounterValueChanged += UpdateTrapUI;
                    faunaCaptureSliderBG.color = UIStyle.Instance.GetColour(UIColours.DarkTurquoise);
                    faunaCaptureSliderSprite.color = faunaCaptureSliderFillBar.color = faunaCaptureSliderLabelText.color = faunaCaptureSliderText.color = UIStyle.Instance.GetColour(UIColours.Green);
                }
                else
                {
                    UpdateFaunaCaptureBar(targetAnimalDef.captureTime);
                    faunaCaptureSliderBG.color = UIStyle.Instance.GetColour(UIColours.DarkRed);
                    faunaCaptureSliderSprite.color = faunaCaptureSliderFillBar.color = faunaCaptureSliderLabelText.color = faunaCaptureSliderText.color = UIStyle.Instance.GetColour(UIColours.Red);
                }
            }
            else
            {
                UpdateFaunaCaptureBar(targetAnimalDef.captureTime);
                faunaCaptureSliderBG.color = UIStyle.Instance.GetColour(UIColours.DarkRed);
                faunaCaptureSliderSprite.color = faunaCaptureSliderFillBar.color = faunaCaptureSliderLabelText.color = faunaCaptureSliderText.color = UIStyle.Instance.GetColour(UIColours.Red);
            }
        }
        // The first inventory entry is dropped, so the bait count checks below only count the
        // remaining entries.
        var inventoryBait = genomeHunter.GetUIInventoryInfo();
        inventoryBait.RemoveAt(0);
        PopulateFishInventory();
        genomeHunter.UnsubscribeEventListeners();
        // The selected bait rarity defaults to one tier below the target's rarity, so
        // FaunaRarityStrings needs an entry at rarity minus one.
        selectedBaitRaritySprite.sprite = UIStyle.Instance.GetRaritySprite((AnimalRarity)((int)targetAnimalDef.animalRarity - 1));
        selectedBaitRarityText.text = LocalizationManager.Localize(FaunaRarityStrings[(int)targetAnimalDef.animalRarity -1 ]);
        baitRequiredText.gameObject.SetActive(false);
        // A selected bait resolves to its animal id through the filtered bait list; with no
        // selection the negative index itself is used, and -1 and -2 choose the two branches
        // below.
        var animalID = currentBaitIndex > -1 ? genomeHunter.GetFilteredBaitList()[currentBaitIndex].animalID : currentBaitIndex;// default
        if (animalID >= 0)
        {
            var animal = SceneReferenceController.SR.wildlifeManager.wildlifeSCManager.GetAnimalDefinition(animalID);
            // The bait button shows the bait animal's name and the bait list's available count
            // plus one.
            baitButtonDefaultObjectText.text = baitButtonHighlightObjectText.text = LocalizationManager.Localize(animal.animalNameLocalisationKey).ToUpper() + $" ({genomeHunter.baitList[animal.animalID].availableAnimals.Count + 1})";
            baitButtonSelectedObjectText.text = LocalizationManager.Localize("_SelectXBaitKey",LocalizationManager.Localize(FaunaRarityStrings[(int)targetAnimalDef.animalRarity -1 ])).ToUpper();
            // The chosen bait animal's rarity sets sprite and background colours; rarities not
            // listed use the abundant colours.
            switch (animal.animalRarity)
            {
                case AnimalRarity.Abundant:
                    selectedBaitRaritySprite.color = UIStyle.Instance.GetColour(UIColours.Green);
                    selectedBaitRarityBG.color = UIStyle.Instance.GetColour(UIColours.DarkGreen);
                    break;
                case AnimalRarity.Common:
                    selectedBaitRaritySprite.color = UIStyle.Instance.GetColour(UIColours.FuelOrange);
                    selectedBaitRarityBG.color = UIStyle.Instance.GetColour(UIColours.DarkFuelOrange);
                    break;
                case AnimalRarity.Uncommon:
                    selectedBaitRaritySprite.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
                    selectedBaitRarityBG.color = UIStyle.Instance.GetColour(UIColours.DarkResourceOrange);
                    break;
                case AnimalRarity.Rare:
                    selectedBaitRaritySprite.color = UIStyle.Instance.GetColour(UIColours.Red);
                    selectedBaitRarityBG.color = UIStyle.Instance.GetColour(UIColours.DarkRed);
                    break;
                default:
                    selectedBaitRaritySprite.color = UIStyle.Instance.GetColour(UIColours.Green);
                    selectedBaitRarityBG.color = UIStyle.Instance.GetColour(UIColours.DarkGreen);
                    break;
            }
            // A real bait clears the waiting-for-bait tag.
            genomeHunter.buildingModule.RemoveObjectStatusTag(BaitStatusTagId);
        }
        else if (animalID == -1) //basic selected
        {
            // With -1 a target above rarity 1 needs better bait: the tag is added, and the
            // required text shows when no bait remains in the inventory. At rarity 1 or below
            // basic bait is enough and the tag is removed.
            if ((int)targetAnimalDef.animalRarity > 1)
            {
                baitButtonDefaultObjectText.text = baitButtonHighlightObjectText.text = LocalizationManager.Localize("_RequiresXBait",LocalizationManager.Localize(FaunaRarityStrings[(int)targetAnimalDef.animalRarity -1 ])).ToUpper() ;
                baitButtonSelectedObjectText.text = LocalizationManager.Localize("_SelectXBaitKey",LocalizationManager.Localize(FaunaRarityStrings[(int)targetAnimalDef.animalRarity -1 ])).ToUpper();
                selectedBaitRaritySprite.sprite = UIStyle.Instance.GetRaritySprite((AnimalRarity)((int)targetAnimalDef.animalRarity-1));
                selectedBaitRarityText.text = LocalizationManager.Localize(FaunaRarityStrings[(int)targetAnimalDef.animalRarity -1 ]);
                selectedBaitRaritySprite.color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                selectedBaitRarityBG.color = UIStyle.Instance.GetColour(UIColours.Grey);
                genomeHunter.buildingModule.AddStatusTag(TagType.Building, BaitStatusTagId, 14, SubTagTypes.WaitingForResourcesToBeDelivered, genomeHunter.buildingModule.gameObject, this.transform.position);
                if (inventoryBait.Count < 1)
                {
                    baitRequiredText.text = LocalizationManager.Localize("_RequiresXBait",LocalizationManager.Localize(FaunaRarityStrings[(int)targetAnimalDef.animalRarity -1 ])).ToUpper();
                    baitRequiredText.gameObject.SetActive(true); 
                }
                    
            }
            else
            {
                selectedBaitRarityText.text = LocalizationManager.Localize("_BasicBaitKey");
                baitButtonDefaultObjectText.text = baitButtonHighlightObjectText.text = baitButtonSelectedObjectText.text = LocalizationManager.Localize("_BasicBaitKey").ToUpper();
                selectedBaitRaritySprite.sprite = UIStyle.Instance.GetSprite(UISprites.Bait);
                selectedBaitRaritySprite.color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                selectedBaitRarityBG.color = UIStyle.Instance.GetColour(UIColours.Grey);
                genomeHunter.buildingModule.RemoveObjectStatusTag(BaitStatusTagId);
            }
        }
        else if (animalID == -2)
        {
            // With -2 abundant targets only prompt to pick basic bait; others add the tag and show
            // the required text when no bait is held.
            if (targetAnimalDef.animalRarity == AnimalRarity.Abundant)
            {
                baitButtonDefaultObjectText.text = baitButtonHighlightObjectText.text = LocalizationManager.Localize("_SelectBasicBaitText");
            }
            else
            {
                genomeHunter.buildingModule.AddStatusTag(TagType.Building, BaitStatusTagId, 14, SubTagTypes.WaitingForResourcesToBeDelivered, genomeHunter.buildingModule.gameObject, this.transform.position);
                baitButtonDefaultObjectText.text = LocalizationManager.Localize("_SelectXBaitKey",LocalizationManager.Localize(FaunaRarityStrings[(int)targetAnimalDef.animalRarity -1 ])).ToUpper();
                if (inventoryBait.Count < 1)
                {
                    baitRequiredText.text = LocalizationManager.Localize("_RequiresXBait",LocalizationManager.Localize(FaunaRarityStrings[(int)targetAnimalDef.animalRarity -1 ])).ToUpper();
                    baitRequiredText.gameObject.SetActive(true); 
                }
            }
        }
        // Rarity 0 shows the bait sprite in neutral colours; other rarities use the rarity sprite
        // and rarity colours.
        if ((int)targetAnimalDef.animalRarity == 0)
        {
            targetFaunaRaritySprite.sprite = UIStyle.Instance.GetSprite(UISprites.Bait);
            targetFaunaRaritySprite.color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
            targetFaunaRarityBG.color = UIStyle.Instance.GetColour(UIColours.Grey);
        }
        else
        {
            targetFaunaRaritySprite.sprite = UIStyle.Instance.GetRaritySprite(targetAnimalDef.animalRarity);
            targetFaunaRaritySprite.color = UIStyle.Instance.GetRarityColour(targetAnimalDef.animalRarity, false);
            targetFaunaRarityBG.color = UIStyle.Instance.GetRarityColour(targetAnimalDef.animalRarity, true);
        }
        targetFaunaRarityText.text = LocalizationManager.Localize(FaunaRarityStrings[(int)targetAnimalDef.animalRarity]);
        targetFaunaNameText.text = LocalizationManager.Localize(targetAnimalDef.animalNameLocalisationKey);
        targetFaunaLatinNameText.text = targetAnimalDef.animalNameLatin;
        targetFaunaPopulationText.text = genomeHunter.targetHabitat.habitants[0].Population + "/" + genomeHunter.targetHabitat.habitants[0].MaxPopulation;
        targetFaunaPotencyText.text = targetAnimalDef.genomeData.GenomePotency.ToString() + "%";
        // Potency icon by genome specialist type, with the generalist icon for anything else.
        targetFaunaPotencySprite.sprite = targetAnimalDef.genomeData.genomeSpecialistType switch
        {
            CrewSpecialistType.Generalist => UIStyle.Instance.GetSprite(UISprites.Generalist),
            CrewSpecialistType.Engineer => UIStyle.Instance.GetSprite(UISprites.Engineer),
            CrewSpecialistType.Explorer => UIStyle.Instance.GetSprite(UISprites.Explorer),
            CrewSpecialistType.Scientist => UIStyle.Instance.GetSprite(UISprites.Scientist),
            _ => UIStyle.Instance.GetSprite(UISprites.Generalist)
        };
        targetFaunaPotencySprite.color = UIStyle.Instance.GetColour(UIColours.Black);
        // Only the four listed types set the background; any other type leaves its previous
        // colour.
        switch (targetAnimalDef.genomeData.genomeSpecialistType)
        {
            case CrewSpecialistType.Generalist:
                targetFaunaPotencyBG.color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                break;
            case CrewSpecialistType.Scientist:
                targetFaunaPotencyBG.color = UIStyle.Instance.GetColour(UIColours.Turquoise);
                break;
            case CrewSpecialistType.Engineer:
                targetFaunaPotencyBG.color = UIStyle.Instance.GetColour(UIColours.Blue);
                break;
            case CrewSpecialistType.Explorer:
                targetFaunaPotencyBG.color = UIStyle.Instance.GetColour(UIColours.DarkPurple);
                break;
        }
        targetFaunaUsesText.text = targetAnimalDef.genomeData.numberOfuses.ToString();
        // A negative uses count paints red, zero or more stays neutral.
        if (targetAnimalDef.genomeData.numberOfuses < 0)
        {
            targetFaunaUsesSprite.color = UIStyle.Instance.GetColour(UIColours.Red);
            targetFaunaUsesText.color = UIStyle.Instance.GetColour(UIColours.Red);
            targetFaunaUsesBG.color = UIStyle.Instance.GetColour(UIColours.DarkRed);
        }
        else
        {
            targetFaunaUsesSprite.color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
            targetFaunaUsesText.color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
            targetFaunaUsesBG.color = UIStyle.Instance.GetColour(UIColours.Grey);
        }
        targetFaunaMutationText.text = targetAnimalDef.genomeData.mutation + "%";
        // Any mutation above zero paints red.
        if (targetAnimalDef.genomeData.Mutation > 0)
        {
            targetFaunaMutationSprite.color = UIStyle.Instance.GetColour(UIColours.Red);
            targetFaunaMutationText.color = UIStyle.Instance.GetColour(UIColours.Red);
            targetFaunaMutationBG.color = UIStyle.Instance.GetColour(UIColours.DarkRed);
        }
        else
        {
            targetFaunaMutationSprite.color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
            targetFaunaMutationText.color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
            targetFaunaMutationBG.color = UIStyle.Instance.GetColour(UIColours.Grey);
        }
        // The basic bait inventory is hidden for targets above rarity 1.
        if ((int)targetAnimalDef.animalRarity > 1)
        {
            basicBaitInventoryObject.SetActive(false);
        }
        else
        {
            basicBaitInventoryObject.SetActive(true);
        }
    }

    /// <summary>
    /// Re-sorts the bait list after the dropdown changes.
    /// </summary>
    public void ApplyBaitDropdownFilter()
    {
        PopulateFishInventory();
    }

    /// <summary>
    /// Does nothing while the bait panel is hidden. Otherwise drops the first inventory entry,
    /// localises the dropdown options from the cloning controller's genome strings, then clears,
    /// un-highlights and rebuilds the list from FilterFishList.
    /// </summary>
    public void PopulateFishInventory()
    {
        if (!baitSelectionPanel.activeSelf)
        {
            return;
        }
        var currentInventory = currentBuildingModule.genomeHuntingModule.GetUIInventoryInfo();
        currentInventory.RemoveAt(0);
        for (var i = 0; i < baitListDropdown.options.Count; i++) { baitListDropdown.options[i].text = LocalizationManager.Localize(menuController.menuControllerCloning.genomeLocalisationStrings[i]); }
        faunaTrapInventory.inventoryBase.ClearInventory();
        faunaTrapInventory.inventoryBase.ResetAllHighlights();
        faunaTrapInventory.inventoryBase.CreateInventory<FaunaTrapInventory.InventoryInfo>(FilterFishList(currentInventory));
    }

    /// <summary>
    /// Keeps entries with an animal id of 0 or more, copying each with its animal definition
    /// attached, then orders by the dropdown: 0 and 1 by potency up and down, 2 and 3 by uses, 4
    /// and 5 by mutation; any other value keeps inventory order.
    /// </summary>
    public List<FaunaTrapInventory.InventoryInfo> FilterFishList(List<FaunaTrapInventory.InventoryInfo> list)
    {
        var shortList = new List<FaunaTrapInventory.InventoryInfo>();
        for (var i = 0; i < list.Count; i++)
        {
            if (list[i].animalID > -1)
            {
                shortList.Add(new FaunaTrapInventory.InventoryInfo
                {
                    animalID = list[i].animalID,
                    rarity = list[i].rarity,
                    genomeType = list[i].genomeType,
                    availableAnimals = list[i].availableAnimals,
                    currentlyInUse = list[i].currentlyInUse,
                    def = SceneReferenceController.SR.wildlifeManager.wildlifeSCManager.GetAnimalDefinition(list[i].animalID)
                });
            }
        }
        //sorting
        switch (baitListDropdown.value)
        {
            case 0:
                shortList = shortList.OrderBy(x => x.def.genomeData.GenomePotency).ToList();
                break;
            case 1:
                shortList = shortList.OrderByDescending(x => x.def.genomeData.GenomePotency).ToList();
                break;
            case 2:
                shortList = shortList.OrderBy(x => x.def.genomeData.numberOfuses).ToList();
                break;
            case 3:
                shortList = shortList.OrderByDescending(x => x.def.genomeData.numberOfuses).ToList();
                break;
            case 4:
                shortList = shortList.OrderBy(x => x.def.genomeData.Mutation).ToList();
                break;
            case 5:
                shortList = shortList.OrderByDescending(x => x.def.genomeData.Mutation).ToList();
                break;
        }
        return shortList;
    }

    #region FishSelectionMethods

    /// <summary>
    /// Flips the bait panel, and the local flag holds its new visibility. Closing hides the
    /// selected-button state and drops the basic bait highlight; opening shows it and fills the
    /// list.
    /// </summary>
    public void OnClickToggleBaitPanel()
    {
        var closePanel = !baitSelectionPanel.activeSelf;
        baitSelectionPanel.SetActive(closePanel);
        if (!closePanel)
        {
            baitButtonSelectedObject.SetActive(false);
            basicBaitButton.DisableHighlight();
        }
        else
        {
            baitButtonSelectedObject.SetActive(true);
            PopulateFishInventory();
        }
    }

    /// <summary>
    /// Changes the bait on the current building's genome hunting module when it has one, flips the
    /// bait panel and rebuilds the trap UI.
    /// </summary>
    public void UpdateTrapBaitSelection(int newAnimalID)
    {
        var genomeHuntingModule = currentBuildingModule.GetComponent<GenomeHuntingModule>();
        genomeHuntingModule?.ChangeCurrentBait(newAnimalID);
        OnClickToggleBaitPanel();
        SetUpTrapUI();
    }

    /// <summary>
    /// Capture handler that rebuilds the trap panel only for the building on display.
    /// </summary>
    public void UpdateBaitPool(object sender, BuildingModule bM)
    {
        if (bM != currentBuildingModule)
        {
            return;
        }
        SetUpTrapUI();
    }

    /// <summary>
    /// Counter handler that moves the bar to the first counter of the building on display; a
    /// building with no counters leaves the bar as it is.
    /// </summary>
    private void UpdateTrapUI(object sender, BuildingModule building)
    {
        if (building != currentBuildingModule)
        {
            return;
        }
        if (building.genomeHuntingModule.counters.Count > 0)
        {
            UpdateFaunaCaptureBar(building.genomeHuntingModule.counters[0]);
        }
    }
    
    /// <summary>
    /// Sets the bar and its text from value divided by 5 and truncated: 12 gives 2 with the plural
    /// text, 7 gives 1 with the singular text and 4 shows &lt;1.
    /// </summary>
    private void UpdateFaunaCaptureBar(float value)
    {
        faunaCaptureSlider.value = value;
        var remainingTime = (int)(value / 5);
        if (remainingTime > 1)
        {
            faunaCaptureSliderText.text = LocalizationManager.Localize("_HoursAbbrevText",remainingTime);
        }else if (remainingTime == 1)
        {
            faunaCaptureSliderText.text = LocalizationManager.Localize("_1HourAbbrevText",remainingTime);
        }
        else
        {//less than a single hour remaining
            faunaCaptureSliderText.text = LocalizationManager.Localize("_1HourAbbrevText","<1");
        }
    }

    #endregion

    #endregion
    #region ObservationTowerMethods

    /// <summary>
    /// Rebuilds the habitat toggles for the current observation tower. Each rebuild registers this
    /// method on the module and on each habitat, so a new observation or discovery triggers the
    /// next rebuild. All pooled toggle buttons are turned off first and one is then reused per
    /// habitat.
    /// </summary>
    public void SetUpObservationTowerUI()
    {
        if (currentBuildingModule == null) { return; }//for initial panel set up
        
        mccoObjectPooler.SetActiveObjectsInPool("ToggleButton",false);//set all buttons in pool to false before proceeding with no setActive methods
        var observationModule = currentBuildingModule.GetComponent<ObservationModule>();
        var observationModuleExplorableHabitats = observationModule?.observedHabitats;
        observationModule.observationAction = SetUpObservationTowerUI;
        for (var i = 0; i < observationModuleExplorableHabitats.Count; i++)
        {
            observationModuleExplorableHabitats[i].habitatDiscoveredAction = SetUpObservationTowerUI;
            var newButtonObj= mccoObjectPooler.GetPooledObject("ToggleButton", Vector3.zero,
                observationGroupParent.transform.rotation, observationGroupParent);
            newButtonObj.SetActive(false);
            newButtonObj.transform.localPosition = Vector3.zero;
            newButtonObj.transform.localScale = observationGroupParent.transform.localScale;
            var newButton = newButtonObj.GetComponent<Toggle>();
            var sharedButton = newButtonObj.GetComponent<SharedButtonBehaviour>();
            sharedButton.ToggleLockHighlight(observationModuleExplorableHabitats[i].trackedByObservationTower);//stop highlight whilst being hovered as an idea it may not be needed
            // Pooled toggles keep listeners from earlier uses, so they are removed first; the
            // state is set without notify so syncing it does not call TrackHabitat.
            newButton.onValueChanged.RemoveAllListeners();
            newButton.SetIsOnWithoutNotify(observationModuleExplorableHabitats[i].trackedByObservationTower);
            newButton.onValueChanged.AddListener(observationModuleExplorableHabitats[i].TrackHabitat);
            // Undiscovered habitats show ??? instead of the animal name.
            if (observationModuleExplorableHabitats[i].Discovered)
            {
                sharedButton.buttonText.text = LocalizationManager.Localize(observationModuleExplorableHabitats[i].habitants[0].AnimalDefinition.GetNameLocalisationKey());
            }
            else
            {
                sharedButton.buttonText.text = "???";
            }

            newButtonObj.SetActive(true);
        }
    }

    #endregion

    #region OilDrillingMethods

    /// <summary>
    /// Marks the current building to be moved and tells every IMoveBuildingFunctionality component
    /// on it that the move has started; relays also refresh their UI.
    /// </summary>
    public void OnClickMoveBuilding()
    {
        SceneReferenceController.SR.objectPlacement.buildingToMove = currentBuildingModule;

        foreach (var iMoveBuildingFunctionality in currentBuildingModule.GetComponents<IMoveBuildingFunctionality>())
        {
            iMoveBuildingFunctionality.OnMoveBuildingStart();
        }
        if (currentBuildingModule.miningRelayModule != null)
        {
            UpdateMiningRelayUI();
        }
    }

    #endregion
    
    #region SonarBeacon
    
    /// <summary>
    /// Launches a beacon of the given type from the clicked sonar tower, then sets the type text
    /// and styles icons, circle and frame by type: 1 fuel, 3 point of interest, 4 habitat, and 0, 2
    /// or any other value the resource style.
    /// </summary>
    public void OnClickLaunchSonarBeacon(int sonarBeaconScanType)
    {
        SceneReferenceController.SR.clickController.clickedSonarTowerModule.sonarTowerModule.LaunchSonarBeacon((SonarScanType)sonarBeaconScanType);

        sonarBeaconTypeText.text = LocalizationManager.Localize(sonarBeaconDensityKeys[sonarBeaconScanType]);
        if (sonarBeaconScanType == 0) //sonarBeaconScanType.Identified
        {
            sonarBeaconTypeIcon.sprite = UIStyle.Instance.GetSprite(UISprites.Resource);
            sonarBeaconTypeIconBG.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            sonarBeaconDetectionCircleTypeIcon.sprite = UIStyle.Instance.GetSprite(UISprites.Resource);
            sonarBeaconDetectionCircleTypeIcon.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            sonarBeaconDetectionCircle.color = UIStyle.Instance.FadeColour(UIColours.ResourceOrange);
            sonarBeaconDetectionCircleGradientFrame.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            sonarBeaconDetectionCircleTypeIconBackground.color = UIStyle.Instance.GetColour(UIColours.DarkResourceOrange);
        }else if (sonarBeaconScanType == 1)//sonarBeaconScanType.Unidentified
        {
            sonarBeaconTypeIcon.sprite = UIStyle.Instance.GetSprite(UISprites.Fuel);
            sonarBeaconTypeIconBG.color = UIStyle.Instance.GetColour(UIColours.FuelOrange);
            sonarBeaconDetectionCircleTypeIcon.sprite = UIStyle.Instance.GetSprite(UISprites.Fuel);
            sonarBeaconDetectionCircleTypeIcon.color = UIStyle.Instance.GetColour(UIColours.FuelOrange);
            sonarBeaconDetectionCircle.color = UIStyle.Instance.FadeColour(UIColours.FuelOrange);
            sonarBeaconDetectionCircleGradientFrame.color = UIStyle.Instance.GetColour(UIColours.FuelOrange);
            sonarBeaconDetectionCircleTypeIconBackground.color = UIStyle.Instance.GetColour(UIColours.DarkFuelOrange);
        }else if (sonarBeaconScanType == 2)//sonarBeaconScanType.Both
        {
            sonarBeaconTypeIcon.sprite = UIStyle.Instance.GetSprite(UISprites.Resource);
            sonarBeaconTypeIconBG.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            sonarBeaconDetectionCircleTypeIcon.sprite = UIStyle.Instance.GetSprite(UISprites.Resource);
            sonarBeaconDetectionCircleTypeIcon.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            sonarBeaconDetectionCircle.color = UIStyle.Instance.FadeColour(UIColours.ResourceOrange);
            sonarBeaconDetectionCircleGradientFrame.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            sonarBeaconDetectionCircleTypeIconBackground.color = UIStyle.Instance.GetColour(UIColours.DarkResourceOrange);
        }else if (sonarBeaconScanType == 3)//sonarBeaconScanType.Poi
        {
            sonarBeaconTypeIcon.sprite = UIStyle.Instance.GetSprite(UISprites.PoI);
            sonarBeaconTypeIconBG.color = UIStyle.Instance.GetColour(UIColours.Turquoise);
            sonarBeaconDetectionCircleTypeIcon.sprite = UIStyle.Instance.GetSprite(UISprites.PoI);
            sonarBeaconDetectionCircleTypeIcon.color = UIStyle.Instance.GetColour(UIColours.Turquoise);
            sonarBeaconDetectionCircle.color = UIStyle.Instance.FadeColour(UIColours.Turquoise);
            sonarBeaconDetectionCircleGradientFrame.color = UIStyle.Instance.GetColour(UIColours.Turquoise);
            sonarBeaconDetectionCircleTypeIconBackground.color = UIStyle.Instance.GetColour(UIColours.DarkTurquoise);
        }else if (sonarBeaconScanType == 4)//sonarBeaconScanType.GenomeHabitat
        {
            sonarBeaconTypeIcon.sprite = UIStyle.Instance.GetSprite(UISprites.Habitat);
            sonarBeaconTypeIconBG.color = UIStyle.Instance.GetColour(UIColours.Pink);
            sonarBeaconDetectionCircleTypeIcon.sprite = UIStyle.Instance.GetSprite(UISprites.Habitat);
            sonarBeaconDetectionCircleTypeIcon.color = UIStyle.Instance.GetColour(UIColours.Pink);
            sonarBeaconDetectionCircle.color = UIStyle.Instance.FadeColour(UIColours.Pink);
            sonarBeaconDetectionCircleGradientFrame.color = UIStyle.Instance.GetColour(UIColours.Pink);
            sonarBeaconDetectionCircleTypeIconBackground.color = UIStyle.Instance.GetColour(UIColours.DarkPink);
        }
        else
        {
            sonarBeaconTypeIcon.sprite = UIStyle.Instance.GetSprite(UISprites.Resource);
            sonarBeaconTypeIconBG.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            sonarBeaconDetectionCircleTypeIcon.sprite = UIStyle.Instance.GetSprite(UISprites.Resource);
            sonarBeaconDetectionCircleTypeIcon.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            sonarBeaconDetectionCircle.color = UIStyle.Instance.FadeColour(UIColours.ResourceOrange);
            sonarBeaconDetectionCircleGradientFrame.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
            sonarBeaconDetectionCircleTypeIconBackground.color = UIStyle.Instance.GetColour(UIColours.DarkResourceOrange);
        }
        
       
    }
    
    #endregion
    
    #region Construction Methods

    /// <summary>
    /// The selection is cast straight to the priority enum, so button values must match the enum's
    /// values.
    /// </summary>
    public void OnClickConstructionPrioirty(int selection)
    {
        currentBuildingModule.constructionPrioirty = (BuildingModule.BuildingConstructionPrioirty)selection;
    }
    #endregion
    
    /// <summary>
    /// Toggles the object two levels above powerNoToggleImage together with the repair and destroy
    /// images.
    /// </summary>
    public void ToggleAdditionalUIElements(bool status)
    {
        //we can use transform.parent to ensure the parent of this object still toggled on but the object is not visible
        powerNoToggleImage.transform.parent.transform.parent.gameObject.SetActive(status);
        repairBuildingImage.gameObject.SetActive(status);
        destroyBuildingImage.gameObject.SetActive(status);
    }

   #region oilDrillMethods

   /// <summary>
   /// Shows the drill's location text and instructions and hides the oil well rates; the gather
   /// zone picks the colour, and the high zone replaces the instructions with the max-rate text.
   /// </summary>
   private void SetUpOilDrillUI()
   {
       gatherRateText.text = LocalizationManager.Localize(currentBuildingModule.oilThumperModule
           .oilAmountAtLocationKey);
       drillInstructionText.text = LocalizationManager.Localize("_GatherRateDrillInstructionsText");
       drillInstructionText.enabled = true;
       oilWellCurrentGatherRate.enabled = false;
       oilWellMaxGatherRate.enabled = false;
       switch (currentBuildingModule.oilThumperModule.currentGatherRateZone)
       {
           case OilField.GatheringRateZone.high:
               drillInstructionText.text = LocalizationManager.Localize("_MaxGatherRateDrillInstructionsText");
               gatherRateColorImage.color = Color.green;
               break;
           case OilField.GatheringRateZone.low:
               gatherRateColorImage.color = new Color(0.2f, 0.3f, 0.4f);
               break;
           case OilField.GatheringRateZone.medium:
               gatherRateColorImage.color = Color.yellow;
               break;
           case OilField.GatheringRateZone.none:
               gatherRateColorImage.color = Color.red;
               break;
           default:
               break;
       }
   }
   
   #endregion
   #region oilWellMethods

   /// <summary>
   /// Current gather rate is the number of linked refineries times the first refinery's production
   /// rate, capped at the maximum: 3 refineries at rate 4 with a maximum of 10 give min(12, 10) =
   /// 10, and none give 0. The well texts are enabled, drill instructions hidden, and the zone
   /// picks the colour.
   /// </summary>
   private void SetUpOilWellUI()
   {
       if (currentBuildingModule == null || currentBuildingModule.oilWellModule == null)
       {
           return;
       }
       oilWellMaxGatherRate.text = LocalizationManager.Localize("_TotalPossibleGatheringRate",currentBuildingModule.oilWellModule.maxGatheringRate.ToString());
       var currentGatherRate = 0;
       if (currentBuildingModule.oilWellModule.oilRefineryBuildingModules.Count > 0)
       {
           currentGatherRate = Math.Min(currentBuildingModule.oilWellModule.oilRefineryBuildingModules.Count * currentBuildingModule.oilWellModule.oilRefineryBuildingModules[0].productionModule.productionRate,currentBuildingModule.oilWellModule.maxGatheringRate);
       }
       oilWellCurrentGatherRate.text = LocalizationManager.Localize("_CurrentDailyGatherRate",currentGatherRate.ToString());
       gatherRateText.text = LocalizationManager.Localize(currentBuildingModule.oilWellModule.oilAmountAtLocationKey);
       drillInstructionText.enabled = false;
       oilWellCurrentGatherRate.enabled = true;
       oilWellMaxGatherRate.enabled = true;
       switch (currentBuildingModule.oilWellModule.currentGatherRateZone)
       {
           case OilField.GatheringRateZone.high:
               gatherRateColorImage.color = Color.green;
               break;
           case OilField.GatheringRateZone.low:
               gatherRateColorImage.color = new Color(0.2f, 0.3f, 0.4f);
               break;
           case OilField.GatheringRateZone.medium:
               gatherRateColorImage.color = Color.yellow;
               break;
           case OilField.GatheringRateZone.none:
               gatherRateColorImage.color = Color.red;
               break;
           default:
               break;
       }
   }

   #endregion

   #region CatchAndRelayMethods

   /// <summary>
   /// Unlike the panels that cut grid names to one character, this shows the full grid name with
   /// labelled totals; a building without a grid shows placeholders.
   /// </summary>
   public void UpdatePowerGridUI(BuildingModule buildingModule)
   {
       if (buildingModule.powerGridRef == null)
       {
            powerGridNameText.text = "NO GRID CONNECTED";
           powerGridOutputText.text = "N/A";
           powerGridDemandText.text = "N/A";
           return;
       }
       powerGridNameText.text = buildingModule.powerGridRef.powerGridName;
       powerGridOutputText.text = "POWER OUTPUT: " + buildingModule.powerGridRef.totalGridPowerOutput;
       powerGridDemandText.text = "POWER DEMAND: " + buildingModule.powerGridRef.totalGridPowerDemand;
   }
   
   #endregion

   /// <summary>
   /// Destroys the clicked unit and closes the panels; nothing happens when no unit is clicked.
   /// </summary>
   public void OnClickDestroySubmarine()
   {
       if (SceneReferenceController.SR.clickController.clickedControllableUnit == null)
       {
           return;
       }
       SceneReferenceController.SR.controllableUnitManager.DestroyControllableUnit(SceneReferenceController.SR.clickController.clickedControllableUnit);
       CloseAllPanels();
   }
}
