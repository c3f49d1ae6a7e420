/*
 * Builds the exploration submarine list, showing each sub's status, expedition destination and
 * crew. CreateInventory first clears and hides queued slots that the new list will not use. It
 * then resets the base's slot list and fills one slot per entry, toggling an "empty" panel.
 * PopulateInventoryUIElements sorts each entry into a destroyed sub or a live ControllableUnit. It
 * then calls the matching setup method, and setup reads the reference stored on the slot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.SimpleLocalization;

public class SubExplorationInventory : MonoBehaviour, IInventorySharedFunctionality
{
    public InventoryBase inventoryBase;
    [SerializeField] private GameObject noExplorationSubsPanel;

    [Header("Colors")]
    [SerializeField] private Color idleGrayColor;
    [SerializeField] private Color assignedWhiteColor;
    [SerializeField] private Color deadRedColor;
    [SerializeField] private Color generalistColor;
    [SerializeField] private Color scientistColor;
    [SerializeField] private Color engineerColor;
    [SerializeField] private Color explorerColor;

    [Header("Icons")]
    [SerializeField] private Sprite generalistIcon;
    [SerializeField] private Sprite engineerIcon;
    [SerializeField] private Sprite scientistIcon;
    [SerializeField] private Sprite explorerIcon;

    /// <summary>
    /// Example: with 5 queued slots and 3 subs, slots 3 and 4 are cleared and hidden, and slots 0
    /// to 2 are reused.
    /// </summary>
    public List<System.Object> CreateInventory<T> (List<T> objectList)
    {
        for (int i = 0; i < inventoryBase.queuedSlots.Count; i++)
        {
            if (i >= objectList.Count) {
                inventoryBase.ClearQueuedSlotItemData(i);
                inventoryBase.queuedSlots[i].gameObject.SetActive(false);
            }
        }

        // Clears the active slot list before repopulating, so inventorySlots reflects only this
        // build when the empty-panel check below runs.
        inventoryBase.inventorySlots.Clear();

        for (int i = 0; i < objectList.Count; i++)
        {
            if (inventoryBase.queuedSlots.Count > i)
            {
                InventoryItem queuedTechItem = inventoryBase.GetInventoryItem(i);
                PopulateInventoryUIElements(queuedTechItem, objectList[i], i);
            }
            else
            {
                InventoryItem newTechItem = inventoryBase.CreateInventorySlot(objectList[i]);
                PopulateInventoryUIElements(newTechItem, objectList[i], i);
            }
        }

        // The "no subs" panel shows only when no slot was registered during this build, for
        // example when the list is empty.
        if (inventoryBase.inventorySlots.Count > 0) {
            noExplorationSubsPanel.SetActive(false);
        } else {
            noExplorationSubsPanel.SetActive(true);
        }

        return inventoryBase.listOfInventoryItems;
    }

    public void PopulateInventoryUIElements(InventoryItem inventoryItem, System.Object controllableUnit, int inventoryIndex) 
    {
        //Details
        //inventoryItem.imagesItems[1] from InventoryItem.cs is sub icon bg
        //inventoryItem.imagesItems[2] from InventoryItem.cs is sub icon
        //inventoryItem.textItems[0] from InventoryItem.cs is Sub name
        //inventoryItem.textItems[1] from InventoryItem.cs is Sub status
        //inventoryItem.textItems[2] from InventoryItem.cs is Expedition destination if applicable
        //inventoryItem.groupedUIItems[0] is Sub crew member 1
        //inventoryItem.groupedUIItems[1] is Sub crew member 2
        //inventoryItem.groupedUIItems[2] is Sub crew member 3

        DestroyedSubmarine controllableUnitAsDestroyedSub = controllableUnit as DestroyedSubmarine;
        // The `as` casts give null on a type mismatch. An entry that is neither type leaves the
        // slot unchanged.
        ControllableUnit controllableUnitAsControllable = controllableUnit as ControllableUnit;

        // A destroyed sub is checked first. The other reference is set to null so later code can
        // tell which kind the slot holds.
        if (controllableUnitAsDestroyedSub != null) {
            inventoryItem.destroyedSubmarine = controllableUnitAsDestroyedSub;
            inventoryItem.controllableUnit = null;

            SetupDestroyedSubListItem(inventoryItem);

            return;
        }

        if (controllableUnitAsControllable != null) {
            inventoryItem.controllableUnit = controllableUnitAsControllable;
            inventoryItem.destroyedSubmarine = null;

            SetupExplorationSubListItem(inventoryItem);

            return;
        }
    }

    /// <summary>
    /// Marks the slot red and hides the destination icon, background and crew images. Crew icons
    /// are not shown for destroyed subs.
    /// </summary>
    private void SetupDestroyedSubListItem(InventoryItem inventoryItem) {
        inventoryItem.textItems[0].text = LocalizationManager.Localize("_ExpeditionSubNameText", inventoryItem.destroyedSubmarine.subName);
        inventoryItem.textItems[1].text = LocalizationManager.Localize("_ExpeditionSubDestroyedText");
        inventoryItem.textItems[1].color = assignedWhiteColor;

        inventoryItem.imagesItems[0].color = deadRedColor;
        inventoryItem.imagesItems[1].enabled = false;
        inventoryItem.imagesItems[2].enabled = false;
        inventoryItem.imagesItems[3].enabled = false;

        // Each crew group needs at least two images, background at 0 and icon at 1.
        for (int i = 0; i < inventoryItem.groupedUIItems.Count; i++) {
            inventoryItem.groupedUIItems[i].groupedImages[0].enabled = false;
            inventoryItem.groupedUIItems[i].groupedImages[1].enabled = false;
        }
    }

    /// <summary>
    /// Picks one of three statuses: assigned, returning or idle. It then runs the crew loop for
    /// every status, so that loop decides the final crew icons.
    /// </summary>
    private void SetupExplorationSubListItem(InventoryItem inventoryItem) {
        inventoryItem.textItems[0].text = LocalizationManager.Localize("_ExpeditionSubNameText", inventoryItem.controllableUnit.explorationSubmarineModule.subName);

        // "Assigned" requires an expedition reference that is active and not yet completed. Only
        // this branch writes the destination name and icon.
        if (inventoryItem.controllableUnit.explorationSubmarineModule.expeditionObjectReferance != null && inventoryItem.controllableUnit.explorationSubmarineModule.expeditionActive && !inventoryItem.controllableUnit.explorationSubmarineModule.expeditionCompleted) {
            inventoryItem.textItems[1].text = LocalizationManager.Localize("_ExpeditionSubAssignedText");
            inventoryItem.textItems[1].color = Color.black;
            inventoryItem.imagesItems[0].color = assignedWhiteColor;
            inventoryItem.imagesItems[1].enabled = true;
            inventoryItem.imagesItems[2].enabled = true;
            inventoryItem.imagesItems[3].enabled = true;

            inventoryItem.textItems[2].text = LocalizationManager.Localize(inventoryItem.controllableUnit.explorationSubmarineModule.expeditionObjectReferance.ExpeditionNameKey);
            inventoryItem.imagesItems[3].color = assignedWhiteColor;

            // Each destination type chooses a category colour and a status-tag sprite by fixed
            // index. Any unlisted type keeps the previous background and sprite.
            switch (inventoryItem.controllableUnit.explorationSubmarineModule.expeditionObjectReferance.expeditionDestinationObjectType) 
            {
                case ExpeditionDestinationObjectType.Biome:
                    inventoryItem.imagesItems[1].color = SceneReferenceController.SR.resourceController.categoryColours[3];
                    inventoryItem.imagesItems[2].sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[17];
                    break;
                case ExpeditionDestinationObjectType.Habitat:
                    inventoryItem.imagesItems[1].color = SceneReferenceController.SR.resourceController.categoryColours[4];
                    inventoryItem.imagesItems[2].sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[18];
                    break;
                case ExpeditionDestinationObjectType.LargeResouceDeposit:
                    // A large deposit whose resource is Scrap gets different colours and icons
                    // from any other resource category.
                    if (inventoryItem.controllableUnit.explorationSubmarineModule.expeditionObjectReferance.destinationResource.resourceCategory == ResourceCategory.Scrap) {
                        inventoryItem.imagesItems[1].color = SceneReferenceController.SR.resourceController.categoryColours[1];
                        inventoryItem.imagesItems[2].sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[6];
                    } else {
                        inventoryItem.imagesItems[1].color = SceneReferenceController.SR.resourceController.categoryColours[2];
                        inventoryItem.imagesItems[2].sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[7];
                    }
                    break;
                case ExpeditionDestinationObjectType.PointOfInterest:
                    inventoryItem.imagesItems[1].color = SceneReferenceController.SR.resourceController.categoryColours[0];
                    inventoryItem.imagesItems[2].sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[22];
                    break;
                default:
                    break;
            }
        } else if (inventoryItem.controllableUnit.explorationSubmarineModule.expeditionActive && inventoryItem.controllableUnit.explorationSubmarineModule.expeditionCompleted) { 
            inventoryItem.textItems[1].text = LocalizationManager.Localize("_ExpeditionSubReturningText");
            inventoryItem.textItems[1].color = Color.black;
            inventoryItem.imagesItems[0].color = assignedWhiteColor;
            inventoryItem.imagesItems[1].enabled = true;
            inventoryItem.imagesItems[2].enabled = true;
            inventoryItem.imagesItems[3].enabled = true;
        } else {
            // Idle covers every other case, including an active expedition with no reference.
            inventoryItem.textItems[1].text = LocalizationManager.Localize("_ExpeditionSubIdleText");
            inventoryItem.textItems[1].color = assignedWhiteColor;
            inventoryItem.imagesItems[0].color = idleGrayColor;
            inventoryItem.imagesItems[1].enabled = false;
            inventoryItem.imagesItems[2].enabled = false;
            inventoryItem.imagesItems[3].enabled = false;

            // These crew images are hidden here, but the loop below runs right after and
            // re-enables any slot whose role has a crew member.
            for (int i = 0; i < inventoryItem.groupedUIItems.Count; i++) {
                inventoryItem.groupedUIItems[i].groupedImages[0].enabled = false;
                inventoryItem.groupedUIItems[i].groupedImages[1].enabled = false;
            }
        }

        // Slot i matches role i. A missing role, or a role with no crew member, hides that group's
        // images.
        for (int i = 0; i < inventoryItem.groupedUIItems.Count; i++){
            if (inventoryItem.controllableUnit.explorationSubmarineModule.submarineRoles.Count > i && inventoryItem.controllableUnit.explorationSubmarineModule.submarineRoles[i].crewMemberInRole != null) {
                switch (inventoryItem.controllableUnit.explorationSubmarineModule.submarineRoles[i].crewMemberInRole.crewSpecialistType) {
                    case CrewSpecialistType.Engineer:
                        inventoryItem.groupedUIItems[i].groupedImages[0].enabled = true;
                        inventoryItem.groupedUIItems[i].groupedImages[1].enabled = true;
                        inventoryItem.groupedUIItems[i].groupedImages[0].color = engineerColor;
                        inventoryItem.groupedUIItems[i].groupedImages[1].sprite = engineerIcon;
                        break;
                    case CrewSpecialistType.Explorer:
                        inventoryItem.groupedUIItems[i].groupedImages[0].enabled = true;
                        inventoryItem.groupedUIItems[i].groupedImages[1].enabled = true;
                        inventoryItem.groupedUIItems[i].groupedImages[0].color = explorerColor;
                        inventoryItem.groupedUIItems[i].groupedImages[1].sprite = explorerIcon;
                        break;
                    case CrewSpecialistType.Generalist:
                        inventoryItem.groupedUIItems[i].groupedImages[0].enabled = true;
                        inventoryItem.groupedUIItems[i].groupedImages[1].enabled = true;
                        inventoryItem.groupedUIItems[i].groupedImages[0].color = generalistColor;
                        inventoryItem.groupedUIItems[i].groupedImages[1].sprite = generalistIcon;
                        break;
                    case CrewSpecialistType.Scientist:
                        inventoryItem.groupedUIItems[i].groupedImages[0].enabled = true;
                        inventoryItem.groupedUIItems[i].groupedImages[1].enabled = true;
                        inventoryItem.groupedUIItems[i].groupedImages[0].color = scientistColor;
                        inventoryItem.groupedUIItems[i].groupedImages[1].sprite = scientistIcon;
                        break;
                    // An unlisted specialist type leaves that group's images as they were.
                    default:
                        break;
                }
            } else {
                inventoryItem.groupedUIItems[i].groupedImages[0].enabled = false;
                inventoryItem.groupedUIItems[i].groupedImages[1].enabled = false;
            }
        }
    }
}
