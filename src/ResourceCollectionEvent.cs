/*
 * Compares one stored resource amount with resourceCapacity on each change to the resource list
 * and fires the outcome once.
 */
using UnityEngine;
using System.Collections.Specialized;

public class ResourceCollectionEvent : ObjectiveEventBase
{
    [Header("Resource Properties")]
    public ResourceCapacity resourceCapacity;

    public void ResourceObjectiveCheck(object sender, NotifyCollectionChangedEventArgs args)
    {
        // The resource type is cast to an index into allResources; with an amount of 50, a stored
        // 49 waits and 50 fires.
        if (SceneReferenceController.SR.resourceController.allResources[(int)resourceCapacity.resourceType] >= resourceCapacity.amount)
        {
            // Detaching before ActivateOutcome keeps later changes from firing the outcome again.
            SceneReferenceController.SR.resourceController.allResources.CollectionChanged -= ResourceObjectiveCheck;
            ActivateOutcome();
        }
    }
    public void CopyResourceObjectiveInfo(object obj)
    {
        ResourceCollectionEvent resourceCollectionObj = (ResourceCollectionEvent)obj;
        resourceCapacity = resourceCollectionObj.resourceCapacity;
    }
}
