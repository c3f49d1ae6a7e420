/*
 * Applies a temporary change to crew relations when triggered, after setting the crew-relations
 * sprite and a localized description.
 */
using Assets.SimpleLocalization;
using UnityEngine;


[CreateAssetMenu(menuName = "Event Outcome/Event Outcome: Add or Remove Crew Relations")]
public class CrewRelationsOutcome : EventOutcome
{
    public float crewRelationsAmount;
    public float crewRelationsModifierDuration = 600f;

    public override void TriggerOutcome(string eventName)
    {
        defaultSpriteForMissionRewards = SceneReferenceController.SR.menuController.menuControllerToolTip.crewRelations;
        outcomeDescription = LocalizationManager.Localize("_CrewRelationsMissionReward");
        // The integer overload of Random.Range excludes its upper bound, so the last argument is
        // one of 10 to 49.
        SceneReferenceController.SR.crewRelationsManager.SetUpCrewRelationsAffector(crewRelationsAmount, crewRelationsModifierDuration, eventName, Random.Range(10, 50));
    }

}
