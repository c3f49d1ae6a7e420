/*
 * Checks that the crew count has reached a threshold, then fills the activation message with a
 * random crew member's name and the requested food amount.
 */
using UnityEngine;

public class BirthdayDecisionEvent : EmergentEvent
{
    [SerializeField] private int minNumberOfCrewForEvent = 12;

    [Header("Event Specific Properties")]
    [SerializeField] private int requestedNumberOfFood;

    public override bool EventSpecificConditionsMet()
    {
        // With the default threshold of 12, a crew of 12 or more qualifies.
        if (SceneReferenceController.SR.crewManager.allCrew.Count >= minNumberOfCrewForEvent)
        {
            return true;
        }
        else return false;
    }

    public override void ActivateEvent()
    {
        // The integer Random.Range excludes its maximum, so any crew index can be picked.
        Crew crewBirthday = SceneReferenceController.SR.crewManager.allCrew[Random.Range(0, SceneReferenceController.SR.crewManager.allCrew.Count)];

        // Injection order is first name, last name, then food amount.
        eventActivateMessage.messageBodyTextValuesForInjection = new string[] {crewBirthday.crewFirstName ,crewBirthday.crewLastName, requestedNumberOfFood.ToString() };
    }
}
