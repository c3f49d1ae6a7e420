/*
 * Backs one generic inventory entry in a UI list. Hidden fields carry whichever game object it
 * stands for (animal, crew, unit, wreck, point of interest, resource, expedition or message). The
 * reference lists let one prefab fill varied layouts. PinMessage is its only behaviour: it
 * forwards to the held message, then refreshes the shared tooltip and messaging UI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;

public class InventoryItem : MonoBehaviour
{
    public bool inUse; // local whether inventory element is in use in a UI Window or not

    [Header("Inventory Data")]
    [HideInInspector] public AnimalInstance animal;
    [HideInInspector] public Crew crew;
    [HideInInspector] public ControllableUnit controllableUnit;
    [HideInInspector] public DestroyedSubmarine destroyedSubmarine;
    [HideInInspector] public PointOfInterest pointOfInterest;
    [HideInInspector] public Resource resource;
    [HideInInspector] public ExpeditionObject expeditionObjectReferance;
    [HideInInspector] public AnimalTypes animalType;
    public MessageObject message;


    [Header("Inventory References")]
    public List<TextMeshProUGUI> textItemsTMP;
    public List<Text>textItems;
    public List<Image> imagesItems;
    public List<Button> buttons;
    public List<GameObject> gameObjects;
    public List<GroupedUIImages> groupedUIItems;
    public Text inventoryItemTextToChangeColour;
    public Image inventoryItemImage;
    public Text genericInventoryItemNumberText;
    public Button inventoryItemSelectionButton;
    public SharedButtonBehaviour inventoryItemSelectionButtonBehavior;
    public GameObject inventoryItemHighlight;
    public GameObject greyedOutGameObject;
    public EventTrigger eventTrigger;

    public int stackedNum;
    public bool isLocked;
    public bool requiresTextColourChange;
    public Color defaultColour;
    public Color selectedColor;

    public void PinMessage()
    {
        // Requires message to be set; after pinning, the active tooltip is closed and then the
        // messaging layouts are rebuilt.
        message.PinMessage();
        SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.DeactivateToolTip();
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RebuildLayouts();
    }

    /// <summary>
    /// Serializable so the inspector can edit a list of image lists, which Unity cannot show as a
    /// nested List&lt;List&lt;Image&gt;&gt;.
    /// </summary>
    [System.Serializable]
    public struct GroupedUIImages
    {
        public List<Image> groupedImages;
    }

}
