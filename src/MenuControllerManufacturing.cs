/*
 * Fills the manufacturing panel for whichever building the click controller holds as clicked,
 * reading its production module through the shared scene reference singleton.
 * UpdateManufacturingUI is the common entry point that the button handlers call. It applies
 * colours first, then picks the production layout when the module has no input resource and the
 * conversion layout otherwise. The production path positions the widgets for food or non-food,
 * fills the source and output sections, and can then be overridden by trench, not-fully-functional
 * or depleted states. Both paths show a halted state when the output resource's stock has reached
 * its storage cap, and otherwise a time estimate with a progress slider.
 */
using System.Collections.Generic;
using Assets.SimpleLocalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Slider = UnityEngine.UI.Slider;

public class MenuControllerManufacturing : MonoBehaviour
{
    [Header("Manufacturing Process references")]
    public GameObject ManufacturingPanelGameObject;


    [Header("GameObjects")]
    public GameObject productionGroup;
    /// <summary>
    /// After each refresh only one of productionGroup and conversionGroup is active, chosen by
    /// whether the module has an input resource.
    /// </summary>
    public GameObject conversionGroup;

    [Header("Conversion Source")]
    public Image conversionSourceResourceImage;
    public TextMeshProUGUI conversionSourceResourceTMP;
    public TextMeshProUGUI conversionSourceResourceRemainingTMP;

    [Header("Conversion Output")]
    public Image conversionOutputResourceImage;
    public TextMeshProUGUI conversionOutputResourceTMP;
    public TextMeshProUGUI conversionOutputResourceAmountTMP;
    public Image convertedResourceImage;
    public TextMeshProUGUI convertedResourceTMP;
    public TextMeshProUGUI convertedResourceAmountTMP;

    [Header("Production")]
    public Image sourceTypeImage;
    public TextMeshProUGUI sourceTypeTMP;
    public TextMeshProUGUI sourceAmountTMP;
    public Image infiniteSourceImage;
    public Image productionOutputTypeImage;
    public TextMeshProUGUI outputTypeTMP;
    public TextMeshProUGUI outputAmountTMP;
    /// <summary>
    /// Holds the section label, which reads Production for food and Extraction otherwise.
    /// </summary>
    public TextMeshProUGUI extractionProductionTMP;
    public TextMeshProUGUI productionExtractionTimeTMP;

    [Header("Manufacturing Progress")]
    public TextMeshProUGUI conversionTimeTMP;
    /// <summary>
    /// Both sliders are only ever set without notification, either from percentageProgress or to
    /// zero.
    /// </summary>
    public Slider conversionSlider;
    public Slider productionRemainingTimeSlider;

    [Header("Manufacturing Images")]
    public Image sourceBGImage;
    public Image crissCrossImage;
    public Image additionalCrissCrossImage;
    public Image outputBGImage;
    public Image outputResourceImage;

    [Header("Manufacturing Rects")]
    [SerializeField]
    private RectTransform sourceRect;
    [SerializeField]
    private RectTransform crissCrossRect;
    [SerializeField]
    private RectTransform outputRect;

    /// <summary>
    /// Shown only when the output is a food type.
    /// </summary>
    [SerializeField]
    private GameObject additionalCrissCrossGameObject;
    [SerializeField]
    private RectTransform additionalCrissCrossRect;

    /// <summary>
    /// These are food layout anchors: entries 0, 1 and 2 give the positions for the criss-cross,
    /// output and additional criss-cross rects, so the list needs at least three items.
    /// </summary>
    [SerializeField]
    [Header("Manufacturing Food Rects")]
    private List<RectTransform> foodRects = new List<RectTransform>();

    /// <summary>
    /// These are non-food layout anchors: entries 0, 1 and 2 give the positions for the source,
    /// criss-cross and output rects, so the list needs at least three items.
    /// </summary>
    [SerializeField]
    [Header("Manufacturing Non-Food Rects")]
    private List<RectTransform> nonFoodRects = new List<RectTransform>();

    /// <summary>
    /// Shown in place of the time estimate when the converted resource's stock is at or above its
    /// storage cap.
    /// </summary>
    [SerializeField]
    [Header("Conversion Stockpile Full")]
    private GameObject conversionStockpileFullGameObject;



    /// <summary>
    /// Production-side halted overlay; its label reads Production Halted for food and Extraction
    /// Halted otherwise.
    /// </summary>
    [Header("Manufacturing Stockpile Full")]
    [SerializeField]
    private GameObject stockpileFullGameObject;
    [SerializeField]
    private TextMeshProUGUI extractionProductionStockpileFullTMP;

    public void OnClickStartProduction()
    {
        // Starts the first entry of the clicked module's available production IDs. A building with
        // a production module must be clicked, and that list must hold at least one ID.
        SceneReferenceController.SR.clickController.clickedBuildingModule.productionModule.StartProduction(SceneReferenceController.SR.clickController.clickedBuildingModule.productionModule.allAvailableProductionIDs[0]);
    }
    public void OnClickStopProduction()
    {
        // Stopping goes through the clicked module, and then the panel is refreshed from the
        // module's new state.
        SceneReferenceController.SR.clickController.clickedBuildingModule.productionModule.StopProduction();
        UpdateManufacturingUI();
    }
    public void OpenManufacturingPanel()
    {
        // Only refreshes the panel contents; the panel object's active state is not changed here.
        UpdateManufacturingUI();
    }
    public void UpdateManufacturingUI()
    {
        // Nothing is updated while no building is clicked, so the panel keeps whatever it last
        // showed.
        if (SceneReferenceController.SR.clickController.clickedBuildingModule == null)
        {
            return;
        }
        if (SceneReferenceController.SR.clickController.clickedBuildingModule.productionModule == null)
        {
            return; // This is needed because the clicked building will remain clicked even when changed on the build options menu.
        }

        ProductionModule currentProductionModule = SceneReferenceController.SR.clickController.clickedBuildingModule.productionModule;
        // Colours are applied before either layout is filled. Later state-specific colours, such
        // as the red depleted styling, therefore overwrite them instead of being overwritten.
        SetUIColours(currentProductionModule);

        // Get the resource types of manufacturing and set UI colors accordingly
        ResourceType inputResource = currentProductionModule.inputProductionResource;

        // A module with no input resource produces its output from nothing and gets the production
        // layout. Any other input means one resource is converted into another.
        if (inputResource == ResourceType.None)
        {
            productionGroup.SetActive(true);
            conversionGroup.SetActive(false);

            UpdateProductionUI(currentProductionModule);
        }
        else
        {
            productionGroup.SetActive(false);
            conversionGroup.SetActive(true);

            UpdateConversionUI(currentProductionModule);
        }
    }

    /// <summary>
    /// Handles the heavy calculations and sets all the values for the manufacturing panel, for conversion buildings.
    /// (Resource -> Resource, where there is an inputResource that gets consumed and a resource that produced.)
    /// </summary>
    /// <param name="currentProductionModule"></param>
    private void UpdateConversionUI(ProductionModule currentProductionModule)
    {
        // The source slot and the consumed-output slot both show the input resource, with its
        // sprite looked up through the prefab manager's index for that type.
        conversionSourceResourceImage.sprite = conversionOutputResourceImage.sprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs
            [SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(currentProductionModule.inputProductionResource)].resourceSprite;
        // Localise returns an empty string for any type it has no case for, so these labels can
        // end up blank.
        conversionSourceResourceTMP.text = conversionOutputResourceTMP.text = Localise(currentProductionModule.inputProductionResource).ToUpper();
        // Shows the current stock of the input resource, found by indexing allResources with the
        // enum's integer value.
        conversionSourceResourceRemainingTMP.text = string.Format("{0}", SceneReferenceController.SR.resourceController.allResources[(int)currentProductionModule.inputProductionResource]);
        // Costs are shown as a deduction and production as a gain: an inputCost of 4 gives "-4",
        // and a productionRate of 2 further down gives "+2".
        conversionOutputResourceAmountTMP.text = string.Format("-{0}", currentProductionModule.inputCost);

        convertedResourceImage.sprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs
            [SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(currentProductionModule.resource)].resourceSprite;
        convertedResourceTMP.text = Localise(currentProductionModule.resource).ToUpper();
        convertedResourceAmountTMP.text = string.Format("+{0}", currentProductionModule.productionRate);

        // Set stockpile full UI
        if (SceneReferenceController.SR.resourceController.allResources[(int)currentProductionModule.resource] >= SceneReferenceController.SR.resourceController.allResourcesMaxStorage[(int)currentProductionModule.resource])
        {
            // The check is on the converted resource, not the input. Once its stock reaches
            // allResourcesMaxStorage, the halted overlay replaces the estimate and the slider is
            // reset.
            conversionStockpileFullGameObject.SetActive(true);
            conversionSlider.SetValueWithoutNotify(0);
        }
        else
        {
            conversionStockpileFullGameObject.SetActive(false);

            // Calculate time until conversion
            if (currentProductionModule.estimatedTime.calculatedTimeRemaining > 0)
            {
                // The remaining time is divided by 5 and truncated. A value of 12 gives 2 and the
                // plural text, 7 gives 1 and the singular text, and 3 gives 0, which is shown
                // through the singular text as "<1".
                int numberOfScaledHours = (int)(currentProductionModule.estimatedTime.calculatedTimeRemaining / 5);
                if (numberOfScaledHours > 1)
                    conversionTimeTMP.text = LocalizationManager.Localize("_HoursAbbrevText", numberOfScaledHours);
                else if (numberOfScaledHours == 1)
                    conversionTimeTMP.text = LocalizationManager.Localize("_1HourAbbrevText", numberOfScaledHours);
                else
                    conversionTimeTMP.text = LocalizationManager.Localize("_1HourAbbrevText", "<1");
                // The slider is set without firing its change events, so a refresh never triggers
                // slider callbacks.
                conversionSlider.SetValueWithoutNotify(currentProductionModule.estimatedTime.percentageProgress);
            }
            else
            {
                // With no running estimate, the full BaseProductionTime is shown on the same scale
                // (60 becomes 12), and the slider sits at zero.
                conversionTimeTMP.text = LocalizationManager.Localize("_HoursAbbrevText", (int)(currentProductionModule.BaseProductionTime / 5));
                conversionSlider.SetValueWithoutNotify(0);
            }
        }
    }

    /// <summary>
    /// Handles the heavy calculations and sets all the values for the manufacturing panel, for production buildings.
    /// (NoInput -> Resource, resources that are extracted or food produced.)
    /// </summary>
    /// <param name="currentProductionModule"></param>
    private void UpdateProductionUI(ProductionModule currentProductionModule)
    {
        // Ensure the output production resource type image is always enabled outside of the trench extractor case
        productionOutputTypeImage.gameObject.SetActive(true);

        // Set UI values here
        SetProductionUI(currentProductionModule);

        // The not-fully-functional defaults run after SetProductionUI, so they replace the source
        // and output values it wrote.
        if (!currentProductionModule.buildingModule.FullyFunctional)
        {
            SetProductionUINotFullyFunctional();
            return;
        }
    }

    /// <summary>
    /// Puts placeholder values in the source and output sections: generic resource sprites, None
    /// labels, an output of 00 and an empty slider. The time text and the stockpile overlay keep
    /// the values SetProductionUI gave them.
    /// </summary>
    private void SetProductionUINotFullyFunctional()
    {
        // Get defaults for not functional level building
        sourceTypeImage.sprite = UIStyle.Instance.GetSprite(UISprites.Resource);
        sourceTypeTMP.text = "None";
        infiniteSourceImage.gameObject.SetActive(true);
        sourceAmountTMP.gameObject.SetActive(false);

        // Output
        productionOutputTypeImage.sprite = UIStyle.Instance.GetSprite(UISprites.Resource);
        outputTypeTMP.text = "None";
        outputAmountTMP.text = "00";

        // Time construction
        extractionProductionTMP.text = "Production";
        productionRemainingTimeSlider.SetValueWithoutNotify(0);
    }

    /// <summary>
    /// Moves the shared rects onto layout anchors. Food hides the source rect and shows the extra
    /// criss-cross, while every other resource uses the three-part source, criss-cross and output
    /// arrangement.
    /// </summary>
    private void SetUIPositions(ProductionModule currentProductionModule)
    {
        if (currentProductionModule.resource == ResourceType.LowQualityFood || currentProductionModule.resource == ResourceType.HighQualityFood)
        {                
            sourceRect.gameObject.SetActive(false);
            additionalCrissCrossGameObject.SetActive(true);

            crissCrossRect.transform.position = foodRects[0].transform.position;
            outputRect.transform.position = foodRects[1].transform.position;
            additionalCrissCrossRect.transform.position = foodRects[2].transform.position;
        }
        else
        {
            additionalCrissCrossGameObject.SetActive(false);
            sourceRect.gameObject.SetActive(true);

            sourceRect.transform.position = nonFoodRects[0].transform.position;
            crissCrossRect.transform.position = nonFoodRects[1].transform.position;
            outputRect.transform.position = nonFoodRects[2].transform.position;
        }
    }

    /// <summary>
    /// Handles the heavy calculations and sets all the values for the manufacturing panel, for production buildings.
    /// (NoInput -> Resource, resources that are extracted or food produced.)
    /// </summary>
    /// <param name="currentProductionModule"></param>
    private void SetProductionUI(ProductionModule currentProductionModule)
    {
        // Oil refineries fetch their source lazily. When none is cached, it is read from the oil
        // field targeted by the oil well that the refinery's attachment is connected to, and it is
        // stored on the module so later refreshes skip the lookup.
        if (currentProductionModule.buildingModule.buildingType == BuildingTypesEnum.OilRefinery && currentProductionModule.resourceExtracting == null)
        {
            try
            {
                currentProductionModule.resourceExtracting = currentProductionModule.buildingModule.attachmentModuleBuilding.connectedToBuildingModule.oilWellModule.targetOilField.GetComponent<Resource>();
            }
            catch (System.Exception e)
            {
                // Any exception from that chain is logged with its stack trace and rethrown, so
                // the whole panel refresh stops here.
                Debug.LogError("Oil Well that the Oil Refinery is connected to has no Oil Field component attached to it." + e.StackTrace);
                throw;
            }
        }

        // Positions are set before the trench branch, so the trench view also uses the food or
        // non-food arrangement.
        SetUIPositions(currentProductionModule);

        if (currentProductionModule.buildingModule.buildingType == BuildingTypesEnum.TrenchExtractor)
        {
            // Trench extractors show placeholder text and return before the output and stockpile
            // sections, so stockpileFullGameObject keeps the state the previous refresh left it
            // in.
            SetTrenchExtractorUI(currentProductionModule);
            return;

        }
        
        // Set the parameters of the building module
        if (currentProductionModule.resource == ResourceType.LowQualityFood || currentProductionModule.resource == ResourceType.HighQualityFood)
        {
            // Food producers have no extraction source, so only the section label is set and the
            // source widgets are left as they were.
            extractionProductionTMP.text = "Production";
        }
        else
        {
            extractionProductionTMP.text = "Extraction";
            // A non-food producer with a null resourceExtracting is shown as an exhausted
            // extraction point with a warning sprite.
            if (currentProductionModule.resourceExtracting != null)
            {
                if (currentProductionModule.resourceDepleted)
                {
                    // When the source is depleted, the label key is chosen by comparing this
                    // building type's resourceDepletedProductionMult upgrade value with 1.5.
                    if (SceneReferenceController.SR.upgradeController.GetBuildingModuleUpgrade(currentProductionModule.buildingModule.buildingType).resourceProductionUpgrades.resourceDepletedProductionMult > 1.5f)
                    {
                        sourceTypeTMP.text = LocalizationManager.Localize("_ExtractingReseouceDepleted");
                    }
                    else
                    {
                        sourceTypeTMP.text = LocalizationManager.Localize("_ExtractingReseouceDepletedUpgraded");
                    }
                    sourceTypeImage.sprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs
                        [SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(currentProductionModule.resourceExtracting.resourceType)].resourceSprite;

                    // Recolours the source widgets red after SetUIColours has run, and shows the
                    // infinite icon instead of an amount.
                    SetUIForDepletedExtractionPoint(currentProductionModule);

                }
                else
                {
                    // Built from the enum name rather than a localised string, so Iron gives "Iron
                    // Extraction Point".
                    sourceTypeTMP.text = string.Format("{0} Extraction Point", currentProductionModule.resourceExtracting.resourceType);
                    sourceTypeImage.sprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs
                    [SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(currentProductionModule.resourceExtracting.resourceType)].resourceSprite;

                    // If there is an infinite resource being used.
                    if (currentProductionModule.resourceExtracting.resourceType == ResourceType.Coal ||
                        currentProductionModule.resourceExtracting.resourceType == ResourceType.Oil
                        )
                    {
                        // Coal and Oil sources are treated as unlimited, so the infinite icon
                        // replaces the amount counter.
                        infiniteSourceImage.gameObject.SetActive(true);
                        sourceAmountTMP.gameObject.SetActive(false);
                    }
                    else
                    {
                        // Finite sources show current over maximum: a resourceAmount of 40 and a
                        // resourceMaxAmount of 100 give "40/100".
                        sourceAmountTMP.text = string.Format("{0}/{1}", currentProductionModule.resourceExtracting.resourceAmount, currentProductionModule.resourceExtracting.resourceMaxAmount);
                        sourceAmountTMP.gameObject.SetActive(true);
                        infiniteSourceImage.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                sourceTypeTMP.text = "Extraction Point Exhausted";
                sourceTypeImage.sprite = UIStyle.Instance.GetSprite(UISprites.Warning);
                infiniteSourceImage.gameObject.SetActive(false);
                sourceAmountTMP.gameObject.SetActive(false);
            }

        }
        // Set the output stats of the manufacturing
        stockpileFullGameObject.SetActive(false);
        // The overlay was hidden just above, before any check, so it is visible only while the
        // stockpile is currently full. The output sprite, localised name and +productionRate are
        // filled in here.
        productionOutputTypeImage.sprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs
            [SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(currentProductionModule.resource)].resourceSprite;
        outputTypeTMP.text = Localise(currentProductionModule.resource);
        outputAmountTMP.text = string.Format("+{0}", currentProductionModule.productionRate);

        // Drill, blast and impact extractors without a source produce nothing. Their output reads
        // 00, the time is cleared, and the method returns before the stockpile check.
        if (
            (currentProductionModule.buildingModule.buildingType == BuildingTypesEnum.DrillExtractor ||
             currentProductionModule.buildingModule.buildingType == BuildingTypesEnum.BlastExtractor ||
             currentProductionModule.buildingModule.buildingType == BuildingTypesEnum.ImpactExtractor) &&
            currentProductionModule.resourceExtracting == null)
        {
            outputAmountTMP.text = "00";
            productionExtractionTimeTMP.text = "";
            productionRemainingTimeSlider.SetValueWithoutNotify(0);
            return;
        }

        // Check if the stockpile is full
        if (SceneReferenceController.SR.resourceController.allResources[(int)currentProductionModule.resource] >= SceneReferenceController.SR.resourceController.allResourcesMaxStorage[(int)currentProductionModule.resource])
        {
            // Set UI to indicate full storage                
            if (currentProductionModule.resource == ResourceType.LowQualityFood || currentProductionModule.resource == ResourceType.HighQualityFood)
            {
                extractionProductionStockpileFullTMP.text = "Production Halted";
            }
            else
            {
                extractionProductionStockpileFullTMP.text = "Extraction Halted";
            }

            // The halted overlay is shown and the slider zeroed, in place of a time estimate.
            stockpileFullGameObject.SetActive(true);
            productionRemainingTimeSlider.SetValueWithoutNotify(0);
        }
        else
        {
            // Calculate time until extraction            
            if (currentProductionModule.estimatedTime.calculatedTimeRemaining > 0)
            {
                // Uses the same scaling as the conversion estimate: the remaining time divided by
                // 5 and truncated selects the plural, singular or "<1" text.
                int numberOfScaledHours = (int)(currentProductionModule.estimatedTime.calculatedTimeRemaining / 5);
                if (numberOfScaledHours > 1)
                    productionExtractionTimeTMP.text = LocalizationManager.Localize("_HoursAbbrevText", numberOfScaledHours);
                else if (numberOfScaledHours == 1)
                    productionExtractionTimeTMP.text = LocalizationManager.Localize("_1HourAbbrevText", numberOfScaledHours);
                else
                    productionExtractionTimeTMP.text = LocalizationManager.Localize("_1HourAbbrevText", "<1");
                productionRemainingTimeSlider.SetValueWithoutNotify(currentProductionModule.estimatedTime.percentageProgress);
            }
            else
            {
                // Calculate time until extraction
                productionExtractionTimeTMP.text = ((int)(currentProductionModule.BaseProductionTime / 5)).ToString() + " hrs";
                // The line above scales BaseProductionTime the same way but appends a fixed,
                // unlocalised " hrs", so 60 gives "12 hrs"; the slider starts at zero.
                productionRemainingTimeSlider.SetValueWithoutNotify(0);
            }
        }
    }

    /// <summary>
    /// Colours the source background dark red and the source label and icon red, and swaps the
    /// amount counter for the infinite icon. These colours stay until SetUIColours runs on the next
    /// refresh.
    /// </summary>
    public void SetUIForDepletedExtractionPoint(ProductionModule productionModule)
    {
        sourceBGImage.color =  UIStyle.Instance.GetColour(UIColours.DarkRed);
        sourceTypeTMP.color = sourceTypeImage.color = UIStyle.Instance.GetColour(UIColours.Red);
        infiniteSourceImage.gameObject.SetActive(true);
        sourceAmountTMP.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the UI for a trench extractor when it is over top a trench, until the station is discovered.
    /// </summary>
    /// <param name="productionModule"></param>
    private void SetTrenchExtractorUI(ProductionModule productionModule)
    {
        // Fills the source section with an excavating state and masks the output with question
        // marks. UpdateProductionUI turns the hidden output icon back on at the start of every
        // production refresh.
        extractionProductionTMP.text = "Extraction";
        sourceTypeTMP.text = "Excavating Trench";
        sourceTypeImage.sprite = UIStyle.Instance.GetSprite(UISprites.LightBulb);
        infiniteSourceImage.gameObject.SetActive(true);
        sourceAmountTMP.gameObject.SetActive(false);

        productionOutputTypeImage.gameObject.SetActive(false); // We don't want to give out too much intel yet
        outputTypeTMP.text = "???????";
        outputAmountTMP.text = "????";
        productionExtractionTimeTMP.text = "????";
        productionRemainingTimeSlider.SetValueWithoutNotify(0);
    }

    /// <summary>
    /// Food gets green tones; Coal, Oil and Uranium get fuel orange; everything else gets resource
    /// orange. Each case uses a darker tone for backgrounds and a lighter tone for icons and
    /// labels.
    /// </summary>
    private void SetUIColours(ProductionModule productionModule)
    {
        var resourceType = productionModule.resource;
        switch (resourceType)
        {
            case ResourceType.HighQualityFood:
            case ResourceType.LowQualityFood:
                // Food leaves sourceBGImage unchanged and instead colours the additional
                // criss-cross, which SetUIPositions shows only for food.
                crissCrossImage.color = additionalCrissCrossImage.color = outputBGImage.color = UIStyle.Instance.GetColour(UIColours.DarkGreen);
                sourceTypeImage.color = sourceTypeTMP.color = outputResourceImage.color = UIStyle.Instance.GetColour(UIColours.Green);
                break;
            case ResourceType.Coal:
            case ResourceType.Oil:
            case ResourceType.Uranium:
                sourceBGImage.color = crissCrossImage.color = outputBGImage.color = UIStyle.Instance.GetColour(UIColours.DarkFuelOrange);
                sourceTypeImage.color = sourceTypeTMP.color = outputResourceImage.color = UIStyle.Instance.GetColour(UIColours.FuelOrange);
                break;
            default:
                sourceBGImage.color = crissCrossImage.color = outputBGImage.color = UIStyle.Instance.GetColour(UIColours.DarkResourceOrange);
                sourceTypeImage.color = sourceTypeTMP.color = outputResourceImage.color = UIStyle.Instance.GetColour(UIColours.ResourceOrange);
                break;
        }
    }

    /// <summary>
    /// Maps each resource type to its localisation key, and returns an empty string for types with
    /// no case.
    /// </summary>
    private string Localise(ResourceType type)
    {
        switch (type)
        {
            case ResourceType.Aluminium: 
                return LocalizationManager.Localize("_AluminiumResource");
            case ResourceType.Unused2: 
                return LocalizationManager.Localize("_AluminiumOreResource");
            case ResourceType.Coal: 
                return LocalizationManager.Localize("_CoalResource");
            case ResourceType.Concrete: 
                return LocalizationManager.Localize("_ConcreteResource");
            case ResourceType.Copper: 
                return LocalizationManager.Localize("_CopperResource");
            case ResourceType.Unused1: 
                return LocalizationManager.Localize("_CopperOreResource");
            case ResourceType.Unused5: 
                return LocalizationManager.Localize("_GlassResource");
            case ResourceType.HighQualityFood: 
                return LocalizationManager.Localize("_HighQualityFoodResource");
            case ResourceType.Unused6: 
                return LocalizationManager.Localize("_HydrothermalVentResource");
            case ResourceType.Iron: 
                return LocalizationManager.Localize("_IronResource");
            case ResourceType.Lead: 
                return LocalizationManager.Localize("_LeadResource");
            case ResourceType.Unused4: 
                return LocalizationManager.Localize("_LeadOreResource");
            case ResourceType.LowQualityFood: 
                return LocalizationManager.Localize("_LowQualityFoodResource");
            case ResourceType.None: 
                return LocalizationManager.Localize("_NoneResource");
            case ResourceType.Oil: 
                return LocalizationManager.Localize("_OilResource");
            case ResourceType.QuartzGlass: 
                return LocalizationManager.Localize("_QuartzGlassResource");
            case ResourceType.Steel: 
                return LocalizationManager.Localize("_SteelResource");
            case ResourceType.Uranium: 
                return LocalizationManager.Localize("_UraniumResource");
            default: return string.Empty;
        }

    }
}
