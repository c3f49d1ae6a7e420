/*
 * An objective that succeeds once the sonar tower manager has scanned a point of interest of the
 * target category. ActivateEvent first checks points already scanned. If none match, it subscribes
 * DiscoveryCheck to the collection's change notifications. The ActivateOutcome override sends the
 * success message and unsubscribes before running the base outcome.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using UnityEngine;

public class PointOfInterrestDiscoveryEvent : ObjectiveEventBase
{
    public PointOfInterestCategory targetPointOfInterestReturnType;

    public override void ActivateEvent()
    {
        PointOfInterest desiredPointOfInterest = SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest?.FirstOrDefault(x => x.pointOfInterestCategory == targetPointOfInterestReturnType);

        if (desiredPointOfInterest != null)
        {
            // A match found at activation calls the base outcome directly, so the override's
            // success message and unsubscribe are skipped.
            base.ActivateOutcome();
        }
        else
        {
            SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.CollectionChanged += DiscoveryCheck;
        }
    }

    public override void ActivateOutcome()
    {
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(objectiveSuccessOutcomeMessage);
        SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.CollectionChanged -= DiscoveryCheck;
        base.ActivateOutcome();
    }

    public void DiscoveryCheck(object sender, NotifyCollectionChangedEventArgs args)
    {
        IList list = args.NewItems;
        // NewItems is null for notifications that add nothing, such as removals or resets, so
        // those are ignored.
        if (list == null)
        {
            return;
        }
        for (var i = 0; i < list.Count; i++)
        {
            PointOfInterest currentDiscoveredPointOfInterest = (PointOfInterest)list[i];
            // Each newly added point of the target category triggers ActivateOutcome.
            if (currentDiscoveredPointOfInterest.pointOfInterestCategory == targetPointOfInterestReturnType)
            {
                ActivateOutcome();
            }
        }
    }
}
