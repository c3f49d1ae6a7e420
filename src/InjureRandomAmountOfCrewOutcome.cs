/*
 * Injures a random number of crew. The rolled count is written back into outcomeAmount, so
 * anything that later reads this outcome sees the actual number injured.
 */
using Assets.SimpleLocalization;
using UnityEngine;

[CreateAssetMenu(menuName = "Event Outcome/Event Outcome: Injure Random Amount of Crew")]
public class InjureRandomAmountOfCrewOutcome : EventOutcome
{
    [SerializeField] private int maxCrewToInjure = 3;
    [SerializeField] private int minCrewToInjure = 1;

    public override void TriggerOutcome(string eventName)
    {
        // The integer Random.Range excludes its max, hence the +1; with the defaults (1 and 3) the
        // roll is 1, 2 or 3.
        int randomNumber = Random.Range(minCrewToInjure, maxCrewToInjure + 1);     //returns a number between minCrewToInjure and maxCrewToInjure
        outcomeAmount = randomNumber;
        outcomeDescription = LocalizationManager.Localize("_InjuredCrewReward");
        SceneReferenceController.SR.crewManager.InjureCrew(outcomeAmount);
    }
}
