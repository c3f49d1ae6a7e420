/*
 * Adds crew when triggered. It sets the reward description and the population sprite, adds
 * outcomeAmount crew of crewTypeToAdd, and shows a positive alert built from the localized message
 * and that amount.
 */
using Assets.SimpleLocalization;
using UnityEngine;

[CreateAssetMenu(menuName = "Event Outcome/Event Outcome: Add Crew")]
public class AddCrewOutcome : EventOutcome
{
    public CrewSpecialistType crewTypeToAdd;

    public override void TriggerOutcome(string eventName)
    {
        outcomeDescription = LocalizationManager.Localize("_CrewResupplyReward");
        defaultSpriteForMissionRewards = SceneReferenceController.SR.menuController.menuControllerToolTip.populationInfoSprite;
        SceneReferenceController.SR.crewManager.AddCrew(outcomeAmount, crewTypeToAdd);
        SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(LocalizationManager.Localize("_AddCrewOutcomeMessageText", outcomeAmount), OutcomePanels.Positive);
    }
}
