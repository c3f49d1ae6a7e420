/*
 * Runs a submarine command menu that shows one sub category (exploration, mining or construction)
 * and a filtered list of expedition targets, with both mirrored as icons on a zoomable map.
 * Opening the canvas reapplies the remembered categories. Each sub-category switch clears the map
 * icons, drops every event subscription, and then subscribes only the handlers that category
 * needs, so lists rebuild when scene collections change. Expedition targets live in two
 * inventories, map icons and a list, and hover or selection in one is mirrored onto the other by
 * slot index. Closing unsubscribes everything and re-enables input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MenuControllerExploration : MonoBehaviour
{
    [Header("General Sub Variables")]
    [SerializeField]
    private MenuController menuController;
    public GameObject subCommandCanvas;
    [SerializeField]
    private GameObject openSubCommandButton;
    [SerializeField]
    private List<GameObject> subTypeButtonHighlights;
    [SerializeField]
    private List<GameObject> expeditionTypeButtonHighlights;
    [SerializeField]
    private Text subTypeText;
    [SerializeField]
    private Text expeditionTypeText;

    /// <summary>
    /// Sub-category index: 0 is exploration, 1 mining, 2 construction. Close does not reset it, so
    /// reopening the canvas shows the last chosen panel.
    /// </summary>
    int currentSubCategory = 0;
    /// <summary>
    /// Expedition filter index from 0 (all) to 4 (habitat). BuildExpeditionsList reads it on every
    /// rebuild, including rebuilds triggered by events.
    /// </summary>
    int currentExpeditionCategory = 0;

    [Space(20)]
    [Header("Map Variables")]
    [SerializeField]
    public ExpeditionInventory expeditionsMapIconInventory;
    [SerializeField]
    private GameObject centralHubImage;
    [SerializeField]
    private RectTransform mapRect;
    [SerializeField]
    private SubMapIconInventory subMapIconInventory;
    [SerializeField]
    public UIZoomImage uIZoomImage;

    [SerializeField]
    [Header("Expedition Variables")]
    [Space(20)]
    public ExpeditionInventory expeditionsItemInventory;
    [SerializeField]
    public MenuControllerExpeditionSetup expeditionSetup;



    [Header("Exploration Sub Variables")]
    [Space(20)]
    public SubExplorationInventory subExplorationInventory;
    [SerializeField]
    private Canvas explorationPanelCanvas;

    [Header("Mining Sub Variables")]
    [SerializeField]
    private Canvas miningPanelCanvas;
    [SerializeField]
    private MiningSubInventory miningSubInventory;

    [Header("Construction Sub Variables")]
    [SerializeField]
    private Canvas constructionPanelCanvas;

    [Header("Auto Repair Variables")]
    [SerializeField]
    private Text autoRepairToggleText;



    /// <summary>
    /// Input is disabled and emergent events are blocked before the canvas appears.
    /// ShowSubTypePanel then rebuilds the subscriptions and the sub list, and ShowExpeditionType
    /// rebuilds the expedition list.
    /// </summary>
    public void OpenExplorationCanvas()
    {
        SceneReferenceController.SR.inputController.DisableInputManager();
        SceneReferenceController.SR.eventManager.emergentEventIsAllowedToPopUp = false;
        subCommandCanvas.SetActive(true);
        ShowSubTypePanel(currentSubCategory);
        ShowExpeditionType(currentExpeditionCategory);
    }
    /// <summary>
    /// Unsubscribing here stops scene collection changes from rebuilding the lists while the menu
    /// is closed. Only the input manager is re-enabled here; the emergent-event flag set in
    /// OpenExplorationCanvas is not touched.
    /// </summary>
    public void CloseExplorationCanvas()
    {
        if (expeditionSetup.selectedExpeditionObject != null)
        {
            expeditionSetup.ClosePanel();
        }

        subMapIconInventory.ClearInventoryStopUpdate();

        UnsubscribeFromEvents();

        SceneReferenceController.SR.inputController.EnableInputManager();
        uIZoomImage.ResetScale();
    }





    public void ShowSubTypePanel(int index)
    {
        //Highlight open category button
        currentSubCategory = index;
        // Only the button whose index matches is highlighted. An index beyond the list leaves
        // every highlight off.
        for (int i = 0; subTypeButtonHighlights.Count > i; i++)
        {
            if (i != index)
                subTypeButtonHighlights[i].SetActive(false);
            else
                subTypeButtonHighlights[i].SetActive(true);
        }

        //Clear list and unsubscribe from events
        subMapIconInventory.ClearInventoryStopUpdate();
        // Every handler is removed before SubscribeToEvents adds the new category's handlers.
        // Without this, switching categories repeatedly would stack duplicate delegates, and each
        // collection change would rebuild the lists several times.
        UnsubscribeFromEvents();

        //Create the list
        switch (index)
        {
            case 0: //Exploration
                explorationPanelCanvas.enabled = true;
                miningPanelCanvas.enabled = false;
                constructionPanelCanvas.enabled = false;
                subTypeText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_ExplorationSubTypeText");
                break;
            case 1: //Mining
                explorationPanelCanvas.enabled = false;
                miningPanelCanvas.enabled = true;
                constructionPanelCanvas.enabled = false;
                subTypeText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_MiningSubTypeText");
                break;
            case 2: //Construction
                explorationPanelCanvas.enabled = false;
                miningPanelCanvas.enabled = false;
                constructionPanelCanvas.enabled = true;
                subTypeText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_ConstructionSubTypeText");
                // Only the construction panel holds the auto-repair toggle, so its label is
                // refreshed when that panel is shown.
                SetAutoRepairButtonText();
                break;
        }

        SubscribeToEvents(index);
        // The handler is called directly with placeholder sender and args. This builds the initial
        // list without waiting for a collection change.
        BuildSubsList(this, EventArgs.Empty);
        uIZoomImage.ResetScale();

        // The central hub marker is repositioned from its world position every time a panel is
        // shown.
        ShowObjectOnMap(SceneReferenceController.SR.buildingManager.centralHubModule.transform.position, centralHubImage);
        menuController.menuControllerToolTip.HideTooltip();
    }
    /// <summary>
    /// The button highlight works the same way as in ShowSubTypePanel. Any open setup panel is
    /// closed before the list is rebuilt for the new filter.
    /// </summary>
    public void ShowExpeditionType(int type)
    {

        currentExpeditionCategory = type;
        for (int i = 0; expeditionTypeButtonHighlights.Count > i; i++)
        {
            if (i != type)
                expeditionTypeButtonHighlights[i].SetActive(false);
            else
                expeditionTypeButtonHighlights[i].SetActive(true);
        }

        //Create the list
        switch (currentExpeditionCategory)
        {
            case 0:
                expeditionTypeText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_ExpeditionTypeAllText");
                break;
            case 1:
                expeditionTypeText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_ExpeditionTypeBiomeText");
                break;
            case 2:
                expeditionTypeText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_ExpeditionTypeResourceText");
                break;
            case 3:
                expeditionTypeText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_ExpeditionTypePOIText");
                break;
            case 4:
                expeditionTypeText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_ExpeditionTypeHabitatText");
                break;
        }

        if (expeditionSetup.selectedExpeditionObject != null)
        {
            expeditionSetup.ClosePanel();
        }

        BuildExpeditionsList(this, EventArgs.Empty);
    }





    /// <summary>
    /// Exploration hooks both rebuilds to sub, destroyed-sub and scan collections, to
    /// target-reached and to expedition-start events, and wires the four mirror handlers on both
    /// inventories. Mining and index 3 hook only the controllable unit collection. Construction
    /// hooks nothing.
    /// </summary>
    private void SubscribeToEvents(int index)
    {
        //Subscribe to necessary events
        switch (index)
        {
            case 0: //Exploration
                SceneReferenceController.SR.explorationManager.explorationSubs.CollectionChanged += BuildSubsList;
                SceneReferenceController.SR.explorationManager.explorationSubs.CollectionChanged += BuildExpeditionsList;
                SceneReferenceController.SR.controllableUnitManager.destroyedSubs.CollectionChanged += BuildSubsList;

                SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.CollectionChanged += BuildExpeditionsList;
                SceneReferenceController.SR.sonarTowerManager.scannedResources.CollectionChanged += BuildExpeditionsList;
                SceneReferenceController.SR.sonarTowerManager.scannedHabitats.CollectionChanged += BuildExpeditionsList;

                SceneReferenceController.SR.explorationManager.onExpeditionTargetReached += BuildSubsList;
                SceneReferenceController.SR.explorationManager.onExpeditionTargetReached += BuildExpeditionsList;

                expeditionSetup.onExpeditionStarted += BuildSubsList;
                expeditionSetup.onExpeditionStarted += BuildExpeditionsList;

                expeditionsMapIconInventory.onSelectedEventHandler += OnExpeditionSelected;
                expeditionsItemInventory.onSelectedEventHandler += OnExpeditionSelected;
                expeditionsMapIconInventory.onUnSelectedEventHandler += OnExpeditionUnSelected;
                expeditionsItemInventory.onUnSelectedEventHandler += OnExpeditionUnSelected;
                expeditionsMapIconInventory.onHoveredEventHandler += OnExpeditionHovered;
                expeditionsItemInventory.onHoveredEventHandler += OnExpeditionHovered;
                expeditionsMapIconInventory.onUnHoveredEventHandler += OnExpeditionUnHovered;
                expeditionsItemInventory.onUnHoveredEventHandler += OnExpeditionUnHovered;
                break;
            case 1: //Mining
                SceneReferenceController.SR.controllableUnitManager.controllableUnits.CollectionChanged += BuildSubsList;
                break;
            case 2: //Construction
                break;
            case 3: //Diving Gear
                SceneReferenceController.SR.controllableUnitManager.controllableUnits.CollectionChanged += BuildSubsList;
                break;
        }
    }
    /// <summary>
    /// Every handler that any case of SubscribeToEvents may add is removed, whatever the current
    /// category. Removing a handler that was never added has no effect, so this is safe to call at
    /// any time.
    /// </summary>
    private void UnsubscribeFromEvents()
    {
        //Unsubscribe from all events
        SceneReferenceController.SR.explorationManager.explorationSubs.CollectionChanged -= BuildSubsList;
        SceneReferenceController.SR.explorationManager.explorationSubs.CollectionChanged -= BuildExpeditionsList;
        SceneReferenceController.SR.controllableUnitManager.destroyedSubs.CollectionChanged -= BuildSubsList;
        SceneReferenceController.SR.controllableUnitManager.controllableUnits.CollectionChanged -= BuildSubsList;

        SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.CollectionChanged -= BuildExpeditionsList;
        SceneReferenceController.SR.sonarTowerManager.scannedResources.CollectionChanged -= BuildExpeditionsList;
        SceneReferenceController.SR.sonarTowerManager.scannedHabitats.CollectionChanged -= BuildExpeditionsList;

        SceneReferenceController.SR.explorationManager.onExpeditionTargetReached -= BuildSubsList;
        SceneReferenceController.SR.explorationManager.onExpeditionTargetReached -= BuildExpeditionsList;

        expeditionSetup.onExpeditionStarted -= BuildSubsList;
        expeditionSetup.onExpeditionStarted -= BuildExpeditionsList;

        expeditionsMapIconInventory.onSelectedEventHandler -= OnExpeditionSelected;
        expeditionsItemInventory.onSelectedEventHandler -= OnExpeditionSelected;
        expeditionsMapIconInventory.onUnSelectedEventHandler -= OnExpeditionUnSelected;
        expeditionsItemInventory.onUnSelectedEventHandler -= OnExpeditionUnSelected;

        expeditionsMapIconInventory.onHoveredEventHandler -= OnExpeditionHovered;
        expeditionsItemInventory.onHoveredEventHandler -= OnExpeditionHovered;
        expeditionsMapIconInventory.onUnHoveredEventHandler -= OnExpeditionUnHovered;
        expeditionsItemInventory.onUnHoveredEventHandler -= OnExpeditionUnHovered;
    }
    /// <summary>
    /// The branch is chosen by which panel canvas is enabled, tested in the order mining,
    /// exploration, construction. Construction subs appear only as map icons, with no panel
    /// inventory. If a target is selected, the setup panel is reopened with it so it reflects the
    /// rebuilt subs.
    /// </summary>
    private void BuildSubsList(object sender, EventArgs args)
    {
        List<object> tempList = new List<object>();

        //Get the available subs for the current category
        if (miningPanelCanvas.enabled)
        {
            // Only units that have a mining module are listed.
            tempList.AddRange(SceneReferenceController.SR.controllableUnitManager.controllableUnits.Where(x => x.miningSubmarineModule != null).ToList());

            miningSubInventory.CreateInventory(tempList);
        }
        else if (explorationPanelCanvas.enabled)
        {
            tempList.AddRange(SceneReferenceController.SR.explorationManager.explorationSubs);
            // Destroyed exploration subs are appended after the live ones, so they stay visible in
            // both the panel and the map icons.
            tempList.AddRange(SceneReferenceController.SR.controllableUnitManager.destroyedSubs.Where(x=>x.submarineType == SubmarineType.Exploration).ToList());

            subExplorationInventory.CreateInventory(tempList);
        }
        else if (constructionPanelCanvas.enabled)
        {
            tempList.AddRange(SceneReferenceController.SR.controllableUnitManager.controllableUnits.Where(x => x.constructionSubmarineModule != null).ToList());
        }

        //Build the map icons
        subMapIconInventory.CreateInventory(tempList);


        //update expedition setup
        if (expeditionSetup.selectedExpeditionObject != null)
        {
            expeditionSetup.OpenPanel(expeditionSetup.selectedExpeditionObject);
        }
    }
    /// <summary>
    /// The same tempList feeds the map-icon and list inventories. The hover and select handlers
    /// rely on this, because they assume slot i in one inventory matches slot i in the other.
    /// </summary>
    private void BuildExpeditionsList(object sender, EventArgs args)
    {
        List<object> tempList = new List<object>();

        switch (currentExpeditionCategory)
        {
            case 0: //All
                // Only large resource deposits and uncompleted points of interest count as
                // targets. The "All" case concatenates the same filtered sets used by cases 1 to
                // 4.
                tempList.AddRange(SceneReferenceController.SR.sonarTowerManager.scannedResources.Where(x => x.isLargeResourceDeposit));
                tempList.AddRange(SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.Where(x=>x.poiCompleted == false));
                tempList.AddRange(SceneReferenceController.SR.sonarTowerManager.scannedHabitats);
                // The first generated biome is skipped here and in case 1, so it is never offered
                // as a target.
                tempList.AddRange(SceneReferenceController.SR.biomeController.generatedBiomes.Skip(1));
                break;
            case 1: //Biomes
                tempList.AddRange(SceneReferenceController.SR.biomeController.generatedBiomes.Skip(1));
                break;
            case 2: //Resources
                tempList.AddRange(SceneReferenceController.SR.sonarTowerManager.scannedResources.Where(x => x.isLargeResourceDeposit));
                break;
            case 3: //POI
                tempList.AddRange(SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.Where(x => x.poiCompleted == false));
                break;
            case 4: //Habitat
                tempList.AddRange(SceneReferenceController.SR.sonarTowerManager.scannedHabitats);
                break;
    }

        expeditionsMapIconInventory.CreateInventory(tempList);
        expeditionsItemInventory.CreateInventory(tempList);

        if (expeditionSetup.selectedExpeditionObject != null)
        {
            // The setup panel's values are refreshed in place rather than reopened, unlike in
            // BuildSubsList.
            expeditionSetup.UpdateExpeditionSetupUIValues();
        }
    }




    /// <summary>
    /// Finds the slot in the sending inventory whose reference is its hovered object, then
    /// highlights the same index in the other inventory. This requires the hovered object to be in
    /// the sender's slots, because the resulting index is used directly on the other inventory.
    /// </summary>
    private void OnExpeditionHovered(object sender, EventArgs args)
    {
        int id = 0;

        ExpeditionInventory inven = sender as ExpeditionInventory;
        if (inven == expeditionsMapIconInventory)
        {
            id = expeditionsMapIconInventory.inventoryBase.inventorySlots.IndexOf(expeditionsMapIconInventory.inventoryBase.inventorySlots.FirstOrDefault(x => x.expeditionObjectReferance == expeditionsMapIconInventory.currentlyHoveredExpeditionObject));

            expeditionsItemInventory.inventoryBase.inventorySlots[id].inventoryItemSelectionButtonBehavior.ActivateHighlight();
        }
        else if (inven == expeditionsItemInventory)
        {
            id = expeditionsItemInventory.inventoryBase.inventorySlots.IndexOf(expeditionsItemInventory.inventoryBase.inventorySlots.FirstOrDefault(x => x.expeditionObjectReferance == expeditionsItemInventory.currentlyHoveredExpeditionObject));

            expeditionsMapIconInventory.inventoryBase.inventorySlots[id].inventoryItemSelectionButtonBehavior.ActivateHighlight();
        }
    }
    /// <summary>
    /// Unhovering clears every highlight in both inventories, not just the mirrored pair.
    /// </summary>
    private void OnExpeditionUnHovered(object sender, EventArgs args)
    {
        //Deactivate all highlights
        for (int i = 0; i < expeditionsItemInventory.inventoryBase.inventorySlots.Count; i++)
            expeditionsItemInventory.inventoryBase.inventorySlots[i].inventoryItemSelectionButtonBehavior.DisableHighlight();

        //Deactivate all highlights
        for (int i = 0; i < expeditionsMapIconInventory.inventoryBase.inventorySlots.Count; i++)
            expeditionsMapIconInventory.inventoryBase.inventorySlots[i].inventoryItemSelectionButtonBehavior.DisableHighlight();
    }
    /// <summary>
    /// Mirrors the selection by slot index. The other inventory selects the same slot and copies
    /// its reference, so both hold the same selected object. The map then zooms with factor 5 onto
    /// that object's map position.
    /// </summary>
    private void OnExpeditionSelected(object sender, EventArgs args)
    {
        int id = 0;

        ExpeditionInventory inven = sender as ExpeditionInventory;

        if (inven == expeditionsMapIconInventory)
        {
            id = expeditionsMapIconInventory.inventoryBase.inventorySlots.IndexOf(expeditionsMapIconInventory.inventoryBase.inventorySlots.FirstOrDefault(x => x.expeditionObjectReferance == expeditionsMapIconInventory.currentlySelectedExpeditionObject));
            expeditionsItemInventory.inventoryBase.SelectInventoryItem(id);
            expeditionsItemInventory.currentlySelectedExpeditionObject = expeditionsItemInventory.inventoryBase.inventorySlots[id].expeditionObjectReferance;
        }
        else if (inven == expeditionsItemInventory)
        {
            id = expeditionsItemInventory.inventoryBase.inventorySlots.IndexOf(expeditionsItemInventory.inventoryBase.inventorySlots.FirstOrDefault(x => x.expeditionObjectReferance == expeditionsItemInventory.currentlySelectedExpeditionObject));
            expeditionsMapIconInventory.inventoryBase.SelectInventoryItem(id);
            expeditionsMapIconInventory.currentlySelectedExpeditionObject = expeditionsMapIconInventory.inventoryBase.inventorySlots[id].expeditionObjectReferance;
        }

        //Zoom onto selected object
        uIZoomImage.FocusOnImagePosition(5, GetMapPositionFromWorldPosition(inven.currentlySelectedExpeditionObject.transform.position));


        // The setup panel opens only after both inventories agree on the selection.
        expeditionSetup.OpenPanel(inven.currentlySelectedExpeditionObject);
    }
    /// <summary>
    /// Unselecting only closes the setup panel; highlights are left to the inventories.
    /// </summary>
    private void OnExpeditionUnSelected(object sender, EventArgs args)
    {
        if (expeditionSetup.selectedExpeditionObject != null)
        {
            expeditionSetup.ClosePanel();
        }
    }
    /// <summary>
    /// Highlights and selected references are cleared in both inventories together, keeping them in
    /// step.
    /// </summary>
    public void DeselectAllExpeditionItems()
    {
        expeditionsMapIconInventory.inventoryBase.ResetAllHighlights();
        expeditionsMapIconInventory.currentlySelectedExpeditionObject = null;
        expeditionsItemInventory.inventoryBase.ResetAllHighlights();
        expeditionsItemInventory.currentlySelectedExpeditionObject = null;
    }






    /// <summary>
    /// SetChildScale runs after the move so the marker's scale follows the current zoom.
    /// </summary>
    public void ShowObjectOnMap(Vector3 objectLocation, GameObject objectToShowOnMap)
    {
        objectToShowOnMap.transform.localPosition = GetMapPositionFromWorldPosition(objectLocation);
        uIZoomImage.SetChildScale();
    }
    /// <summary>
    /// Normalised x and z are turned into offsets from the map's center. Example: world (1024, y,
    /// 3072) gives (0.25, 0.75); on an 800×600 map that is (800×−0.25, 600×0.25) = (−200, 150).
    /// World height is ignored.
    /// </summary>
    public Vector3 GetMapPositionFromWorldPosition(Vector3 worldPosition)
    {
        //Get object location
        Vector2 objectLocation = GetObjectLocation(worldPosition);

        //Use the object location to determine its position on the map
        float newObjectPosX = (mapRect.rect.width * (objectLocation.x - 0.5f));
        float newObjectPosY = (mapRect.rect.height * (objectLocation.y - 0.5f));

        //Build the vector3
        Vector3 newObjectVector = new Vector3(newObjectPosX, newObjectPosY, 0);

        //Set the position of this icon to that vector
        return newObjectVector;
    }
    /// <summary>
    /// Does the inverse of GetObjectLocation: normalised (0.5, 0.25) becomes world (2048, 0, 1024),
    /// with height fixed at 0.
    /// </summary>
    Vector3 GetLocationOnMap(Vector2 location)
    {
        return new Vector3(location.x * 4096, 0, location.y * 4096);
    }
    /// <summary>
    /// World x and z are divided by 4096, so 0 to 4096 maps to 0 to 1. Positions outside that span
    /// fall off the map edges.
    /// </summary>
    Vector2 GetObjectLocation(Vector3 objectPosition)
    {

        return new Vector2(objectPosition.x / 4096, objectPosition.z / 4096);
    }





    /// <summary>
    /// The label is refreshed right after the toggle so it shows the manager's new state.
    /// </summary>
    public void ToggleAutoRepair()
    {
        SceneReferenceController.SR.buildingRepairManager.ToggleAutomaticRepairs();
        SetAutoRepairButtonText();
    }

    /// <summary>
    /// The label comes from the repair manager's flag rather than from a local copy, so it stays
    /// correct however the flag was changed.
    /// </summary>
    public void SetAutoRepairButtonText()
    {
        if (SceneReferenceController.SR.buildingRepairManager.automaticRepairs)
            autoRepairToggleText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_On");
        else
            autoRepairToggleText.text = Assets.SimpleLocalization.LocalizationManager.Localize("_Off");
    }
}
