using Assets.SimpleLocalization;
using UnityEngine;

[CreateAssetMenu(menuName = "Event Outcome/Event Outcome: Kill Crew in Target Building")]
public class KillCrewInTargetBuildingOutcome : EventOutcome
{
    public BuildingModule targetBuilding;
    public int numberOfCrewToKill;

    public override void TriggerOutcome(string eventName)
    {
        if (targetBuilding == null)
        {
            return;
        }

        outcomeDescription = LocalizationManager.Localize("_KilledCrewReward");

        // Clamped to the crew count, so with 5 requested and 3 present the loop runs 3 times.
        int numberOfCrewToKillSafe = (numberOfCrewToKill <= targetBuilding.allWorkplaceCrew.Count) ? numberOfCrewToKill : targetBuilding.allWorkplaceCrew.Count;

        for (int i = 0; i < numberOfCrewToKillSafe; i++)
        {
            // Only true when at least as many crew are present as requested, so a building with
            // fewer crew loses no one.
            if (numberOfCrewToKill <= targetBuilding.allWorkplaceCrew.Count)
            {
                SceneReferenceController.SR.crewManager.crewDeathManager.KillCrew(targetBuilding.allWorkplaceCrew[i], CrewDeathType.Decision, true);
            }
        }
    }
}
