/*
 * Objective event that refreshes the objective task UI and starts the objective when activated;
 * its outcome delivers the success message to the messaging system before the base outcome runs.
 */
using UnityEngine;
using Assets.SimpleLocalization;

public class ConstructVehicle : ObjectiveEventBase
{
    #region Private Fields

    SubmarineType submarineType;

    #endregion

    #region Public Methods

    public override void ActivateEvent()
    {
        SceneReferenceController.SR.menuController.menuControllerObjective.UpdateEventTaskUI(this);
        StartObjective();
    }

    public override void ActivateOutcome()
    {
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(objectiveSuccessOutcomeMessage,null);
        base.ActivateOutcome();
    }

   
    #endregion
}
