/*
 * Sets the injury description and population sprite, then injures exactly outcomeAmount crew.
 */
using Assets.SimpleLocalization;
using UnityEngine;

[CreateAssetMenu(menuName = "Event Outcome/Event Outcome: Injure Crew")]
public class InjureCrewOutcome : EventOutcome
{
    public override void TriggerOutcome(string eventName)
    {
        outcomeDescription = LocalizationManager.Localize("_InjuredCrewReward");
        defaultSpriteForMissionRewards = SceneReferenceController.SR.menuController.menuControllerToolTip.populationInfoSprite;
        SceneReferenceController.SR.crewManager.InjureCrew(outcomeAmount);
    }

}
