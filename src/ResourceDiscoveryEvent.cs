/*
 * An objective that succeeds once the sonar tower manager has scanned a resource of the target
 * type. ActivateEvent checks resources already scanned, and otherwise subscribes DiscoveryCheck to
 * the collection's change notifications. The ActivateOutcome override then sends the success
 * message and unsubscribes before running the base outcome.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using UnityEngine;

public class ResourceDiscoveryEvent : ObjectiveEventBase
{
    public ResourceType targetResourceType;

    public override void ActivateEvent()
    {
        Resource desiredResource = SceneReferenceController.SR.sonarTowerManager.scannedResources?.FirstOrDefault(x => x.resourceType == targetResourceType);

        if(desiredResource != null)
        {
            // An immediate match calls the base outcome directly, skipping the override's success
            // message and unsubscribe.
            base.ActivateOutcome();
        }
        else
        {
            SceneReferenceController.SR.sonarTowerManager.scannedResources.CollectionChanged += DiscoveryCheck;
        }
    }

    public override void ActivateOutcome()
    {
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(objectiveSuccessOutcomeMessage);
        SceneReferenceController.SR.sonarTowerManager.scannedResources.CollectionChanged -= DiscoveryCheck;
        base.ActivateOutcome();
    }

    public void DiscoveryCheck(object sender, NotifyCollectionChangedEventArgs args)
    {
        // NewItems is null for notifications that add nothing, such as removals or resets, so
        // those are ignored.
        IList list = args.NewItems;
        if (list == null)
        {
            return;
        }
        for (var i = 0; i < list.Count; i++)
        {
            Resource foundResource = (Resource)list[i];
            // Each newly added resource of the target type triggers ActivateOutcome.
            if(foundResource.resourceType == targetResourceType)
            {   
                ActivateOutcome();
            }
        }
    }
}
