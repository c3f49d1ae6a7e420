/*
 * Adds or removes research data by the signed outcomeAmount. IsRequirementsMet blocks a negative
 * amount that the player cannot pay and swaps the availability text to the failure message; zero
 * or positive amounts always pass.
 */
using Assets.SimpleLocalization;
using UnityEngine;

[CreateAssetMenu(menuName = "Event Outcome/Event Outcome: Add Research Data")]
public class ResearchDataOutcome : EventOutcome
{
    public override bool IsRequirementsMet()
    {
        optionAvailabilityText = LocalizationManager.Localize("_IsSelectableOutcomes");

        if (outcomeAmount < 0)
        {
            // A cost is compared as a positive number: with outcomeAmount -30, the option needs at
            // least 30 research data.
            if (SceneReferenceController.SR.techTreeController.TotalResearchData >= outcomeAmount * -1)
            {
                return true;
            }
            else
            {
                optionAvailabilityText = LocalizationManager.Localize("_FailedRequirementDefaultText");
                return false;
            }
        }

        return true;
    }

    public override void TriggerOutcome(string eventName)
    {
        isResearchOutcome = true;

        defaultSpriteForMissionRewards = SceneReferenceController.SR.menuController.menuControllerToolTip.sciencePointSprite;

        // Only the description depends on the sign; the signed amount itself goes to
        // AddResearchData.
        if (outcomeAmount >= 0)
        {
            outcomeDescription = LocalizationManager.Localize("_ResearchDataMissionReward");
        }
        else
        {
            outcomeDescription = LocalizationManager.Localize("_ResearchDataNegativeMissionReward");
        }

        SceneReferenceController.SR.techTreeController.AddResearchData(outcomeAmount);
    }
}
