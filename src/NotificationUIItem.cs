/*
 * Fills one pooled notification card from an object and an OutcomePanels category, then returns
 * the card to its pool ten seconds later. PopulateNotification first hides every outcome, alert
 * and threat panel and shows the main panel. By category it then sets localized title and detail
 * texts, tints and an icon. It may also turn on one outcome panel and hand the matching
 * InventoryItem to the populateNotification component to fill. Layouts are rebuilt before and
 * after, and SetPool must be called first for DestroyNotification to return the card.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Assets.SimpleLocalization;

public class NotificationUIItem : MonoBehaviour
{
    public enum NotificationType
    {
        NegativeAlert,
        PositiveAlert,
        NeutralAlert
    }

    /// <summary>
    /// Cached from UIStyle.Instance at the start of each PopulateNotification call and used for
    /// colours and sprites; the Emergency branch reads UIStyle.Instance directly instead.
    /// </summary>
    private UIStyle uiStyle;

    [Header("Notification Elements")]
    [SerializeField] PopulateNotification populateNotification;
    [SerializeField] GameObject mainPanel;
    /// <summary>
    /// Panels and outcomePanelInventories share index positions: the panel at index n is filled
    /// through the InventoryItem at index n, e.g. 3 for crew death, 5 for invalid and negative
    /// alerts, 6 for positive and 7 for threat.
    /// </summary>
    [SerializeField] List<GameObject> outcomePanels = new List<GameObject>();
    public GameObject alertOutcomePanel;
    public Image alertOutcomeImage;
    /// <summary>
    /// Indexes 0 and 2 take the category colour, and index 1 shows the category icon tinted black.
    /// </summary>
    public Image[] notificationPanelImages;
    /// <summary>
    /// Index 0 holds the title and index 1 the detail line.
    /// </summary>
    public TextMeshProUGUI[] notificationPanelTexts;
    [SerializeField] InventoryItem[] outcomePanelInventories;
    public RectTransform rect;
    SimpleObjectPooler pooler;
    private Transform positionToSendCamera;
    public Sprite[] notificationImages;

    [SerializeField] 
    Color[] notificationColours;

    [Header("Threat")]
    public GameObject threatPanel;
    
    /// <summary>
    /// Receives the detail text's local position each time a notification is populated.
    /// </summary>
    [SerializeField] RectTransform rightTextStartingPosition;
    [Header("UI Rebuilding")]
    [SerializeField] RectTransform[] layoutsToRebuild;

    /// <summary>
    /// Each category reads o as a given type: Fauna an AnimalDefinition, CrewDeath a Crew, Beacon a
    /// List&lt;string&gt;, and Invalid, Negative, Positive and Threat a string. Omitting the
    /// category means Invalid.
    /// </summary>
    public void PopulateNotification(object o, OutcomePanels notificationType = OutcomePanels.Invalid)
    {
        // Rebuilding first settles layout positions, so the detail text position copied below is
        // the laid-out one.
        RebuildUI();

        uiStyle = UIStyle.Instance;

        rightTextStartingPosition.localPosition = notificationPanelTexts[1].rectTransform.localPosition;

        // Everything is switched off first because the card is pooled and may still show panels
        // from its previous use.
        for (int i = 0; i < outcomePanels.Count; i++)
        {
            outcomePanels[i].SetActive(false);
        }

        alertOutcomePanel.SetActive(false);
        threatPanel.SetActive(false);

        mainPanel.SetActive(true);

        // The category checks are separate ifs, but only one can match because they all test the
        // same value.
        if(notificationType == OutcomePanels.Fauna)
        {
            notificationPanelTexts[0].text = LocalizationManager.Localize("_FaunaTrapNotification");
            notificationPanelTexts[1].text = LocalizationManager.Localize("_FaunaCapturedNotification");
            notificationPanelImages[0].color = uiStyle.GetColour(UIColours.Pink);
            notificationPanelImages[1].sprite = uiStyle.GetSprite(UISprites.Bait);
            notificationPanelImages[1].color = uiStyle.GetColour(UIColours.Black);
            notificationPanelImages[2].color = uiStyle.GetColour(UIColours.Pink);

            AnimalDefinition objectAsAnimal = o as AnimalDefinition;

            // The outcome panel appears only for a species whose fauna entry is not yet marked
            // captured. For a repeat capture only the header texts and tints change.
            if(!SceneReferenceController.SR.wildlifeManager.GetFaunaEntry(objectAsAnimal.animalID).hasBeenCaptured)
            {
                alertOutcomePanel.SetActive(true);

                // The panel index here is the enum's integer value while the inventory is fixed at
                // 0, so the panel list order must follow OutcomePanels' declaration order for
                // Fauna.
                outcomePanels[(int)notificationType].gameObject.SetActive(true);

                populateNotification.PopulateOutcomePanel(outcomePanelInventories[0],OutcomePanels.Fauna ,o);
            }
        }

        if(notificationType == OutcomePanels.Habitat)
        {
            notificationPanelTexts[0].text = LocalizationManager.Localize("_HabitatNotification");
            notificationPanelTexts[1].text = LocalizationManager.Localize("_HabitatDepletedNotification");
            notificationPanelImages[0].color = uiStyle.GetColour(UIColours.Pink);
            notificationPanelImages[1].sprite = uiStyle.GetSprite(UISprites.Bait);
            notificationPanelImages[1].color = uiStyle.GetColour(UIColours.Black);
            notificationPanelImages[2].color = uiStyle.GetColour(UIColours.ResourceOrange);

            // A depleted habitat always shows the outcome panel, with a red alert tint.
            alertOutcomePanel.SetActive(true);
            alertOutcomeImage.color = uiStyle.GetColour(UIColours.Red);

            outcomePanels[(int)notificationType].gameObject.SetActive(true);

            populateNotification.PopulateOutcomePanel(outcomePanelInventories[1], OutcomePanels.Habitat, o);
        }

        if (notificationType == OutcomePanels.Cloning)
        {
            notificationPanelTexts[0].text = LocalizationManager.Localize("_CloningNotification");
            notificationPanelImages[0].color = uiStyle.GetColour(UIColours.Turquoise);
            notificationPanelImages[1].sprite = uiStyle.GetSprite(UISprites.Gene);
            notificationPanelImages[1].color = uiStyle.GetColour(UIColours.Black);
            notificationPanelImages[2].color = uiStyle.GetColour(UIColours.Turquoise);

            // A CloneInfo only changes the card when its state is Failed, which sets the failed
            // text and a red tint. Any object that is not a CloneInfo is shown as a completed
            // clone with the outcome panel.
            if (o is CloneInfo)
            {
                if ((o as CloneInfo).cloneState == CloneStates.Failed)
                {
                    notificationPanelTexts[1].text = LocalizationManager.Localize("_CloningFailedNotification");
                    notificationPanelImages[2].color = uiStyle.GetColour(UIColours.Red);
                }
            }
            else
            {
                notificationPanelTexts[1].text = LocalizationManager.Localize("_CloningCompleteNotification");
                notificationPanelImages[2].color = uiStyle.GetColour(UIColours.DAFFEA);

                alertOutcomePanel.SetActive(true);
                alertOutcomeImage.color = uiStyle.GetColour(UIColours.Grey);

                outcomePanels[(int)notificationType].gameObject.SetActive(true);

                populateNotification.PopulateOutcomePanel(outcomePanelInventories[2], OutcomePanels.Cloning, o);
            }
        }

        if (notificationType == OutcomePanels.Emergency)
        {
            notificationPanelTexts[0].text = LocalizationManager.Localize("_EmergencyModeNotification");
            notificationPanelTexts[1].text = LocalizationManager.Localize("_ActivateEmergencyModeNotification");
            notificationPanelImages[0].color = UIStyle.Instance.GetColour(UIColours.Red);
            notificationPanelImages[1].sprite = UIStyle.Instance.GetSprite(UISprites.Fuel);
            notificationPanelImages[1].color = UIStyle.Instance.GetColour(UIColours.Black);
            notificationPanelImages[2].color = UIStyle.Instance.GetColour(UIColours.Red);

            alertOutcomePanel.SetActive(true);
            alertOutcomeImage.color = UIStyle.Instance.GetColour(UIColours.DarkRed);

            outcomePanels[(int)notificationType].gameObject.SetActive(true);

            // Emergency indexes both the panel and its inventory by the enum's integer value.
            populateNotification.PopulateOutcomePanel(outcomePanelInventories[(int)notificationType], notificationType, o);
        }

        if(notificationType == OutcomePanels.Invalid)
        {
            // Panel and inventory 5 are shared by invalid and negative alerts.
            outcomePanels[5].SetActive(true);

            if (o is string)
            {
                string text = o as string;

                // Only these two keys are shown as placement errors, and every other string is
                // shown as a warning. A non-string o leaves panel 5 shown but unfilled.
                if (text == "_AlertYouCannotBuildInTheDarknessText" || text == "_AlertInvalidPlacementLocationText")
                {
                    populateNotification.PopulateInvalid(outcomePanelInventories[5], text, TypeOfInvalid.Placement);
                }
                else
                {
                    populateNotification.PopulateInvalid(outcomePanelInventories[5], text, TypeOfInvalid.Warning);
                }
            }
        }

        if (notificationType == OutcomePanels.CrewDeath)
        {
            Crew notificationCrew = o as Crew;
            // The title is the crew member's first and last name joined by a space, and the detail
            // is their localized cause of death.
            notificationPanelTexts[0].text = notificationCrew.crewFirstName + " " + notificationCrew.crewLastName;
            notificationPanelTexts[1].text = LocalizationManager.Localize(notificationCrew.crewDeathTypeLocalizationKey);
            notificationPanelImages[0].color = uiStyle.GetColour(UIColours.Red);
            notificationPanelImages[1].sprite = uiStyle.GetSprite(UISprites.Death);
            notificationPanelImages[1].color = uiStyle.GetColour(UIColours.Black);
            notificationPanelImages[2].color = uiStyle.GetColour(UIColours.Red);

            alertOutcomePanel.SetActive(true);
            outcomePanels[3].SetActive(true);

            populateNotification.PopulateOutcomePanel(outcomePanelInventories[3], OutcomePanels.CrewDeath, notificationCrew);
        }

        if(notificationType == OutcomePanels.Beacon)
        {
            // message[0] is a category key such as FUEL or ORE, and message[1] is the found count
            // as text. A category outside the four listed leaves the images as the pooled card
            // last had them.
            List<string> message = o as List<string>;

            if (message[0] == "FUEL")
            {
                notificationPanelImages[0].color = uiStyle.GetColour(UIColours.FuelOrange);
                notificationPanelImages[1].sprite = uiStyle.GetSprite(UISprites.Fuel);
                notificationPanelImages[1].color = uiStyle.GetColour(UIColours.Black);
                notificationPanelImages[2].color = uiStyle.GetColour(UIColours.FuelOrange);
            }
            if (message[0] == "ORE")
            {
                notificationPanelImages[0].color = uiStyle.GetColour(UIColours.ResourceOrange);
                notificationPanelImages[1].sprite = uiStyle.GetSprite(UISprites.Resource);
                notificationPanelImages[1].color = uiStyle.GetColour(UIColours.Black);
                notificationPanelImages[2].color = uiStyle.GetColour(UIColours.ResourceOrange);
            }
            if (message[0] == "HABITAT")
            {
                notificationPanelImages[0].color = uiStyle.GetColour(UIColours.Pink);
                notificationPanelImages[1].sprite = uiStyle.GetSprite(UISprites.Fauna);
                notificationPanelImages[1].color = uiStyle.GetColour(UIColours.Black);
                notificationPanelImages[2].color = uiStyle.GetColour(UIColours.Pink);
            }
            if (message[0] == "POINTOFINTEREST")
            {
                notificationPanelImages[0].color = uiStyle.GetColour(UIColours.Turquoise);
                notificationPanelImages[1].sprite = uiStyle.GetSprite(UISprites.PoI);
                notificationPanelImages[1].color = uiStyle.GetColour(UIColours.Black);
                notificationPanelImages[2].color = uiStyle.GetColour(UIColours.Turquoise);
            }

            // The title key is the category with a leading underscore, e.g. ORE becomes _ORE.
            notificationPanelTexts[0].text = LocalizationManager.Localize("_" + message[0]);

            // Only the exact string 1 picks the singular wording. A count such as 0, 2 or 12 takes
            // the plural key, with the count passed as a localization argument.
            if (message[1] == "1")
            {
                notificationPanelTexts[1].text = LocalizationManager.Localize("_SingleFoundNotifications", message[1]);
            }
            else
            {
                notificationPanelTexts[1].text = LocalizationManager.Localize("_ItemsFoundNotificationsAlert", message[1]);
            }
        }

        if(notificationType == OutcomePanels.Negative)
        {
            outcomePanels[5].SetActive(true);
            string message = o as string;
            populateNotification.PopulateNegativeAlert(outcomePanelInventories[5], message);
        }

        if (notificationType == OutcomePanels.Positive)
        {
            outcomePanels[6].SetActive(true);
            string message = o as string;
            populateNotification.PopulatePositiveAlert(outcomePanelInventories[6], message);
        }

        if(notificationType == OutcomePanels.Threat)
        {
            outcomePanels[7].SetActive(true);

            string message = o as string;

            populateNotification.PopulateThreatAlert(outcomePanelInventories[7], message);
        }

        // Every populated card schedules its own return to the pool after ten seconds.
        Invoker.InvokeDelayed(DestroyNotification, 10f);

        // This second rebuild sizes the layouts to the texts and panels just set.
        RebuildUI();
    }

    /// <summary>
    /// Shows only the threat panel, hiding the main and all outcome panels, with the same
    /// ten-second return to the pool.
    /// </summary>
    public void ThreatAttackingAlert()
    {
        for (int i = 0; i < outcomePanels.Count; i++)
        {
            outcomePanels[i].SetActive(false);
        }
        mainPanel.SetActive(false);
        alertOutcomePanel.SetActive(false);

        threatPanel.SetActive(true);

        Invoker.InvokeDelayed(DestroyNotification, 10f);

        RebuildUI();
    }

    /// <summary>
    /// Must be called before the card is shown, or DestroyNotification has no pool to return it to.
    /// </summary>
    public void SetPool(SimpleObjectPooler _pooler)
    {
        pooler = _pooler;

    }

    public void DestroyNotification()
    {
        // With no pool set this does nothing, and the card stays active.
        pooler?.ReturnObjectToPool("Notification", this.gameObject);
    }

    public void SendCameraToLocation()
    {
        // Does nothing while positionToSendCamera is null.
        if(positionToSendCamera != null)
        {
            SceneReferenceController.SR.cameraController.SendCameraToPosition(positionToSendCamera);
        }
    }

    private void RebuildUI()
    {
        // Forces each listed layout to recalculate now instead of at the end of the frame, so
        // sizes match content set this frame.
        for (int i = 0; i < layoutsToRebuild.Length; i++)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(layoutsToRebuild[i]);
        }
    }
}
