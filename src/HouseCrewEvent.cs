using UnityEngine;

public class HouseCrewEvent : ObjectiveEventBase
{
    #region Public Methods

    /// <summary>
    /// The success message is always sent, even when the outcome passes false.
    /// </summary>
    public override void ActivateOutcome()
    {
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(objectiveSuccessOutcomeMessage, null);

        //check if the tasks are all complete then call OutCome
        for (int i = 0; i < allObjectiveTasks.Count; i++)
        {
            // A single unfinished task is enough to send the outcome as false.
            if (!allObjectiveTasks[i].IsTaskComplete)
            {
                base.ActivateOutcome(false);
                return;
            }
        }

        base.ActivateOutcome(true);
    }

    #endregion
}
