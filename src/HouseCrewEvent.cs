using UnityEngine;

public class HouseCrewEvent : ObjectiveEventBase
{
    #region Public Methods

    /// <summary>
    /// The success message is sent only when every task is complete.
    /// </summary>
    public override void ActivateOutcome()
    {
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

        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(objectiveSuccessOutcomeMessage, null);
        base.ActivateOutcome(true);
    }

    #endregion
}
