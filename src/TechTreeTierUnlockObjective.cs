/*
 * Runs the base parameterless outcome first, then posts the success message.
 */
using UnityEngine;

public class TechTreeTierUnlockObjective : ObjectiveEventBase
{
    public override void ActivateOutcome()
    {
        base.ActivateOutcome();
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(objectiveSuccessOutcomeMessage);
    }
}
