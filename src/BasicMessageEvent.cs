/*
 * Picks a random message from the anytime crew-relations bucket, writes a random crew member's
 * first and last name into its sender values, then runs the outcome.
 */
using UnityEngine;

public class BasicMessageEvent : MessageEventBase
{
    [Header("Petty Message Event Properties")]
    int rnd;

    public MessageBucketManager messageBucketManager;

    MessageBucket selectedMessageBucket;

    #region Public Methods

    public override void ActivateEvent()
    {

        selectedMessageBucket = messageBucketManager.anytimeCrewRelationsMessages;

        Crew randomCrew = SceneReferenceController.SR.crewManager.allCrew[Random.Range(0, SceneReferenceController.SR.crewManager.allCrew.Count)];

        rnd = Random.Range(0, selectedMessageBucket.messages.Count);

        // The names are written onto the bucket's own message object and stay there until a later
        // activation picks that message again.
        selectedMessageBucket.messages[rnd].messageSenderTextValuesForInjection = new string[] { randomCrew.crewFirstName, randomCrew.crewLastName };

        ActivateOutcome();
    }

    #endregion
}
