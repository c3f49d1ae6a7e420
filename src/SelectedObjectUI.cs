/*
 * Fills the selected object panel for whatever the player clicked: a unit, an animal, a resource,
 * a habitat or a point of interest. UpdateObjectUI is the entry point. It stores the item, hides
 * the optional sub-sections and picks a type branch, which sets the icon, colour and picture and
 * then calls the matching Update method for the name, description and status texts. The stored
 * item and the stored point of interest feed the button handlers, ActivateToolTip and
 * OnPOIButtonClicked. The private enums map their names to positions in the serialized sprite,
 * image and colour arrays.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using SimpleLocalization = Assets.SimpleLocalization;

public class SelectedObjectUI : MonoBehaviour
{
    [Header("Panel")]
    [SerializeField] private GameObject objectPanel = null;
    
    [Header("Object Specific Images")]
    [SerializeField] public Sprite[] objectImages = new Sprite[5];
    /// <summary>
    /// Indexed by SelectedObjectSprites; POI is index 5, so this array needs at least 6 entries for
    /// points of interest to show an icon.
    /// </summary>
    [SerializeField] public Sprite[] objectSprites = new Sprite[5];
    /// <summary>
    /// Indexed by SelectedObjectColours, whose five members fit the default size of 5.
    /// </summary>
    [SerializeField] public Color[] objectSpriteColours = new Color[5];

    [Header("UI")]
    [SerializeField] public TextMeshProUGUI objectDescription = null;

    [SerializeField] private GameObject objectStatusGameObject = null;
    [SerializeField] public Text objectStatus = null;
    [SerializeField] public Text objectName = null;
    [SerializeField] public Image objectIcon = null;
    [SerializeField] public Image objectIconBG = null;
    [SerializeField] public Image objectImage = null;
    [SerializeField] private Image objectRarityOrStatusIcon = null;
    [SerializeField] private TextMeshProUGUI objectRarityOrStatus = null;
    

    [Header("Object Specific UI")]
    [SerializeField] GameObject resourceInformation = null;
    public Image resourceSprite = null;
    public TextMeshProUGUI resourceName = null;
    public TextMeshProUGUI resourceAmount = null;
    public GameObject destroySubButton = null;

    [SerializeField] GameObject pointOfInterestSendSubButton = null;
    /// <summary>
    /// Set by UpdatePOIUI and read by OnPOIButtonClicked; it keeps the last point of interest
    /// shown, even after other object types are selected.
    /// </summary>
    PointOfInterest selectedPointOfInterestReference = null;

    [Header("Scrolling Text")]
    [SerializeField] public RectTransform descriptionBox = null;
    [SerializeField] public GameObject highlight = null;
    [SerializeField] private RectTransform textContainer = null;
    [Header("Object Specific Reference")]
    object globalItem = null;

    public void UpdateObjectUI(object item)
    {
        // Resetting the three optional parts first means only the branch below that needs one
        // turns it back on. If the item matches no type, only these resets and the layout rebuild
        // happen.
        globalItem = item;
        resourceInformation.SetActive(false);
        pointOfInterestSendSubButton.SetActive(false);
        destroySubButton.SetActive(false);

        objectStatusGameObject.SetActive(true);
        if (item is ControllableUnit) // If clicked object is a submarine, we will first update a general submarine UI, which will then be followed by additional stuff after, dependign on submarine type
        {
            destroySubButton.SetActive(true);
            ControllableUnit controllableUnitObject = item as ControllableUnit;
            // UpdateSubUI sets a default picture for each unit type; the prefab sprite below then
            // replaces it when one is set, so the order of these two steps matters.
            UpdateSubUI(controllableUnitObject);

            // Change the object sprite based on what submarine we clicked
            Sprite controllableUnitSprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.controllableUnitPrefabs[
                            SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetControllableUnitListIndex(controllableUnitObject.submarineType)].controllableUnitSprite;

            if (controllableUnitSprite != null)
            {
                objectImage.sprite = controllableUnitSprite;
            }
            
        }
        else if (item is AnimalDefinition)
        {
            // Animals reuse the habitat icon and the purple background.
            objectIconBG.color = objectSpriteColours[(int)SelectedObjectColours.Purple];
            objectIcon.sprite = objectSprites[(int)SelectedObjectSprites.Habitats];
            AnimalDefinition animalObject = item as AnimalDefinition;

            // Change the object sprite based on what fish we clicked
            Sprite animalSprite = animalObject.animalSprite;

            if (animalSprite != null)
            {
                objectImage.sprite = animalSprite;
            }
            // The picture is set before the texts, and UpdateFishUI never touches objectImage.
            UpdateFishUI(animalObject);
        }
        else if (item is Resource) // If object clicked is a resource, load resourceUI
        {
            objectIconBG.color = objectSpriteColours[(int)SelectedObjectColours.Orange];
            resourceInformation.SetActive(true);
            Resource resourcesObject = item as Resource;

            //Change the objectsprite based on resource clicked
            Sprite resourceSprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[
                            SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetResourceListIndex(resourcesObject.resourceType)].resourceClickedSprite;

            if (resourceSprite != null)
            {
                objectImage.sprite = resourceSprite;
            }
            UpdateResourceUI(resourcesObject);
        }
        else if (item is Habitat)
        {
            // Habitats never change objectImage, so the picture from the last selected object
            // stays in place.
            objectIconBG.color = objectSpriteColours[(int)SelectedObjectColours.Purple];
            objectIcon.sprite = objectSprites[(int)SelectedObjectSprites.Habitats];

            Habitat HabitatObject = item as Habitat;
            UpdateHabitatUI(HabitatObject);
        }
        else if (item is PointOfInterest)
        {
            PointOfInterest poiObject = item as PointOfInterest;

            // Change the object sprite based on what POI we clicked
            Sprite poiSprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.pointOfInterestPrefabs[
                            SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetPOIListIndex(poiObject.pointOfInterestType)].pointOfInterestSprite;

            if (poiSprite != null)
            {
                objectImage.sprite = poiSprite;
            }
            // Points of interest have no status line, so its container is hidden here; every other
            // type has it re-enabled at the top of this method.
            objectStatusGameObject.SetActive(false); // turn off Status for POI
            objectIconBG.color = objectSpriteColours[(int)SelectedObjectColours.Turquoise];

            objectIcon.sprite = objectSprites[(int)SelectedObjectSprites.POI];

            // The send button appears only for points of interest that are not yet completed.
            pointOfInterestSendSubButton.SetActive(!poiObject.poiCompleted);
            UpdatePOIUI(poiObject);
        }

        // Text and section visibility have just changed, so the layout is rebuilt at once and the
        // description box sizes itself to the new content in this same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(descriptionBox);
    }
    public void UpdatePOIUI(PointOfInterest pointOfInterest)
    {
        objectName.text = SimpleLocalization.LocalizationManager.Localize(pointOfInterest.GetName());
        objectDescription.text = SimpleLocalization.LocalizationManager.Localize(pointOfInterest.objectDescription);
        // Stored so that OnPOIButtonClicked can later find the expedition for this point of
        // interest.
        selectedPointOfInterestReference = pointOfInterest;
    }
    private void UpdateResourceUI(Resource resource)
    {
        objectName.text = SimpleLocalization.LocalizationManager.Localize(resource.objectName);
        objectDescription.text = SimpleLocalization.LocalizationManager.Localize(resource.objectDescription);
        // The key is built from the resource type's name; for example, a type named Iron gives
        // "_IronResource".
        resourceName.text = SimpleLocalization.LocalizationManager.Localize("_" + resource.resourceType + "Resource");

        // An infinite deposit shows INFINITE whatever its amount, because this check comes before
        // the depletion check.
        if (resource.isInfiniteDeposit)
        {
            resourceAmount.text = "INFINITE";
        }
        else if(resource.resourceAmount <= 0)
        {
            resourceAmount.text = "DEPLETED";
        }
        else
        {
            // Shows current over maximum; for example, 40 left of 100 gives "40/100".
            resourceAmount.text = resource.ResourceAmount.ToString() + "/" + resource.resourceMaxAmount.ToString();
        }
        
        objectIcon.sprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(resource.resourceType, false)].resourceSprite;
        // The resource section's sprite copies the main icon, so the two always match.
        resourceSprite.sprite = objectIcon.sprite;
    }

    private void UpdateSubUI(ControllableUnit unit)
    {
        objectDescription.text = SimpleLocalization.LocalizationManager.Localize(unit.objectDescription);

        objectName.text = SimpleLocalization.LocalizationManager.Localize(unit.objectName);
        // The text comes from the unit's current state and is written back onto the unit before it
        // is shown.
        unit.StateDescription = unit.CurrentState.SetControllableUnitText(unit);
        objectStatus.text = unit.StateDescription;

        // Modules are checked in this order and the first one set wins. A unit with none of them
        // keeps the previous picture, icon and colour.
        if (unit.constructionSubmarineModule != null)
        {
            objectImage.sprite = objectImages[(int)SelectedObjectImages.ConstructionSub];
            objectIcon.sprite = objectSprites[(int)SelectedObjectSprites.ConstructionSub];
            objectIconBG.color = objectSpriteColours[(int)SelectedObjectColours.Blue];
            
        }
        else if (unit.explorationSubmarineModule != null)
        {
            objectImage.sprite = objectImages[(int)SelectedObjectImages.ExpeditionSub];
            objectIcon.sprite = objectSprites[(int)SelectedObjectSprites.ExpeditionSub];
            objectIconBG.color = objectSpriteColours[(int)SelectedObjectColours.Purple];
            // Replaces the plain name set above with "subName(objectName)", both parts localized.
            objectName.text = $"{SimpleLocalization.LocalizationManager.Localize(unit.explorationSubmarineModule.subName)}({SimpleLocalization.LocalizationManager.Localize(unit.objectName)})"; // Used For Exploration submarines to include their designation
        }
        else if (unit.miningSubmarineModule != null)
        {
            objectImage.sprite = objectImages[(int)SelectedObjectImages.MiningSub];
            objectIcon.sprite = objectSprites[(int)SelectedObjectSprites.MiningSub];
            objectIconBG.color = objectSpriteColours[(int)SelectedObjectColours.Orange];
        }
        else if (unit.transportationSubmarineModule != null)
        {
            objectImage.sprite = objectImages[(int)SelectedObjectImages.TransportSub];
            objectIcon.sprite = objectSprites[(int)SelectedObjectSprites.TransportSub];
            objectIconBG.color = objectSpriteColours[(int)SelectedObjectColours.Turquoise];
        }

        
    }

    private void UpdateHabitatUI(Habitat habitat)
    {
        if (habitat.cannotProduceSamples)
        {
            objectName.text = SimpleLocalization.LocalizationManager.Localize("_DepletedHabitatTitle");
            objectDescription.text = SimpleLocalization.LocalizationManager.Localize("_DepletedHabitatDescription");
        }
        else if (habitat.habitants.Count > 0)
        {
            objectName.text = SimpleLocalization.LocalizationManager.Localize("_Habitat") + ": " + SimpleLocalization.LocalizationManager.Localize(habitat.habitants[0].AnimalDefinition.GetNameLocalisationKey());
            objectDescription.text = SimpleLocalization.LocalizationManager.Localize(habitat.objectDescription);
        }
        else
        {
            objectName.text = SimpleLocalization.LocalizationManager.Localize("_Habitat");
            objectDescription.text = SimpleLocalization.LocalizationManager.Localize(habitat.objectDescription);
        }
        // The status is written only when the habitat has animals; an empty habitat keeps whatever
        // status text was shown before.
        if (habitat.habitants.Count > 0)
        {
            objectStatus.text = SimpleLocalization.LocalizationManager.Localize(habitat.habitants[0].AnimalDefinition.GetAnimalRarityKey());
        }
    }
    private void UpdateFishUI(AnimalDefinition animal)
    {
        objectDescription.text = SimpleLocalization.LocalizationManager.Localize(animal.animalDescriptionLocalisationKey);
        objectName.text = SimpleLocalization.LocalizationManager.Localize(animal.animalNameLocalisationKey);

        // The rarity enum value indexes FaunaRarityStrings, and that string is localized before it
        // goes into the key, so the key depends on the current language's rarity word.
        objectStatus.text = SimpleLocalization.LocalizationManager.Localize("_Wildlife" + SimpleLocalization.LocalizationManager.Localize(SceneReferenceController.SR.menuController.menuControllerClickableObject.FaunaRarityStrings[(int)animal.animalRarity]) + "RarityText");
    }
    
    #region Button Functions

    public void OnPOIButtonClicked()
    {
        // Relies on selectedPointOfInterestReference having been set by an earlier UpdatePOIUI
        // call.
        ExpeditionObject expeditionObject = SceneReferenceController.SR.explorationManager.FindExpeditionObjectReferance(selectedPointOfInterestReference, false);

        // The expedition menu is opened first. The map zoom and the setup panel are then pointed
        // at the expedition object's position on the map.
        SceneReferenceController.SR.menuController.menuControllerFullscreenMenus.OpenFullScreenPanels((int)FullscreenMenuState.ExpeditionMenu);
        SceneReferenceController.SR.menuController.menuControllerExploration.uIZoomImage.FocusOnImagePosition(6, SceneReferenceController.SR.menuController.menuControllerExploration.GetMapPositionFromWorldPosition(expeditionObject.transform.position));
        SceneReferenceController.SR.menuController.menuControllerExploration.expeditionSetup.OpenPanel(expeditionObject);
    }
    public void ActivateToolTip()
    {
        // No tooltip appears before any object has been selected.
        if (globalItem == null)
        {
            return;
        }
        // Only habitats have a tooltip; other selected types do nothing.
        if (globalItem is Habitat)
        {
            SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.ActivateToolTipFaunaTrap((int)ToolTipFaunaTrapCategories.SpecificHabitats);
        }

    }

    public void ClosePanel()
    {
        //Disable the panel

        objectPanel.SetActive(false);

    }
    #endregion
    #region Enumerators
    /// <summary>
    /// Member order is each value's index into objectSprites, so reordering the members changes
    /// which sprite is shown.
    /// </summary>
    private enum SelectedObjectSprites
    {
        ConstructionSub, ExpeditionSub, MiningSub, TransportSub, Habitats, POI, Resource
    }
    private enum SelectedObjectImages
    {
        /// <summary>
        /// Member order is each value's index into objectImages.
        /// </summary>
        ConstructionSub, ExpeditionSub, MiningSub, TransportSub
    }
    private enum SelectedObjectColours
    {
        /// <summary>
        /// Member order is each value's index into objectSpriteColours.
        /// </summary>
        Blue, Purple, Orange, Turquoise, Green
    }
    #endregion
}
