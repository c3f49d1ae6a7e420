using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;

//This is the class that encapsulates specific event logic like decision effects and outcome calculations
public class SicknessOutbreakEvent : EmergentEvent
{
    [Header("Event Specific Properties")]
    [SerializeField]
    public int sickCrewAmount = 0;

    public override void ActivateEvent()
    {
        if (SceneReferenceController.SR.crewManager.allCrew.Count <= (sickCrewAmount * 2))
        {
            ActivateOutcome();
            return;
        }

        System.Random rnd = new System.Random();

        List<Crew> validCrew = SceneReferenceController.SR.crewManager.allCrew.Where(x => x.IsCrewMemberIncapacitated == false).ToList();
        if(validCrew.Count < sickCrewAmount)
        {
            ActivateOutcome();
            return;
        }
        // Shuffling with random keys picks sickCrewAmount crew who are not incapacitated.
        validCrew = validCrew.OrderBy(x => rnd.Next()).Take(sickCrewAmount).ToList();

        for (int i = 0; i < validCrew.Count; i++)
        {
            validCrew[i].vitalValues.TryGetValue(CrewVitalTypes.SicknessDamage, out VitalInstance sicknessVital);
            // Sickness is set exactly at the incapacitation threshold.
            sicknessVital.currentValue = SceneReferenceController.SR.crewManager.crewIncapacitatedHealthThreshold;
        }
    }
}
