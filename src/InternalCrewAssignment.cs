/*
 * Drives one crew slot in a building or expedition crew panel, switching and colouring images,
 * buttons and child objects to show an assigned crew member, an empty slot for a required
 * specialist, a locked slot or an unavailable slot. ChangeCrewSlots picks between the assigned and
 * empty layouts and rewires the add or remove button to whichever menu controller reference is
 * set. DeactivateCrewSlots shows the unavailable state, and DisplayCrewOnPanels only tints the
 * slot for its required specialist. ShowCrewInfo reads the current building from the scene's menu
 * controller and fills the external crew details panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Assets.SimpleLocalization;

public class InternalCrewAssignment : MonoBehaviour
{
    //each slot is made up of image components (one for the square of the specialist, one for the icon of the specialist, and one lock icon for if it's unavailable)
    //each slot has multiple gameobjects (one containing the first two images, so when it's assigned it displays the square and the icon, and one for the lock) and two buttons
    
    //enum set up to be called in an array
    enum CrewSlotContent
    {
        /// <summary>
        /// Used as indexes into images, where 0 is the square, 1 the icon and 2 the lock image;
        /// Lock is also used as index 2 of gameObjects.
        /// </summary>
        Square,
        Icon,
        Lock
    }

    /// <summary>
    /// Add is index 0 and Remove index 1 of buttons.
    /// </summary>
    enum ButtonEnum
    {
        Add,
        Remove
    }

    //enum for gameObject active
    enum GameObjectEnum
    {
        /// <summary>
        /// Indexes 0 and 1 of gameObjects, both switched on for an active slot and off for an
        /// unavailable one.
        /// </summary>
        SwitchActive,
        SwitchInactive
    }

    /// <summary>
    /// Fetched again from UIStyle.Instance at the start of ChangeCrewSlots, DeactivateCrewSlots and
    /// DisplayCrewOnPanels.
    /// </summary>
    private UIStyle uIStyle;

    /// <summary>
    /// ChangeCrewSlots wires buttons to menuControllerClickableObject when it is set and falls back
    /// to menuControllerExpeditionSetup otherwise; with neither set, the buttons get no listeners.
    /// </summary>
    [SerializeField] private MenuControllerClickableObject menuControllerClickableObject;
    [SerializeField] private MenuControllerExpeditionSetup menuControllerExpeditionSetup;

    /// <summary>
    /// The methods index images up to 4, gameObjects up to 2 and buttons up to 1, so these lists
    /// need at least five, three and two entries.
    /// </summary>
    public List<Image> images = new List<Image>(0);
    public List<Button> buttons = new List<Button>(0);
    public List<GameObject> gameObjects = new List<GameObject>(0);

    /// <summary>
    /// isAssigned gates ShowCrewInfo; isSlotLocked mirrors the role's autoAssignmentLocked for
    /// empty slots and is false when a crew member holds the slot.
    /// </summary>
    public bool isAssigned;
    public bool isSlotLocked;
    public string toolTipString;

    /// <summary>
    /// buildingRole is passed by ref but only read; the role at index and index itself are captured
    /// by the button listeners, so a later click acts on the role and slot index this call saw.
    /// </summary>
    public void ChangeCrewSlots(ref List<BuildingRole> buildingRole, int index)
    {
        uIStyle = UIStyle.Instance;

        //function is called in menu controller so we can pass the list of buildingRoles in
        var currentBuildingRole = buildingRole[index];

        //make sure the appropriate objects are active to show you can add or remove a crew member
        gameObjects[(int)GameObjectEnum.SwitchActive].SetActive(true);
        gameObjects[(int)GameObjectEnum.SwitchInactive].SetActive(true);
        // This resets the lock object that DeactivateCrewSlots turns on, so a slot reused after
        // being unavailable shows normally again.
        gameObjects[(int)CrewSlotContent.Lock].SetActive(false);

        //if there's a crew member in the slot
        if (currentBuildingRole.crewMemberInRole != null)
        {
            isAssigned = true;
            isSlotLocked = false;
            toolTipString = "_RemoveCrewToolTipHeader";

            buttons[(int)ButtonEnum.Add].gameObject.SetActive(false);
            buttons[(int)ButtonEnum.Remove].gameObject.SetActive(true);

            //change bit depending on specialist

            switch (currentBuildingRole.crewMemberInRole.crewSpecialistType)
            {
                // Each specialist gets its own square colour with a black icon and matching
                // sprite; an unlisted type falls back to the Generalist look.
                case CrewSpecialistType.Generalist:
                    images[(int)CrewSlotContent.Square].color = uIStyle.GetColour(UIColours.DAFFEA);
                    images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.Black);
                    images[1].sprite = uIStyle.GetSprite(UISprites.Generalist);
                    break;

                case CrewSpecialistType.Scientist:
                    images[(int)CrewSlotContent.Square].color = uIStyle.GetColour(UIColours.Turquoise);
                    images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.Black);
                    images[1].sprite = uIStyle.GetSprite(UISprites.Scientist);
                    break;

                case CrewSpecialistType.Engineer:
                    images[(int)CrewSlotContent.Square].color = uIStyle.GetColour(UIColours.Blue);
                    images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.Black);
                    images[1].sprite = uIStyle.GetSprite(UISprites.Engineer);
                    break;

                case CrewSpecialistType.Explorer:
                    images[(int)CrewSlotContent.Square].color = uIStyle.GetColour(UIColours.Purple);
                    images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.Black);
                    images[1].sprite = uIStyle.GetSprite(UISprites.Explorer);
                    break;

                default:
                    images[(int)CrewSlotContent.Square].color = uIStyle.GetColour(UIColours.DAFFEA);
                    images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.Black);
                    images[1].sprite = uIStyle.GetSprite(UISprites.Generalist);
                    break;
            }

            //change button listener to call the removal function
            
            buttons[(int)ButtonEnum.Remove].onClick.RemoveAllListeners();

            // Listeners were cleared just above so repeated refreshes do not stack calls; a click
            // removes the crew at this slot's index and, in the building panel, also hides the
            // tooltip.
            if (menuControllerClickableObject != null)
            {
                buttons[(int)ButtonEnum.Remove].onClick.AddListener(() => menuControllerClickableObject.OnClickRemoveCrewFromBuilding(index));
                buttons[(int)ButtonEnum.Remove].onClick.AddListener(() => SceneReferenceController.SR.menuController.menuControllerToolTip.toolTipManager.DeactivateToolTip());
            }
            else if (menuControllerExpeditionSetup != null)
            {
                buttons[(int)ButtonEnum.Remove].onClick.AddListener(() => menuControllerExpeditionSetup.RemoveCrewFromSubmarine(index));
            }

            //Colours the button hue
            buttons[(int)ButtonEnum.Remove].image.color = images[0].color;
            // The remove button takes the square colour, and images[4] copies the icon's sprite
            // and colour; for example, a Scientist gives a Turquoise button with a black scientist
            // icon.
            images[4].sprite = images[1].sprite;
            images[4].color = images[1].color;
        }
        else
        {
            isAssigned = false;
            // An empty slot is either locked against auto-assignment or open for the required
            // specialist type.
            isSlotLocked = currentBuildingRole.autoAssignmentLocked;

            if (currentBuildingRole.autoAssignmentLocked)
            {
                images[(int)CrewSlotContent.Square].color = Color.black;
                // A locked slot shows a lock sprite in the icon image over a black square; the
                // lock image colour is left as it was.
                images[(int)CrewSlotContent.Icon].sprite = uIStyle.GetSprite(UISprites.Lock);
                images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.DAFFEA);
                toolTipString = "_CrewSlotLocked";
            }
            else
            {
                toolTipString = "_AddCrewToolTipHeader";

                //make square black
                images[(int)CrewSlotContent.Square].color = Color.black;

                //set value based on what type of crew member is in that slot
                images[(int)CrewSlotContent.Icon].sprite = uIStyle.GetSpecialistSprite(currentBuildingRole.specialistTypeRequired);
                
                // Empty slots use the Dark colour variants on both the icon and the lock image,
                // for example DarkTurquoise for a Scientist where an assigned Scientist gets
                // Turquoise.
                switch (currentBuildingRole.specialistTypeRequired)
                {
                    case CrewSpecialistType.Generalist:
                        images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.Grey);
                        images[(int)CrewSlotContent.Lock].color = uIStyle.GetColour(UIColours.Grey);
                        break;

                    case CrewSpecialistType.Scientist:
                        images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.DarkTurquoise);
                        images[(int)CrewSlotContent.Lock].color = uIStyle.GetColour(UIColours.DarkTurquoise);
                        break;

                    case CrewSpecialistType.Engineer:
                        images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.DarkBlue);
                        images[(int)CrewSlotContent.Lock].color = uIStyle.GetColour(UIColours.DarkBlue);
                        break;

                    case CrewSpecialistType.Explorer:
                        images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.DarkPurple);
                        images[(int)CrewSlotContent.Lock].color = uIStyle.GetColour(UIColours.DarkPurple);
                        break;

                    default:
                        images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.Grey);
                        images[(int)CrewSlotContent.Lock].color = uIStyle.GetColour(UIColours.Grey);
                        break;
                }                
            }

            //change gameobjects/buttons
            buttons[(int)ButtonEnum.Remove].gameObject.SetActive(false);
            buttons[(int)ButtonEnum.Add].gameObject.SetActive(true);

            //Change the click function
            buttons[(int)ButtonEnum.Add].onClick.RemoveAllListeners();

            if (menuControllerClickableObject != null)
            {
                // The add button opens the crew list for this role in whichever menu is set.
                buttons[(int)ButtonEnum.Add].onClick.AddListener(() => menuControllerClickableObject.OpenAllCrewPanel(currentBuildingRole));
            }
            else if (menuControllerExpeditionSetup != null)
            {
                buttons[(int)ButtonEnum.Add].onClick.AddListener(() => menuControllerExpeditionSetup.OpenAllCrewPanel(currentBuildingRole));
            }

            //Colour button hue
            buttons[(int)ButtonEnum.Add].image.color = images[0].color;
            // As in the assigned branch, the add button takes the square colour, black here, and
            // images[3] copies the icon.
            images[3].sprite = images[1].sprite;
            images[3].color = images[1].color;
        }
    }

    /// <summary>
    /// Unavailable state: both switch objects hidden, lock object shown in grey, both buttons off;
    /// isAssigned and isSlotLocked are left unchanged, so ShowCrewInfo still uses the earlier
    /// isAssigned.
    /// </summary>
    public void DeactivateCrewSlots()
    {
        uIStyle = UIStyle.Instance;

        //make sure the appropriate objects are active to show you can't add or remove a crew member
        gameObjects[(int)GameObjectEnum.SwitchActive].SetActive(false);
        gameObjects[(int)GameObjectEnum.SwitchInactive].SetActive(false);
        gameObjects[(int)CrewSlotContent.Lock].SetActive(true);

        //buttons are turned off so they can't be pressed
        buttons[(int)ButtonEnum.Add].gameObject.SetActive(false);
        buttons[(int)ButtonEnum.Remove].gameObject.SetActive(false);
        images[(int)CrewSlotContent.Lock].color = uIStyle.GetColour(UIColours.Grey);
        toolTipString = "_CrewSlotUnavailable";
    }

    /// <summary>
    /// crewID is an index into the current building's buildingRoles, not a crew UID; nothing
    /// happens unless this slot is assigned, the clickable-object menu has a current building, and
    /// that role holds a crew member.
    /// </summary>
    public void ShowCrewInfo(int crewID)
    {
        if (isAssigned && SceneReferenceController.SR.menuController.menuControllerClickableObject.currentBuildingModule != null &&
            SceneReferenceController.SR.menuController.menuControllerClickableObject.currentBuildingModule.buildingRoles[crewID].crewMemberInRole != null)
        {
            Crew tempCrew = SceneReferenceController.SR.menuController.menuControllerClickableObject.currentBuildingModule.buildingRoles[crewID].crewMemberInRole;            

            SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewName.text =
                string.Format("{0} {1}", tempCrew.crewFirstName, tempCrew.crewLastName);

            SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewSpecialist.text =
                tempCrew.crewSpecialistType.ToString();

            // A crew with no workplace role shows the localized unemployed text; otherwise it
            // shows the localized building name and the number from GetBuildingNumber, joined by a
            // space.
            if (tempCrew.crewWorkplaceRole == null)
            {
                SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewWorkplace.text =
                    LocalizationManager.Localize("_CrewRoleUnemployedText");
            }
            else
            {
                SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewWorkplace.text =
                    string.Format("{0} {1}", LocalizationManager.Localize(tempCrew.crewWorkplaceRole.buildingModule.objectName),
                    SceneReferenceController.SR.buildingManager.GetBuildingNumber(tempCrew.crewWorkplaceRole.buildingModule));
            }

            // Vitals are read from vitalValues by keys 1, 2 and 3 for the health, hunger and
            // oxygen fields; the text shows the value cut to an int while the slider gets it
            // unrounded, so 72.8 shows as 72.
            VitalInstance tempHealth;
            tempCrew.vitalValues.TryGetValue(1, out tempHealth);

            SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewHealth.text =
                string.Format("{0}", (int)tempHealth.currentValue);

            SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.sliderHealth.value =
                tempHealth.currentValue;

            SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewLifespan.text =
                tempCrew.crewLifespan.ToString();

            VitalInstance tempHunger;
            tempCrew.vitalValues.TryGetValue(2, out tempHunger);

            SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewHunger.text =
                string.Format("{0}", (int)tempHunger.currentValue);

            SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.sliderHunger.value =
                tempHunger.currentValue;

            VitalInstance tempOxygen;
            tempCrew.vitalValues.TryGetValue(3, out tempOxygen);

            SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.crewOxygen.text =
                string.Format("{0}", (int)tempOxygen.currentValue);

            SceneReferenceController.SR.menuController.menuControllerClickableObject.crewAssignmentExternal.sliderOxygen.value =
                tempOxygen.currentValue;
        }
    }

    /// <summary>
    /// Shows only the slot's required specialist, whether or not it is filled: the square turns
    /// black, and the icon and lock image take the non-Dark specialist colour, or grey for an
    /// unlisted type. Buttons, listeners, tooltip and flags are not touched.
    /// </summary>
    public void DisplayCrewOnPanels(ref List<BuildingRole> buildingRole, int index)
    {
        uIStyle = UIStyle.Instance;

        //function is called in menu controller so we can pass the list of buildingRoles in
        var currentBuildingRole = buildingRole[index];

        //make sure the appropriate objects are active to show you can add or remove a crew member
        gameObjects[(int)GameObjectEnum.SwitchActive].SetActive(true);
        gameObjects[(int)GameObjectEnum.SwitchInactive].SetActive(true);
        // Same reset of the switch and lock objects as in ChangeCrewSlots.
        gameObjects[(int)CrewSlotContent.Lock].SetActive(false);

        //make square black
        images[(int)CrewSlotContent.Square].color = Color.black;

        //set value based on what type of crew member is in that slot
        images[(int)CrewSlotContent.Icon].sprite = uIStyle.GetSpecialistSprite(currentBuildingRole.specialistTypeRequired);
        
        switch (currentBuildingRole.specialistTypeRequired)
        {
            case CrewSpecialistType.Generalist:
                images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.DAFFEA);
                images[(int)CrewSlotContent.Lock].color = uIStyle.GetColour(UIColours.DAFFEA);
                break;

            case CrewSpecialistType.Scientist:
                images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.Turquoise);
                images[(int)CrewSlotContent.Lock].color = uIStyle.GetColour(UIColours.Turquoise);
                break;

            case CrewSpecialistType.Engineer:
                images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.Blue);
                images[(int)CrewSlotContent.Lock].color = uIStyle.GetColour(UIColours.Blue);
                break;

            case CrewSpecialistType.Explorer:
                images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.Purple);
                images[(int)CrewSlotContent.Lock].color = uIStyle.GetColour(UIColours.Purple);
                break;

            default:
                images[(int)CrewSlotContent.Icon].color = uIStyle.GetColour(UIColours.Grey);
                images[(int)CrewSlotContent.Lock].color = uIStyle.GetColour(UIColours.Grey);
                break;
        }
    }
}
