/*
 * Activation adds the first point of interest of type DestroyedCentralHub to the sonar tower's
 * scanned list; the outcome sends the success message, then runs the base outcome.
 */
using System.Linq;
using UnityEngine;

public class DistressSignalEvent : ObjectiveEventBase
{
    #region Public Methods
    public override void ActivateEvent()
    {
        SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.Add(SceneReferenceController.SR.pointOfInterestController.pointsOfInterest.FirstOrDefault(x => x.pointOfInterestType == PointOfInterestTypes.DestroyedCentralHub));


    }
    public override void ActivateOutcome()
    {
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(objectiveSuccessOutcomeMessage, null);

        base.ActivateOutcome();
    }

    #endregion
}
