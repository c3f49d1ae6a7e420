using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/*
    This class can be found within the Base Canvas

    The MenuControllerResources class keeps the resource counts shown in the HUD up to date, 
        and shows a popup with the cost of a purchase next to the mouse when resources are spent.

        It also handles opening and closing the resource menu, switching between resource categories, 
        marking resources as discovered, showing the emergency mode alert and adding tooltip 
        pointer events to the generated resource listings.
*/
public class MenuControllerResources : MonoBehaviour
{
#region Variables
    // REFERENCE: MenuController.cs
    public MenuController menuController;

    [Header("Resources Spent Popup")]
    public GameObject resourcesSpentPopup;
    public Image resourcesSpentPopupResourceImage;
    public Text resourcesSpentPopupText;
    public Animator resourcesSpentPopupAnim;

    public GameObject resourceMenu;
    public List<GameObject> resourceAndCrewMenus;
    public List<GameObject> resourceAndCrewButtons;
    public List<Image> resourceHUDStatItemBackgrounds;
    private bool resourceMenuOpen;

    public MenuGenerator menuGenerator; 

    // arrays of the categories that the resources are under within the game UI. 
    public List<GameObject> resourceCategories;
    [Header("Emergency Mode")]
    public GameObject emergencyModePopup;
#endregion
#region Update Resource Text Values
    public void UpdateResources()
    {
        // Listing i shows resource i, so the generated listings must be in the same order as
        // allResources and no longer than it.
        List<ResourceListingBehaviour> resourcesInMenu = menuGenerator.generatedResoureMenuListingBehaviourList;
        // iterates through and adds each value to the correct resource

        for (int i = 0; i < resourcesInMenu.Count; i++)
		{
			 // The amount is cast to int, which cuts off any fraction, e.g. 12.9 shows as 12.
			 resourcesInMenu[i].resourceAmountText.text = ((int)SceneReferenceController.SR.resourceController.allResources[i]).ToString();
		}
	}
#endregion
#region Generated Resource Listing Behaviours and UI trackers
    /// <summary>
    /// The category argument is not used; each call simply switches the menu between open and
    /// closed.
    /// </summary>
    public void OpenCloseResourceMenu(int category)
    {
        if (resourceMenuOpen == true)
        {
            resourceMenu.SetActive(false);
            resourceMenuOpen = false;
        }
        else if (resourceMenuOpen == false)
        {
            resourceMenu.SetActive(true);
            resourceMenuOpen = true;
        }
    }
	#endregion
	#region Resource Cost Popups - No Prefabs (Take from toolboard uI when selected)
	/// <summary>
	/// Shows only the first cost and its resource, raised 85 pixels above the mouse; an empty cost
	/// array shows nothing.
	/// </summary>
	public void DisplayResourceSpentPopup(int[] costs, int[] resourceIndexes)
    {
        if(costs.Length > 0)
        {
            resourcesSpentPopup.SetActive(true);
            Vector3 mousePositionOnClick = new Vector3(Input.mousePosition.x, Input.mousePosition.y + 85, Input.mousePosition.z);
            resourcesSpentPopup.transform.position = mousePositionOnClick;
            resourcesSpentPopupText.text = costs[0].ToString();
            resourcesSpentPopupResourceImage.sprite = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[resourceIndexes[0]].resourceSprite;
            resourcesSpentPopupAnim.PlayAnim("ResourcesSpentPlay", 0, 0);
            // The popup is hidden 0.9 seconds later, which should cover the spent animation.
            Invoke("HideResourcesSpentPopup", 0.9f);
        }
    }
	#endregion
	#region FULL Emergency Mode
	public void DisplayEmergencyModePopup()
    {
       // Uses the shared alert panel with an empty message and the Emergency outcome, not
       // emergencyModePopup.
       SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("", OutcomePanels.Emergency);
	}
	#endregion
    #region Debug Option (Adds 9999 to each resource when called)
    public void InfiniteResources()
    {
        for (int i = 0; i < SceneReferenceController.SR.resourceController.allResources.Count; i++)
        {
            // Adds 9999 to every resource index once per call.
            SceneReferenceController.SR.resourceController.AddResourceToGlobalStockPile(9999, i);
        }
    }
	#endregion
	/// <summary>
	/// Each call adds two more trigger entries, so calling it twice for one listing shows and hides
	/// the tooltip twice.
	/// </summary>
	public void SetResourceListingButtonPointerEvents(ResourceListingBehaviour resourceListingBehaviour, string text)
	{
		// adds in event trigger, so that the tooltip window can pop up if the player hovers long enough over the icon
		UnityEngine.EventSystems.EventTrigger.Entry entryPointerEnter = new UnityEngine.EventSystems.EventTrigger.Entry();
		entryPointerEnter.eventID = UnityEngine.EventSystems.EventTriggerType.PointerEnter;
		entryPointerEnter.callback.AddListener((eventData) => { menuController.menuControllerToolTip.ShowTooltip(text); });
		resourceListingBehaviour.resourceEventTrigger.triggers.Add(entryPointerEnter);

		//// mouse leaves event trigger
		UnityEngine.EventSystems.EventTrigger.Entry entryPointerExit = new UnityEngine.EventSystems.EventTrigger.Entry();
		entryPointerExit.eventID = UnityEngine.EventSystems.EventTriggerType.PointerExit;
		entryPointerExit.callback.AddListener((eventData) => { menuController.menuControllerToolTip.HideTooltip(); });
		resourceListingBehaviour.resourceEventTrigger.triggers.Add(entryPointerExit);
	}
	

	public void SwitchResourceCategory(int num)
    {
        for (int i = 0; i < resourceCategories.Count; i++)
        {
            resourceCategories[i].SetActive(false);
        }
        // num must be a valid category index; all categories are hidden first so only one is
        // shown.
        resourceCategories[num].SetActive(true);

    }

    public void DiscoverResource(int resourceIndex)
    {
        // Setting the background to a fully transparent colour marks the resource as discovered; a
        // null entry is skipped, but an index out of range still throws.
        if(resourceHUDStatItemBackgrounds[resourceIndex] != null)
        resourceHUDStatItemBackgrounds[resourceIndex].color = new Color(0f, 0f, 0f, 0f);
    }

}
