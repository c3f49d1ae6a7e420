/*
 * Builds the expedition list in one of two layouts, chosen by showOnMap: markers placed on the
 * map, or text rows. CreateInventory hides surplus queued slots, clears inventorySlots, then
 * reuses or creates a slot per data object. PopulateInventoryUIElements resolves each data object
 * to an ExpeditionObject. It calls FindExpeditionColorAndIcon, which fills the shared
 * current-colour and icon fields that the same call reads straight after. It then fills the layout
 * and rewires click and hover listeners. Those listeners update the selected and hovered fields
 * and raise the matching events. Each populate also re-applies the highlight, so the current
 * selection survives a rebuild.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ExpeditionInventory : MonoBehaviour, IInventorySharedFunctionality {

    [Header("Inventory Variables")]

    public InventoryBase inventoryBase;

    [SerializeField]
    bool showOnMap;

    [HideInInspector]
    public ExpeditionObject currentlySelectedExpeditionObject;
    [HideInInspector]
    public ExpeditionObject currentlyHoveredExpeditionObject;

    [Header("Colors")]

    [SerializeField] Color inactiveGrayColor;
    [SerializeField] Color activeWhiteColor;
    /// <summary>
    /// Scratch values written by FindExpeditionColorAndIcon and read in the same populate call. A
    /// destination type that the switch doesn't match keeps the previous item's values.
    /// </summary>
    Color currentExpeditionItemColor;
    Color currentExpeditionItemDarkColor;

    Sprite currentExpeditionItemIcon;

    [HideInInspector]
    public event EventHandler onHoveredEventHandler;
    [HideInInspector]
    public event EventHandler onUnHoveredEventHandler;

    [HideInInspector]
    public event EventHandler onSelectedEventHandler;
    [HideInInspector]
    public event EventHandler onUnSelectedEventHandler;

    public List<object> CreateInventory<T>(List<T> objectList) {

        // Hides queued slots beyond the new data. With 5 queued slots and 3 objects, slots 3 and 4
        // are hidden along with their highlights. Slots below the count are not re-activated in
        // this loop.
        for (int i = 0; i < inventoryBase.queuedSlots.Count; i++)
        {
            if (i >= objectList.Count)
            {
                inventoryBase.queuedSlots[i].inventoryItemHighlight.SetActive(false);
                inventoryBase.queuedSlots[i].gameObject.SetActive(false);
            }
        }
        // The listeners look slots up in inventorySlots by position, so after the rebuild this
        // list must line up with objectList indices.
        inventoryBase.inventorySlots.Clear();

        for ( int i = 0; i < objectList.Count; i++) {
            if (inventoryBase.queuedSlots.Count > i) {
                InventoryItem inventoryItem = inventoryBase.GetInventoryItem(i);
                PopulateInventoryUIElements(inventoryItem, objectList[i], i);
            }
            else {
                InventoryItem inventoryItem = inventoryBase.CreateInventorySlot(objectList[i]);
                PopulateInventoryUIElements(inventoryItem, objectList[i], i);
            }
        }
        // With nothing listed, selection and hover are cleared so no stale expedition object stays
        // referenced.
        if (inventoryBase.inventorySlots.Count <= 0)
        { 
            currentlySelectedExpeditionObject = null;
            currentlyHoveredExpeditionObject = null;
        }
        return inventoryBase.listOfInventoryItems;
    }

    public void PopulateInventoryUIElements(InventoryItem inventoryItem, object dataObject, int inventoryIndex) {
        //converts data object to expedition object
        inventoryItem.expeditionObjectReferance = SceneReferenceController.SR.explorationManager.FindExpeditionObjectReferance(dataObject);

        //finds current colour and icon based on type
        FindExpeditionColorAndIcon(inventoryItem.expeditionObjectReferance.expeditionDestinationObjectType, inventoryItem.expeditionObjectReferance.resourceCategory);

        // Map layout: colours and the icon go onto the marker's grouped images, and
        // ShowObjectOnMap positions the slot's GameObject at the expedition's world position.
        if (showOnMap) {

            inventoryItem.imagesItems[0].color = currentExpeditionItemColor;
            inventoryItem.groupedUIItems[0].groupedImages[0].color = currentExpeditionItemDarkColor;
            inventoryItem.groupedUIItems[0].groupedImages[1].color = currentExpeditionItemColor;
            inventoryItem.groupedUIItems[0].groupedImages[1].sprite = currentExpeditionItemIcon;

            inventoryItem.groupedUIItems[1].groupedImages[0].color = currentExpeditionItemColor;
            inventoryItem.groupedUIItems[1].groupedImages[1].sprite = currentExpeditionItemIcon;

            // The indicator is shown only when a submarine is assigned and its expedition is
            // active; the null check short-circuits before the module is read.
            inventoryItem.gameObjects[0].SetActive(inventoryItem.expeditionObjectReferance.AssignedSub != null && inventoryItem.expeditionObjectReferance.AssignedSub.explorationSubmarineModule.expeditionActive);

            SceneReferenceController.SR.menuController.menuControllerExploration.ShowObjectOnMap(inventoryItem.expeditionObjectReferance.transform.position, inventoryItem.gameObject);
        } else {

            inventoryItem.gameObjects[1].SetActive(inventoryItem.expeditionObjectReferance.AssignedSub != null && inventoryItem.expeditionObjectReferance.AssignedSub.explorationSubmarineModule.expeditionActive);

            // The same localized name goes into two text items, coloured white and black just
            // below.
            inventoryItem.textItems[0].text = Assets.SimpleLocalization.LocalizationManager.Localize(inventoryItem.expeditionObjectReferance.ExpeditionNameKey);
            inventoryItem.textItems[1].text = Assets.SimpleLocalization.LocalizationManager.Localize(inventoryItem.expeditionObjectReferance.ExpeditionNameKey);

            inventoryItem.textItems[0].color = activeWhiteColor;
            inventoryItem.textItems[1].color = Color.black;

            inventoryItem.imagesItems[0].color = currentExpeditionItemDarkColor;
            inventoryItem.imagesItems[1].color = currentExpeditionItemColor;
            inventoryItem.imagesItems[2].color = currentExpeditionItemColor;
            inventoryItem.imagesItems[3].color = Color.black;
            inventoryItem.imagesItems[2].sprite = currentExpeditionItemIcon;
            inventoryItem.imagesItems[3].sprite = currentExpeditionItemIcon;

            // Biomes show progress as "n/3": a biomeUnlockAmount of 2 gives "2/3".
            if (inventoryItem.expeditionObjectReferance.expeditionDestinationObjectType == ExpeditionDestinationObjectType.Biome) {
                inventoryItem.textItems[2].color = activeWhiteColor;
                inventoryItem.textItems[3].color = Color.black;

                inventoryItem.textItems[2].text = string.Format("{0}/3", inventoryItem.expeditionObjectReferance.destinationBiomeScriptableObject.biomeUnlockAmount);
                inventoryItem.textItems[3].text = string.Format("{0}/3", inventoryItem.expeditionObjectReferance.destinationBiomeScriptableObject.biomeUnlockAmount);
            } else {
                // Other types blank both texts, so a reused slot does not keep a biome's progress.
                inventoryItem.textItems[2].text = "";
                inventoryItem.textItems[3].text = "";
            }
        }

        // Slots are reused across rebuilds, so without clearing, one click would also run the
        // handlers added by earlier populate calls.
        inventoryItem.inventoryItemSelectionButton.onClick.RemoveAllListeners();
        inventoryItem.inventoryItemSelectionButton.onClick.AddListener(() => {
            // The lambda captures this call's inventoryIndex, so each slot's button reads its own
            // position in inventorySlots.
            int _inventoryIndex = inventoryIndex;

         

            // Clicking the expedition that is already selected deselects it. Any other click
            // selects that slot through SelectInventoryItem and raises the selected event.
            if (inventoryBase.inventorySlots[_inventoryIndex].expeditionObjectReferance == currentlySelectedExpeditionObject)
            {
                currentlySelectedExpeditionObject = null;
                onUnSelectedEventHandler?.Invoke(this, EventArgs.Empty);
            }
            else {
                currentlySelectedExpeditionObject = inventoryBase.inventorySlots[_inventoryIndex].expeditionObjectReferance;
                inventoryBase.SelectInventoryItem(inventoryIndex);
                onSelectedEventHandler?.Invoke(this, EventArgs.Empty);
            }
        });

        //Register Button as Hovered
        inventoryItem.inventoryItemSelectionButtonBehavior.OnPointerEnterEvent.RemoveAllListeners();
        inventoryItem.inventoryItemSelectionButtonBehavior.OnPointerEnterEvent.AddListener(() => {
            int _inventoryIndex = inventoryIndex;
            
            // Hover resolves the slot by index at event time, not the object captured at populate
            // time.
            currentlyHoveredExpeditionObject = inventoryBase.inventorySlots[_inventoryIndex].expeditionObjectReferance;
            onHoveredEventHandler?.Invoke(this, EventArgs.Empty);
        });

        //Register Button as unhovered
        inventoryItem.inventoryItemSelectionButtonBehavior.OnPointerExitEvent.RemoveAllListeners();
        inventoryItem.inventoryItemSelectionButtonBehavior.OnPointerExitEvent.AddListener(() => {          
            // Leaving any slot clears the hover, whichever slot had set it.
            currentlyHoveredExpeditionObject = null;
            onUnHoveredEventHandler?.Invoke(this, EventArgs.Empty);
        });

        // A selected object that is still listed gets its highlight back after the rebuild. Every
        // other slot, and every slot when nothing is selected, has its highlight turned off.
        if (currentlySelectedExpeditionObject != null && currentlySelectedExpeditionObject == inventoryItem.expeditionObjectReferance)
        {
            inventoryBase.HighlightSelectedInventoryItem(inventoryIndex);
        }
        else
        {
            inventoryBase.DisableHighlightAtIndex(inventoryIndex);
        }
    }

    /// <summary>
    /// Maps a destination type to fixed indices: sprite index into objectStatusTagSprites, and a
    /// colour index used for both categoryColours and categoryColoursDark. Those arrays need at
    /// least 23 and 5 entries. Unmatched types change nothing.
    /// </summary>
    private void FindExpeditionColorAndIcon(ExpeditionDestinationObjectType expeditionType, ResourceCategory resourceType) {
        switch (expeditionType)
        {
            case ExpeditionDestinationObjectType.Biome:
                currentExpeditionItemIcon = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[17];
                currentExpeditionItemColor = SceneReferenceController.SR.resourceController.categoryColours[3];
                currentExpeditionItemDarkColor = SceneReferenceController.SR.resourceController.categoryColoursDark[3];
                break;
            case ExpeditionDestinationObjectType.Habitat:
                currentExpeditionItemIcon = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[18];
                currentExpeditionItemColor = SceneReferenceController.SR.resourceController.categoryColours[4];
                currentExpeditionItemDarkColor = SceneReferenceController.SR.resourceController.categoryColoursDark[4];
                break;
            case ExpeditionDestinationObjectType.LargeResouceDeposit:
                // Large deposits split on resource category: Fuel takes sprite 7 and colour 2, any
                // other category takes sprite 6 and colour 1.
                if (resourceType == ResourceCategory.Fuel) {
                    currentExpeditionItemIcon = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[7];
                    currentExpeditionItemColor = SceneReferenceController.SR.resourceController.categoryColours[2];
                    currentExpeditionItemDarkColor = SceneReferenceController.SR.resourceController.categoryColoursDark[2];
                } else {
                    currentExpeditionItemIcon = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[6];
                    currentExpeditionItemColor = SceneReferenceController.SR.resourceController.categoryColours[1];
                    currentExpeditionItemDarkColor = SceneReferenceController.SR.resourceController.categoryColoursDark[1];
                }
                break;
            case ExpeditionDestinationObjectType.PointOfInterest:
                currentExpeditionItemIcon = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[22];
                currentExpeditionItemColor = SceneReferenceController.SR.resourceController.categoryColours[0];
                currentExpeditionItemDarkColor = SceneReferenceController.SR.resourceController.categoryColoursDark[0];
                break;
        }
    }
}
