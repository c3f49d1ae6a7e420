/*
 * Writes one EventOutcome into an InventoryItem row: OutcomeStyleUpdates fills description, signed
 * amount and sprite, while PopulateResearchOutcome writes only the signed amount into slot 0.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OutcomesChanges : MonoBehaviour
{
    public void OutcomeStyleUpdates(InventoryItem outcome, EventOutcome decisionOutcomes)
    {
        outcome.textItemsTMP[0].text = Assets.SimpleLocalization.LocalizationHelper.TryToLocalize(decisionOutcomes.outcomeDescription);

        // Only positive amounts get an explicit plus: 5 shows as "+5", -3 as "-3" and 0 as "0".
        if (decisionOutcomes.outcomeAmount > 0)
        {
            outcome.textItemsTMP[1].text = string.Format("+{0}", decisionOutcomes.outcomeAmount);
        }
        else
        {
            outcome.textItemsTMP[1].text = string.Format("{0}", decisionOutcomes.outcomeAmount);
        }
        outcome.imagesItems[1].sprite = decisionOutcomes.defaultSpriteForMissionRewards;
    }

    public void PopulateResearchOutcome(InventoryItem item, EventOutcome eventOutcome)
    {
        if (eventOutcome.outcomeAmount > 0)
        {
            item.textItemsTMP[0].text = "+" + eventOutcome.outcomeAmount.ToString();
        }
        else
        {
            item.textItemsTMP[0].text = eventOutcome.outcomeAmount.ToString();
        }
    }
}
