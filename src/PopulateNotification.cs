/*
 * Fills notification panels held in InventoryItem text and image slots. PopulateOutcomePanel
 * chooses a layout by OutcomePanels value and reads the matching object type from its untyped
 * argument, so each caller must pass the type its panel expects. The invalid, negative and
 * positive alert methods write a localised header and message. For messages of 34 or more
 * characters they start a coroutine that scrolls the message sideways in a loop, and shorter
 * messages are re-centred instead. Colours and sprites come from the UIStyle singleton.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopulateNotification : MonoBehaviour
{
    /// <summary>
    /// Indexed 0 to 3 by the rarity value chosen in the Habitat case, so four sprites are needed.
    /// </summary>
    [SerializeField]
    Sprite[] rarityIcons;

    [SerializeField]
    Color[] notificationColours;
    
    [SerializeField]
    NotificationUIItem notificationUI;
    /// <summary>
    /// Kept as a field, so it holds the last Habitat rarity between calls; it is always set before
    /// it is read.
    /// </summary>
    int rarity;
    [SerializeField]
    Sprite[] buildingImages;
    /// <summary>
    /// Message length in characters at or above which the text scrolls instead of sitting centred.
    /// </summary>
    const int rightTextLimit = 34;

    [Header("Burn Time")]
    float burnTimeRemaining;

    InventoryItem inventoryItem;

    public void PopulateOutcomePanel(InventoryItem item, OutcomePanels panelType, object o)
    {
        switch (panelType)
        {
            // Panel types without a case, such as Invalid, leave the item untouched.
            default:                
                break;
            
            case OutcomePanels.Fauna:

                // The as-cast gives null for any other type, which throws on the next line, so o
                // must be an AnimalDefinition here.
                AnimalDefinition animalDefinition = o as AnimalDefinition;

                item.textItemsTMP[0].text = Assets.SimpleLocalization.LocalizationManager.Localize(animalDefinition.animalNameLocalisationKey);
                item.textItemsTMP[1].text = animalDefinition.genomeData.GenomePotency.ToString() + "%";
                item.textItemsTMP[2].text = animalDefinition.genomeData.numberOfuses.ToString();
                item.textItemsTMP[3].text = animalDefinition.genomeData.Mutation.ToString() + "%";

                // Slot 0 takes the rarity sprite and the false colour variant, slot 1 the true
                // variant.
                item.imagesItems[0].sprite = UIStyle.Instance.GetRaritySprite(animalDefinition.animalRarity);
                item.imagesItems[0].color = UIStyle.Instance.GetRarityColour(animalDefinition.animalRarity, false);
                item.imagesItems[1].color = UIStyle.Instance.GetRarityColour(animalDefinition.animalRarity, true);

                item.imagesItems[2].color = UIStyle.Instance.GetColour(UIColours.Black);

                // Sets the specialist icon, accent slot 3 and the potency text colour; specialist
                // values without a case keep whatever sprite and colours the item already had.
                switch (animalDefinition.genomeData.genomeSpecialistType)
                {
                    case CrewSpecialistType.Generalist:
                        item.imagesItems[2].sprite = UIStyle.Instance.GetSprite(UISprites.Generalist);
                        item.textItemsTMP[1].color = UIStyle.Instance.GetColour(UIColours.Black);
                        item.imagesItems[3].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                        break;

                    case CrewSpecialistType.Scientist:
                        item.imagesItems[2].sprite = UIStyle.Instance.GetSprite(UISprites.Scientist);
                        item.imagesItems[3].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
                        item.textItemsTMP[1].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
                        break;

                    case CrewSpecialistType.Engineer:
                        item.imagesItems[2].sprite = UIStyle.Instance.GetSprite(UISprites.Engineer);
                        item.imagesItems[3].color = UIStyle.Instance.GetColour(UIColours.Blue);
                        item.textItemsTMP[1].color = UIStyle.Instance.GetColour(UIColours.Blue);
                        break;

                    case CrewSpecialistType.Explorer:
                        item.imagesItems[2].sprite = UIStyle.Instance.GetSprite(UISprites.Explorer);
                        item.imagesItems[3].color = UIStyle.Instance.GetColour(UIColours.DarkPurple);
                        item.textItemsTMP[1].color = UIStyle.Instance.GetColour(UIColours.DarkPurple);
                        break;
                }

                // Negative use counts turn the uses icon and text red; zero and above use the
                // DAFFEA colour, and slot 5 is grey either way.
                if (animalDefinition.genomeData.numberOfuses < 0)
                {
                    item.imagesItems[4].color = UIStyle.Instance.GetColour(UIColours.Red);
                    item.textItemsTMP[2].color = UIStyle.Instance.GetColour(UIColours.Red);
                    item.imagesItems[5].color = UIStyle.Instance.GetColour(UIColours.Grey);
                }
                else
                {
                    item.imagesItems[4].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                    item.textItemsTMP[2].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                    item.imagesItems[5].color = UIStyle.Instance.GetColour(UIColours.Grey);
                }

                // Any mutation above zero is flagged red on a dark red backing; zero or less goes
                // back to DAFFEA on grey.
                if (animalDefinition.genomeData.Mutation > 0)
                {
                    item.imagesItems[6].color = UIStyle.Instance.GetColour(UIColours.Red);
                    item.textItemsTMP[3].color = UIStyle.Instance.GetColour(UIColours.Red);
                    item.imagesItems[7].color = UIStyle.Instance.GetColour(UIColours.DarkRed);
                }
                else
                {
                    item.imagesItems[6].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                    item.textItemsTMP[3].color = UIStyle.Instance.GetColour(UIColours.DAFFEA);
                    item.imagesItems[7].color = UIStyle.Instance.GetColour(UIColours.Grey);
                }
                break;
            
            case OutcomePanels.Habitat:

                Habitat.Habitant habitat = o as Habitat.Habitant;
                item.textItemsTMP[0].text = Assets.SimpleLocalization.LocalizationManager.Localize(habitat.AnimalDefinition.animalNameLocalisationKey);
                item.textItemsTMP[1].text = habitat.Population.ToString();
                // The rarity enum's integer value indexes FaunaRarityStrings, so that array must
                // cover every rarity value.
                item.textItemsTMP[2].text = Assets.SimpleLocalization.LocalizationManager.Localize(SceneReferenceController.SR.menuController.menuControllerClickableObject.FaunaRarityStrings[(int)habitat.AnimalDefinition.animalRarity]);

                // Zero or negative population gets the red scheme, and anything above zero gets
                // turquoise.
                if (habitat.Population <= 0)
                {
                    item.imagesItems[0].color = UIStyle.Instance.GetColour(UIColours.DarkRed);
                    item.imagesItems[1].color = UIStyle.Instance.GetColour(UIColours.Red);
                }
                else
                {
                    item.imagesItems[0].color = UIStyle.Instance.GetColour(UIColours.DarkTurquoise);
                    item.imagesItems[1].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
                }

                switch (habitat.AnimalDefinition.animalRarity)
                {
                    case AnimalRarity.Abundant:
                        rarity = 0;
                        break;

                    case AnimalRarity.Common:
                        rarity = 1;
                        break;

                    case AnimalRarity.Uncommon:
                        rarity = 2;
                        break;

                    case AnimalRarity.Rare:
                        rarity = 3;
                        break;

                    // Rarities other than the four listed fall back to icon 0, the same icon as
                    // Abundant.
                    default:
                        rarity = 0;
                        break;
                }
                item.imagesItems[2].sprite = rarityIcons[rarity];
                break;
            
            case OutcomePanels.Cloning:

                Crew clonedCrew = o as Crew;
                item.textItemsTMP[0].text = clonedCrew.crewFirstName + " " + clonedCrew.crewLastName;
                // Shows the current value of vital entry 1 unchanged, so vitalValues needs at
                // least two entries.
                item.textItemsTMP[1].text = clonedCrew.vitalValues[1].currentValue.ToString();

                item.imagesItems[0].color = UIStyle.Instance.GetCrewSpecialistColour(clonedCrew.crewSpecialistType);
                item.imagesItems[1].sprite = UIStyle.Instance.GetSpecialistSprite(clonedCrew.crewSpecialistType);

                // Crew without a lifespan show "N/A" instead of a number.
                if (!clonedCrew.hasLifespan)
                {
                    item.textItemsTMP[2].text = "N/A";
                }
                else
                {
                    item.textItemsTMP[2].text = clonedCrew.crewLifespan.ToString();
                }
                break;
           
            case OutcomePanels.CrewDeath:

                Crew crewDead = o as Crew;
                // A crew member with a submarine role gets the submarine title instead of the
                // module name, but the sprite below still reads currentBuildingModule, so that
                // must be set in both branches.
                if(crewDead.crewSubmarineRole != null)
                {
                    item.textItemsTMP[0].text = Assets.SimpleLocalization.LocalizationManager.Localize("_SubmarineTechTreeNameText");
                }
                else
                {
                    item.textItemsTMP[0].text = Assets.SimpleLocalization.LocalizationManager.Localize(crewDead.currentBuildingModule.objectName);
                }
                item.imagesItems[1].sprite = SceneReferenceController.SR.prefabManager.GetBuildingSprite(SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetBuildingListIndex(crewDead.currentBuildingModule.buildingType));
                break;
            
            case OutcomePanels.Emergency:
                // Shows the field's current value as text; nothing is read from o.
                item.textItemsTMP[0].text = burnTimeRemaining.ToString();
                break;
        }
    }

    public void PopulateInvalid(InventoryItem item, string message, TypeOfInvalid type = TypeOfInvalid.Placement)
    {
        // Compares against the enum's zero value: only a type whose underlying value is 0 gets the
        // action key and warning sprite, and every other value gets the placement key and cancel
        // sprite.
        if (type == 0)
        {
            item.textItemsTMP[0].text = Assets.SimpleLocalization.LocalizationManager.Localize("_InvalidActionNotification");
            item.imagesItems[0].sprite = UIStyle.Instance.GetSprite(UISprites.Warning);
        }
        else
        {
            item.textItemsTMP[0].text = Assets.SimpleLocalization.LocalizationManager.Localize("_InvalidPlacementNotification");
            item.imagesItems[0].sprite = UIStyle.Instance.GetSprite(UISprites.Cancel);
        }

        item.textItemsTMP[1].text = Assets.SimpleLocalization.LocalizationHelper.TryToLocalize(message);

        // Example: a 40-character message reaches the limit of 34 and starts scrolling, while a
        // 20-character one goes back to x = 0, undoing any offset an earlier scroll left on this
        // text.
        if (item.textItemsTMP[1].text.Length >= rightTextLimit)
        {
            StartCoroutine(ScrollTextBoxHorizontally(item.textItemsTMP[1]));
        }
        else
        {
            item.textItemsTMP[1].rectTransform.localPosition = new Vector3(0, item.textItemsTMP[1].rectTransform.localPosition.y, item.textItemsTMP[1].rectTransform.localPosition.z);
        }
    }

    public void PopulateNegativeAlert(InventoryItem item, string message)
    {
        item.textItemsTMP[0].text = Assets.SimpleLocalization.LocalizationManager.Localize("_NegativeAlertNotification");
        item.imagesItems[0].sprite = UIStyle.Instance.GetSprite(UISprites.Warning);

        item.textItemsTMP[1].text = Assets.SimpleLocalization.LocalizationHelper.TryToLocalize(message);

        if (item.textItemsTMP[1].text.Length >= rightTextLimit)
        {
            StartCoroutine(ScrollTextBoxHorizontally(item.textItemsTMP[1]));
        }
        else
        {
            item.textItemsTMP[1].rectTransform.localPosition = new Vector3(0, item.textItemsTMP[1].rectTransform.localPosition.y, item.textItemsTMP[1].rectTransform.localPosition.z);
        }
    }

    public void PopulatePositiveAlert(InventoryItem item, string message)
    {
        // Uses the same header key as the negative alert and differs from it only by the checkmark
        // sprite.
        item.textItemsTMP[0].text = Assets.SimpleLocalization.LocalizationManager.Localize("_NegativeAlertNotification");
        item.imagesItems[0].sprite = UIStyle.Instance.GetSprite(UISprites.Checkmark);

        item.textItemsTMP[1].text = Assets.SimpleLocalization.LocalizationHelper.TryToLocalize(message);

        if (item.textItemsTMP[1].text.Length >= rightTextLimit)
        {
            StartCoroutine(ScrollTextBoxHorizontally(item.textItemsTMP[1]));
        }
        else
        {
            item.textItemsTMP[1].rectTransform.localPosition = new Vector3(0, item.textItemsTMP[1].rectTransform.localPosition.y, item.textItemsTMP[1].rectTransform.localPosition.z);
        }
    }

    public void PopulateThreatAlert(InventoryItem item, string message)
    {
        // Writes the message as given into slot 0, with no localisation and no scrolling.
        item.textItemsTMP[0].text = message;
    }

    IEnumerator ScrollTextBoxHorizontally(TextMeshProUGUI notification)
    {
        // Waits for the next fixed update before reading sizeDelta and the current y and z.
        yield return new WaitForFixedUpdate();
        // The text travels from half its width right of centre to half its width left, keeping y
        // and z.
        Vector3 startingPos = new Vector3(notification.rectTransform.sizeDelta.x / 2, notification.transform.localPosition.y, notification.transform.localPosition.z);                
        Vector3 finalPos = new Vector3(-(notification.rectTransform.sizeDelta.x / 2), notification.transform.localPosition.y, notification.transform.localPosition.z);
        notification.transform.localPosition = startingPos;
        yield return new WaitForSecondsRealtime(1.5f);
        // Progress per iteration: with a 400-unit width and a fixedDeltaTime of 0.02, step = 25 /
        // 400 * 0.02 = 0.00125, so t passes 1 after about 800 iterations; each 0.00125-second
        // real-time wait lasts at least a frame, so the pace follows the frame rate.
        float step =  25f / (startingPos - finalPos).magnitude * Time.fixedDeltaTime;
        float t = 0;

        while(t <= 1.0f)
        {
            t += step;
            // Lerp clamps t to 1, so the last step, which overshoots, still lands exactly on
            // finalPos.
            notification.transform.localPosition = Vector3.Lerp(startingPos, finalPos, t); 
            yield return new WaitForSecondsRealtime(step);
        }
        notification.transform.localPosition = finalPos;
        yield return new WaitForSecondsRealtime(1.5f);
        // Starts a fresh pass after the pause, so scrolling repeats until this component's
        // coroutines are stopped or its object is disabled.
        StartCoroutine(ScrollTextBoxHorizontally(notification));
    }
}
