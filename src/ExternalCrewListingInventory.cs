/*
 * Lists crew that can be picked for an assignment, to a building role or to a submarine, depending
 * on submarineAssignment. CreateInventory shows a placeholder when the list is empty, then reuses
 * or creates a slot per crew member through inventoryBase. PopulateInventoryUIElements first
 * resets each slot's colours to defaults, because slots are reused. It then sets the lifespan
 * warning, the current location text and icon, the click listeners, the specialist colours, and
 * the HP readout. Which click listener a row gets depends on the crew member's state.
 * Incapacitated crew and submarine crew get listeners that report why they can't be assigned. All
 * other crew get listeners that perform the assignment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

public class ExternalCrewListingInventory : MonoBehaviour, IInventorySharedFunctionality {
    public InventoryBase inventoryBase;

    [SerializeField]
    List<Color> crewAssignmentColours = new List<Color>(0);

    char infinitySymbol = '∞';
    [SerializeField]
    List<Sprite> buildingIcons = new List<Sprite>(0);
    [SerializeField]
    MenuControllerClickableObject menuControllerClickableObject;

    [SerializeField]
    MenuControllerExpeditionSetup menuControllerExpeditionSetup;

    [SerializeField]
    private bool submarineAssignment;

    public GameObject noAvailableCrewObject;

    public List<object> CreateInventory<T>(List<T> objectList)
    {
        // With zero crew the loop below does nothing and only the placeholder shows.
        if (objectList.Count <= 0)
        {
            noAvailableCrewObject.SetActive(true);
        } else
        {
            noAvailableCrewObject.SetActive(false);
        }
        for (int i = 0; i < objectList.Count; i++) {
            if (inventoryBase.queuedSlots.Count > i) {
                InventoryItem inventoryItem = inventoryBase.GetInventoryItem(i);
                PopulateInventoryUIElements(inventoryItem, objectList[i], i);
            } else {
                InventoryItem inventoryItem = inventoryBase.CreateInventorySlot(objectList[i]);
                PopulateInventoryUIElements(inventoryItem, objectList[i], i);
            }
        }
        return inventoryBase.listOfInventoryItems;
    }

    public void PopulateInventoryUIElements(InventoryItem inventoryItem, object item, int inventoryIndex) {

        // Cleared before any branch adds listeners, so a reused slot never keeps the previous crew
        // member's click actions.
        inventoryItem.buttons[0].onClick.RemoveAllListeners();
        Crew currentCrew = (Crew)item;
        // Stored on the slot so the row can be traced back to its crew member.
        inventoryItem.crew = currentCrew;
        //Default White
        inventoryItem.textItems[2].color = crewAssignmentColours[0];
        //DefaultBack
        inventoryItem.imagesItems[6].color = crewAssignmentColours[5];
        inventoryItem.imagesItems[7].color = crewAssignmentColours[0];

        // The defaults set above change only when lifespan is 5 or less: 5 gets the warning
        // colours 10 and 11, while 6 keeps the defaults.
        if (currentCrew.hasLifespan) {
            inventoryItem.textItems[2].text = currentCrew.crewLifespan.ToString();
            if (currentCrew.crewLifespan <= 5)
            {
                inventoryItem.textItems[2].color = crewAssignmentColours[11];
                inventoryItem.imagesItems[6].color = crewAssignmentColours[10];
                inventoryItem.imagesItems[7].color = crewAssignmentColours[11];
            }
        } else {
            inventoryItem.textItems[2].text = "N/A";
        }

        inventoryItem.textItems[0].text = string.Format("{0} {1}", currentCrew.crewFirstName, currentCrew.crewLastName);
        // Branch order decides the click action: incapacitated is checked first, then submarine
        // role, and only the remaining crew can be assigned.
        if (currentCrew.IsCrewMemberIncapacitated) {
            // The listener captures currentCrew, so the click reports on the crew member shown in
            // this row.
            inventoryItem.buttons[0].onClick.AddListener(delegate { SceneReferenceController.SR.crewManager.crewAssignmentManager.CannotAssignInjuredCrew(currentCrew); });
            inventoryItem.textItems[1].text = Assets.SimpleLocalization.LocalizationManager.Localize("_InjuredCrew");
        } else if (currentCrew.crewSubmarineRole != null) {
            inventoryItem.buttons[0].onClick.AddListener(delegate { SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(Assets.SimpleLocalization.LocalizationManager.Localize("_CantAssignSubCrew"), OutcomePanels.Negative); });
            inventoryItem.textItems[1].text = Assets.SimpleLocalization.LocalizationManager.Localize("_ExplorationSubmarines");
            inventoryItem.imagesItems[4].sprite = UIStyle.Instance.GetSprite(UISprites.SubPropeller);
            inventoryItem.imagesItems[4].color = UIStyle.Instance.GetColour(UIColours.Black);
            inventoryItem.imagesItems[5].color = UIStyle.Instance.GetColour(UIColours.Grey);
        } else {
            // Crew with a workplace role show the localized module name and building number.
            // Otherwise the row shows the unemployed label with the icon from buildingIcons.
            if (currentCrew.crewWorkplaceRole != null) {
                inventoryItem.textItems[1].text = string.Format("{0} {1}", Assets.SimpleLocalization.LocalizationManager.Localize(currentCrew.crewWorkplaceRole.buildingModule.objectName), SceneReferenceController.SR.buildingManager.GetBuildingNumber(currentCrew.crewWorkplaceRole.buildingModule));
                inventoryItem.imagesItems[4].color = crewAssignmentColours[9];
                inventoryItem.imagesItems[4].sprite = SceneReferenceController.SR.prefabManager.GetBuildingSprite(SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(currentCrew.workplaceBuildingModule.buildingType));
                inventoryItem.imagesItems[5].color = UIStyle.Instance.GetRelatedBuildingColour(currentCrew.workplaceBuildingModule);
            }
            else {
                inventoryItem.textItems[1].text = Assets.SimpleLocalization.LocalizationManager.Localize("_CrewRoleUnemployedText");
                inventoryItem.imagesItems[4].sprite = buildingIcons[3];
                //Default White
                inventoryItem.imagesItems[4].color = crewAssignmentColours[0];
                inventoryItem.imagesItems[5].color = crewAssignmentColours[5];
            }

            //Assign Events
            if (!submarineAssignment)
            {
                // Two listeners are added in this order: first the assignment to the role that is
                // waiting to be filled, then reopening the all-crew panel for that same role.
                inventoryItem.buttons[0].onClick.AddListener(delegate { SceneReferenceController.SR.crewManager.crewAssignmentManager.AssignCrewToBuilding(currentCrew, SceneReferenceController.SR.menuController.menuControllerClickableObject.buildingRoleToFill, true); });
                inventoryItem.buttons[0].onClick.AddListener(delegate
                {
                    menuControllerClickableObject.OpenAllCrewPanel(menuControllerClickableObject.buildingRoleToFill);
                });
            }
            else
            {
                inventoryItem.buttons[0].onClick.AddListener(delegate
                {
                    // Submarine mode assigns through the expedition setup reached via the scene
                    // references.
                    SceneReferenceController.SR.menuController.menuControllerExploration.expeditionSetup.AssignCrewToSubmarine(currentCrew);
                });
            }
        }

        // Only imagesItems[0] and [2] change with specialist type. Generalist and any unlisted
        // type share colour 0.
        switch (currentCrew.crewSpecialistType)
        {
            case CrewSpecialistType.Generalist:
                inventoryItem.imagesItems[0].color = crewAssignmentColours[0];
                inventoryItem.imagesItems[2].color = crewAssignmentColours[0];
                inventoryItem.imagesItems[3].color = crewAssignmentColours[0];
                inventoryItem.textItems[1].color = Color.black;
                break;
            case CrewSpecialistType.Scientist:
                inventoryItem.imagesItems[0].color = crewAssignmentColours[1];
                inventoryItem.imagesItems[2].color = crewAssignmentColours[1];
                inventoryItem.imagesItems[3].color = crewAssignmentColours[0];
                inventoryItem.textItems[1].color = Color.black;
                break;
            case CrewSpecialistType.Engineer:
                inventoryItem.imagesItems[0].color = crewAssignmentColours[2];
                inventoryItem.imagesItems[2].color = crewAssignmentColours[2];
                inventoryItem.imagesItems[3].color = crewAssignmentColours[0];
                inventoryItem.textItems[1].color = Color.black;
                break;
            case CrewSpecialistType.Explorer:
                inventoryItem.imagesItems[0].color = crewAssignmentColours[3];
                inventoryItem.imagesItems[2].color = crewAssignmentColours[3];
                inventoryItem.imagesItems[3].color = crewAssignmentColours[0];
                inventoryItem.textItems[1].color = Color.black;
                break;
            default:
                inventoryItem.imagesItems[0].color = crewAssignmentColours[0];
                inventoryItem.imagesItems[2].color = crewAssignmentColours[0];
                inventoryItem.imagesItems[3].color = crewAssignmentColours[0];
                inventoryItem.textItems[1].color = Color.black;
                break;
        }
        // Crew without a workplace role, including submarine or injured crew who lack one,
        // override the switch. A Scientist with no workplace ends with imagesItems[2] at colour 5
        // and imagesItems[0] still at colour 1.
        if (currentCrew.crewWorkplaceRole == null)
        {
            inventoryItem.imagesItems[2].color = crewAssignmentColours[5];
            inventoryItem.imagesItems[3].color = crewAssignmentColours[5];
            inventoryItem.textItems[1].color = crewAssignmentColours[0];
        }

        VitalInstance tempVital;
        currentCrew.vitalValues.TryGetValue(Vital.HP, out tempVital);

        // HP comes from the vitalValues entry for Vital.HP and turns warning colour 11 when the
        // crew member is incapacitated.
        inventoryItem.textItemsTMP[0].text = tempVital.currentValue.ToString();
        if (currentCrew.IsCrewMemberIncapacitated) {
            inventoryItem.textItemsTMP[0].color = crewAssignmentColours[11];
        } else {
            inventoryItem.textItemsTMP[0].color = crewAssignmentColours[0];
        }
    }
    
}
