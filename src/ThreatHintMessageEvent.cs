/*
 * Writes a random crew member's first and last name into the message's header injection values,
 * then runs the event outcome.
 */
using UnityEngine;

public class ThreatHintMessageEvent : MessageEventBase
{
    #region Public Methods

    public override void ActivateEvent()
    {
        var randomCrew = SceneReferenceController.SR.crewManager.allCrew[Random.Range(0, SceneReferenceController.SR.crewManager.allCrew.Count)];

        message.messageHeaderTextValuesForInjection = new string[] { randomCrew.crewFirstName, randomCrew.crewLastName };

        ActivateOutcome();
    }

    #endregion
}
