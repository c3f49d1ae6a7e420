/*
 * Controls the UI for one tech tree node. Once currentItem is set, one of ActivateHiddenUI,
 * ActivateUnlockedUI or ActivateAvailableUI picks the display state; each first shows or hides the
 * whole node from the item's HiddenInTechTree flag, writes a status word, passes the state on to
 * the slots of its connections, and switches the hidden, locked and unlocked object lists so one
 * group is visible. Hover and selection toggle their own object lists, and selecting reports the
 * item to the tech tree menu controller.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TechTreeUIObject : MonoBehaviour
{
    #region UI Variables

    public string ItemNameString
    {
        get { return itemNameString; }
        // The setter keeps the backing field and all active name labels in step; writing the field
        // directly would skip the labels.
        set
        {
            itemNameString = value;
            SetText(value);
        }
    }

    [Header("Item Data")]
    [Tooltip("The ID of the Tech Tree item.")]
    public int itemID; 

    public List<TechTreeItem> previousItemID;
    [HideInInspector]
    public TechTreeItem currentItem;

    [Header("UI General")]
    [Tooltip("The transform of the UI object.")]
    public RectTransform rectTransform;
    public GameObject parentObject;

    [Tooltip("The UI image of the tech tree UI object.")]
    public Image itemImage;
    [Tooltip("The button that determins if this UI object is selected.")]
    public Button button;
    public Text costText;
    public Text statusText;

    [Header("Tech Tree Item Type Images")]
    [Tooltip("The sprite to represent building upgrades.")]
    public Sprite buildingItemSprite;
    [Tooltip("The sprite to represent vehicle upgrades.")]
    public Sprite upgradeItemSprite;
    [Tooltip("The sprite to represent genetic upgrades.")]
    public Sprite geneticItemSprite;

    #region Added (requirements panel)
    public SharedButtonBehaviour sharedButtonBehaviour;
    #endregion

    #region InputOutputRect

    public RectTransform inputRectTransform;
    public RectTransform outputRectTransform;

    #endregion

    #endregion

    [Tooltip("List of UI text elements to display the item name.")]
    [SerializeField] private List<Text> itemNameTexts = new List<Text>();

    #region Hover/Selected/Locked/Unlocked GameObjects
    
    [Header("Hover/Selected/Locked/Unlocked GameObjects")]
    [SerializeField]
    [Tooltip("List of objects to display when the item is in a selected state.")]
    private List<GameObject> selectedGameobjects = new List<GameObject>();
    
    [SerializeField]
    [Tooltip("List of objects to display when the item is in a hovered state.")]
    private List<GameObject> hoveredGameobjects = new List<GameObject>();

    [Tooltip("List of objects to display when the item is in a locked state.")]
    [SerializeField] private List<GameObject> lockedGameobjects = new List<GameObject>();
    [Tooltip("List of objects to display when the item is in an unlocked state.")]
    [SerializeField] private List<GameObject> unlockedGameobjects = new List<GameObject>();

    /// <summary>
    /// This list is the group ActivateHiddenUI turns on; the unlocked and available states turn it
    /// off.
    /// </summary>
    [SerializeField]
    [Tooltip("List of objects to display when the item is in an unlocked state.")]
    private List<GameObject> hiddenGameObjects = new List<GameObject>();

    #endregion

    #region Tech Connections

    [Header("Connections")]
    public List<TechTreeConnection> techTreeConnections = new List<TechTreeConnection>();

    #endregion

    #region Fields
    string itemNameString; 

    #endregion

    #region UI Methods

    #region Activation Methods

    /// <summary>
    /// Activates this UI objects hidden GameObjects and deactivates non hidden objects. 
    /// </summary>
    public void ActivateHiddenUI()
    {
        // ShowHideItem reads currentItem, so it must be set before any Activate method runs; a
        // node hidden in the tree still has its state lists switched underneath the inactive
        // parent.
        ShowHideItem();

        statusText.text = "Hidden";
        SetTechTreeSlotsState(TechTreeSlotStates.Hidden);

        for (int i = 0; i < hiddenGameObjects.Count; i++)
        {
            hiddenGameObjects[i].SetActive(true);
        }

        for (int i = 0; i < lockedGameobjects.Count; i++)
        {
            lockedGameobjects[i].SetActive(false);
        }

        for (int i = 0; i < unlockedGameobjects.Count; i++)
        {
            unlockedGameobjects[i].SetActive(false);
        }
    }

    /// <summary>
    /// Activates this UI objects unlocked GameObjects and deactivates non unlocked objects.
    /// </summary> 
    public void ActivateUnlockedUI()
    {
        ShowHideItem();

        statusText.text = "Unlocked";
        // Connection slots take the same state as the node; SetTechTreeSlotsState decides which
        // slots are skipped.
        SetTechTreeSlotsState(TechTreeSlotStates.unlocked);

        for (int i = 0; i < lockedGameobjects.Count; i++)
        {
            lockedGameobjects[i].SetActive(false);
        }

        for (int i = 0; i < hiddenGameObjects.Count; i++)
        {
            hiddenGameObjects[i].SetActive(false);
        }

        for (int i = 0; i < unlockedGameobjects.Count; i++)
        {
            unlockedGameobjects[i].SetActive(true);
        }
    }

    /// <summary>
    /// Activates this UI objects locked GameObjects and deactivates non locked objects.
    /// </summary>
    public void ActivateAvailableUI()
    {
        ShowHideItem();

        statusText.text = "Available";
        SetTechTreeSlotsState(TechTreeSlotStates.available);
       
        for (int i = 0; i < hiddenGameObjects.Count; i++)
        {
            hiddenGameObjects[i].SetActive(false);
        }
        
        for (int i = 0; i < unlockedGameobjects.Count; i++)
        {
            unlockedGameobjects[i].SetActive(false);
        }

        // The available state is the one that shows the lockedGameobjects list.
        for (int i = 0; i < lockedGameobjects.Count; i++)
        {
            lockedGameobjects[i].SetActive(true);
        }


    }



    #endregion

    #region Hover methods

    /// <summary>
    /// Activates or deactivates the hovered GameObjects.
    /// </summary>
    public void ActivateNameHighlight(bool active)
    {
        // Hovering touches only hoveredGameobjects; the state and selection objects stay as they
        // are.
        for (int i = 0; i < hoveredGameobjects.Count; i++)
        {
            hoveredGameobjects[i].SetActive(active);
        }
    }

    #endregion

    /// <summary>
    /// Whether called with true or false, this toggles the selected objects and then reports
    /// currentItem to the tech tree controller each time.
    /// </summary>
    public void ActivateSelected(bool active)
    {
        for (int i = 0; i < selectedGameobjects.Count; i++)
        {
            selectedGameobjects[i].SetActive(active);
        }

        SceneReferenceController.SR.menuController.menuControllerTechTree.OnClickButton(currentItem);
    }

    /// <summary>
    /// Updates the item name in all the assigned text fields
    /// </summary>
    /// <param name="stringValue"></param>
    #region Texts Methods
    private void SetText(string stringValue)
    {
        for (int i = 0; i < itemNameTexts.Count; i++)
        {
            // Inactive labels are skipped and keep their old text until the name is set again
            // while they are active.
            if (itemNameTexts[i].gameObject.activeSelf) itemNameTexts[i].text = stringValue;
        }
    }
    #endregion

    #region Tech Tree Visuals

    public void SetTechTreeSlotsState(TechTreeSlotStates techTreeSlotStates)
    {
        for (int i = 0; i < techTreeConnections.Count; i++)
        {
            for (int k = 0; k < techTreeConnections[i].connectionTechTreeSlots.Count; k++)
            {
                // The last slot of each connection is never set: with three slots, slots 0 and 1
                // take the new state and slot 2 keeps its own, and a connection with one slot
                // changes nothing.
                if (k == techTreeConnections[i].connectionTechTreeSlots.Count - 1)
                {
                    break;
                }
                techTreeConnections[i].connectionTechTreeSlots[k].TechTreeSlotState = techTreeSlotStates; 
            }
        }
    }

    public void ShowHideItem()
    {
        // Only parentObject is toggled, so this component can still change state while the node is
        // hidden.
        if (currentItem.HiddenInTechTree)
        {
            parentObject.SetActive(false);
        }
        else
        {
            parentObject.SetActive(true);
        }
    }
    #endregion

    #endregion
}
