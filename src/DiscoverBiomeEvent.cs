/*
 * Objective event whose outcome first delivers the success message to the inbox, then runs the
 * base outcome.
 */
using UnityEngine;

public class DiscoverBiomeEvent : ObjectiveEventBase
{
    #region Public Methods

    public override void ActivateOutcome()
    {
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(objectiveSuccessOutcomeMessage, null);
        base.ActivateOutcome();
    }

    #endregion
}
