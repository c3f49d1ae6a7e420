/*
 * Drives one clickable tag shown over a world object. OnCreation picks a layout by tag status,
 * showing either the single status icon or the crew and timer panels, and registers the tag with
 * the temporary-buildings manager or the event manager's tag list so those systems can reach it.
 * Crew, objective and point-of-interest tags remember the event UID and message type they were
 * made for; clicking one finds that event in the event manager's queue, activates and processes
 * it, and opens the crew prompt with its activation message. Hover and exit toggle highlight
 * objects and scale the tag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ObjectTag : UITag, IPointerClickHandler
{
    public Image objectTagImage;
    public Sprite repairSprite;
    public Material repairSpriteMaterial;
    public GameObject repairingPanel;
    public Text repairPercentageText;
    public RectTransform repairPercentageRectTransform;

    public Transform objectTransform;

    [Header("Crew Panel")]
    public GameObject crewTagPanel;
    public Image crewImage;
    public Image crewBackgroundImage;
    public Color crewFillBackgroundImageNeturalColor;
    public Color crewFillBackgroundImageUrgentColor;

    public Color crewFillImageNeturalColor;
    public Color crewFillImageUrgentColor;
    public Color crewFillImagePositiveColor;
    public Color crewFillImageObjectiveColor;
    public Color crewObjectiveColour;
    public Color crewRequestColour;


    [Header("Hover images")]
    [SerializeField] private GameObject hoverObject;
    [SerializeField] private GameObject arrowHoverObject;
    [SerializeField] private Image hoverArrow;
    [SerializeField] private Image hoverCircle;

    [Header("Timed Image Panel")]
    public GameObject timedImagePanel;
    public Image timerImage;
    public Image fillBackgroundImage;
    public Image fillImage;

    /// <summary>
    /// Filled only by the crew, objective and point-of-interest branches of OnCreation;
    /// OnClickCrewTag reads index 0, so it needs at least one entry.
    /// </summary>
    public List<string> associatedEventUID = new List<string>();
    /// <summary>
    /// Integer form of the Messagetype enum, cast back in SetUpCrewTag.
    /// </summary>
    public int associatedMessageType;

    public void OnDestroy()
    {
        // Removes the tag from the status-tag controller's shared lists so they no longer hold a
        // destroyed object.
        SceneReferenceController.SR.menuController.menuControllerStatusTags.allTags.Remove(this);
        SceneReferenceController.SR.menuController.menuControllerStatusTags.allObjectTags.Remove(this);
    }

    public override void OnCreation(TagInformation tagInformation)
    {
       // Each branch decides which of objectTagImage, crewTagPanel and timedImagePanel is active;
       // the integrity and damage branches leave both panels in whatever state the prefab has.
       if (tagInformation.tagStatus == SubTagTypes.Integrity)
        {
            repairPercentageText.gameObject.SetActive(true);
            objectTagImage.gameObject.SetActive(true);

            objectTagImage.sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[(int)tagInformation.tagStatus];

            BuildingModule buildingModule = tagInformation.objectToTag.GetComponent<BuildingModule>();
            // A missing BuildingModule gives null text and a false comparison, so the label stays
            // on; integrity 98 shows "98", while 99 or more hides the label.
            repairPercentageText.text = buildingModule?.BuildingIntegrity.ToString();

            if (buildingModule?.BuildingIntegrity >= 99)
            {
                repairPercentageText.gameObject.SetActive(false);
            }
        }
        else if ( tagInformation.tagStatus == SubTagTypes.TimedTag)
        {
            objectTagImage.gameObject.SetActive(true);
            objectTagImage.sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[(int)tagInformation.tagStatus];
            
            // Registering in timedStatusTags lets the temporary-buildings manager find this tag;
            // the timer panel replaces the crew panel here.
            SceneReferenceController.SR.temporaryBuildingsManager.timedStatusTags.Add(this);
            crewTagPanel.SetActive(false);
            timedImagePanel.SetActive(true);
        }
        else if (tagInformation.tagStatus == SubTagTypes.BuildingDamaged || tagInformation.tagStatus == SubTagTypes.UnderAttack || tagInformation.tagStatus == SubTagTypes.BuildingDestoryed)
        {
            objectTagImage.gameObject.SetActive(true);
            SetRepairPanel(false);
           
            objectTagImage.sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[(int)tagInformation.tagStatus];

            repairPercentageText.gameObject.SetActive(false);
        }
        else if(tagInformation.tagStatus == SubTagTypes.Crew)
        {
            // The crew, objective and point-of-interest branches do the same work: hide the icon,
            // show both panels, record the event UID and message type, colour the tag from the
            // message type and register it in eventManager.eventObjectTags.
            objectTagImage.gameObject.SetActive(false);
            crewTagPanel.SetActive(true);
            timedImagePanel.SetActive(true);
            // Add appends, so a tag that goes through OnCreation more than once keeps its first
            // UID at index 0, which is the one OnClickCrewTag uses.
            associatedEventUID.Add(tagInformation.eventRef);
            associatedMessageType = tagInformation.messsageObjectRef;

            SetUpCrewTag(associatedMessageType);
            SceneReferenceController.SR.eventManager.eventObjectTags.Add(this);
        }
        else if(tagInformation.tagStatus == SubTagTypes.Objective)
        {
            objectTagImage.gameObject.SetActive(false);
            crewTagPanel.SetActive(true);
            timedImagePanel.SetActive(true);
            associatedMessageType = tagInformation.messsageObjectRef;
            associatedEventUID.Add(tagInformation.eventRef);
            
            SetUpCrewTag(associatedMessageType);
            SceneReferenceController.SR.eventManager.eventObjectTags.Add(this);
        }
        else if(tagInformation.tagStatus == SubTagTypes.PointOfInterestEvent)
        {
            objectTagImage.gameObject.SetActive(false);
            crewTagPanel.SetActive(true);
            timedImagePanel.SetActive(true);
            associatedEventUID.Add(tagInformation.eventRef);
            associatedMessageType = tagInformation.messsageObjectRef;
            
            SetUpCrewTag(associatedMessageType);
            SceneReferenceController.SR.eventManager.eventObjectTags.Add(this);
        }
        else
        {
            objectTagImage.gameObject.SetActive(true);

            crewTagPanel.SetActive(false);
            timedImagePanel.SetActive(false);
            // Any other status shows only the icon, whose sprite index is the enum value cast to
            // int.
            objectTagImage.sprite = SceneReferenceController.SR.menuController.menuControllerStatusTags.objectStatusTagSprites[(int)tagInformation.tagStatus];
        }
    }

    public void SetRepairPanel(bool set)
    {
        repairingPanel.SetActive(set);
    }

    public void OnClickCrewTag()
    {
        // This tag and its event become the messaging system's current selection first, because
        // every later step reads selectedEvent back from there.
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedObjectTag = this;
        // FirstOrDefault returns the queued event whose uniqueID equals this tag's first stored
        // UID, or null when no queued event has that UID.
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent = SceneReferenceController.SR.eventManager.currentQueuedEvents.FirstOrDefault(x => x.uniqueID == associatedEventUID[0]);

        // Without a match the click stops after logging, with selectedObjectTag still pointing at
        // this tag.
        if(SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent == null)
        {
            Debug.LogError("Selected Event == null, Looking for ");
            return;
        }
        else
        {
            // The event is flagged active before ProcessQueue receives it.
            SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent.isEventActive = true;
            SceneReferenceController.SR.eventManager.ProcessQueue(SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent);
        }
   
        
        // Default prompt message taken from the base event type; a POIEvent reads it again through
        // its own type below.
        MessageObject messageTrigger = SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent.eventActivateMessage;
       

        if (SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent != null)
        {
            // Objective events are pinned and their activation message is sent to the messaging
            // system at once; further down their timed fill is reset and this tag is taken out of
            // eventManager.eventObjectTags, so the event manager no longer lists it after one
            // click.
            if (SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent is ObjectiveEventBase)
            {
                SceneReferenceController.SR.eventManager.AddPinnedEvent(SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent);

                SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(messageTrigger, null);
            }

            if (SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent is POIEvent)
            {
                messageTrigger = ((POIEvent)SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent).eventActivateMessage;
            }
            if (SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent is ObjectiveEventBase)
            {
                SceneReferenceController.SR.menuController.menuControllerMessagingSystem.ResetTimedFillImage(SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent);
                SceneReferenceController.SR.eventManager.eventObjectTags.Remove(this);
            }
        }
        // Every click that matched an event ends here, opening the prompt canvas with the chosen
        // message and the selected event.
        SceneReferenceController.SR.menuController.menuControllerCrewRelations.ActivatePromptTextCanvas(messageTrigger, SceneReferenceController.SR.menuController.menuControllerMessagingSystem.selectedEvent);
        

    }

    public void SetUpCrewTag(int messageTypeInt)
    {
        // Values outside the five handled cases fall through the switch and leave the sprite and
        // all colours unchanged.
        Messagetype messageType = (Messagetype)messageTypeInt;

        switch (messageType)
        {
            case Messagetype.Request:
                // emergentEventTagImages is indexed directly, so it needs at least six entries;
                // Request and Positive share index 4 and differ only in their colours.
                crewImage.sprite = SceneReferenceController.SR.menuController.menuControllerCrewRelations.emergentEventTagImages[4];
                fillImage.color = crewFillImageUrgentColor;
                fillBackgroundImage.color = crewFillBackgroundImageUrgentColor;
                crewImage.color = crewFillImageUrgentColor;
                hoverArrow.color = crewFillImageUrgentColor;
                hoverCircle.color = crewFillImageUrgentColor;

                break;
            case Messagetype.Positive:
                crewImage.sprite = SceneReferenceController.SR.menuController.menuControllerCrewRelations.emergentEventTagImages[4];
                fillImage.color = crewRequestColour;
                fillBackgroundImage.color = crewFillBackgroundImageNeturalColor;
                crewImage.color = crewRequestColour;
                hoverArrow.color = crewRequestColour;
                hoverCircle.color = crewRequestColour;
                break;
            case Messagetype.ImportantInformation:
                crewImage.sprite = SceneReferenceController.SR.menuController.menuControllerCrewRelations.emergentEventTagImages[2];
                fillImage.color = crewFillImageUrgentColor;
                fillBackgroundImage.color = crewFillBackgroundImageUrgentColor;
                crewImage.color = crewFillImageUrgentColor;
                hoverArrow.color = crewFillImageUrgentColor;
                hoverCircle.color = crewFillImageUrgentColor;

                break;
            case Messagetype.Objective:
                crewImage.sprite = SceneReferenceController.SR.menuController.menuControllerCrewRelations.emergentEventTagImages[5];
                fillImage.color = crewObjectiveColour;
                fillBackgroundImage.color = crewFillBackgroundImageNeturalColor;
                crewImage.color = crewObjectiveColour;
                hoverArrow.color = crewObjectiveColour;
                hoverCircle.color = crewObjectiveColour;
                break;
            case Messagetype.DecisionMaking:
                crewImage.sprite = SceneReferenceController.SR.menuController.menuControllerCrewRelations.emergentEventTagImages[1];
                // Decision-making tags use the neutral fill colour for the bar but the neutral
                // background colour for the icon and hover visuals.
                fillImage.color = crewFillImageNeturalColor;
                fillBackgroundImage.color = crewFillBackgroundImageNeturalColor;
                crewImage.color = crewFillBackgroundImageNeturalColor; 
                hoverArrow.color = crewFillBackgroundImageNeturalColor;
                hoverCircle.color = crewFillBackgroundImageNeturalColor;
                break;
        }
    }

    public override void OnHover()
    {
        base.OnHover();
        hoverObject.SetActive(true);
        arrowHoverObject.SetActive(true);
        // Set keeps z at 1 and only enlarges x and y to 1.1, so the tag grows 10% in the screen
        // plane while hovered; OnExit puts it back to 1.
        Vector3 targetScale = objectTransform.localScale;
        targetScale.Set(1.1f, 1.1f, 1);
        objectTransform.localScale = targetScale;
    }
    public override void OnExit()
    {
        base.OnExit();
        hoverObject.SetActive(false);
        arrowHoverObject.SetActive(false);
        Vector3 targetScale = objectTransform.localScale;
        targetScale.Set(1.0f, 1.0f, 1);
        objectTransform.localScale = targetScale;
    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks are ignored while any ObjectToPlaceState other than NoPlacement is active.
        if (SceneReferenceController.SR.objectPlacement.ObjectToPlaceState != ObjectToPlaceState.NoPlacement)
        {
            return;
        }
        OnClickCrewTag();
    }
}
