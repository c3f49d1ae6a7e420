using Assets.SimpleLocalization;
using System.Linq;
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
        var crewToKill = targetBuilding.allWorkplaceCrew.ToArray();

        for (int i = 0; i < numberOfCrewToKillSafe; i++)
        {
            // Works on a snapshot of the crew, so removals during the loop do not skip anyone and
            // a building with fewer crew than requested loses all of them.
            if (i < crewToKill.Length)
            {
                SceneReferenceController.SR.crewManager.crewDeathManager.KillCrew(crewToKill[i], CrewDeathType.Decision, true);
            }
        }
    }
}
