/*
 * Completes once the resource manager's lit list holds a resource of taskResourceType whose
 * large-deposit flag equals islargeResource. The list is checked on entry and then on each later
 * addition.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LitTaskBase : EventTaskBase
{
    public ResourceType taskResourceType;
    public bool islargeResource;

    public override void TaskEnter()
    {
        // Both fields must match, so a lit small deposit does not satisfy a task set for a large
        // one.
        if(SceneReferenceController.SR.resourceManager.litResources.FirstOrDefault(x => x.resourceType == taskResourceType && x.isLargeResourceDeposit == islargeResource) != null)
        {
            TaskComplete();
            return;
        }

        SceneReferenceController.SR.resourceManager.litResources.CollectionChanged += LitResourceCheck;
    }

    public void LitResourceCheck(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
    {
        var newItems = args.NewItems;
        // Only added items are checked; removals give null NewItems and are ignored.
        if (newItems != null)
        {
            for (var i = 0; i < newItems.Count; i++)
            {
                var newResource = (Resource)newItems[i];
                if (newResource.resourceType == taskResourceType && newResource.isLargeResourceDeposit == islargeResource)
                {
                    TaskComplete();
                    return;
                }
            }
        }
    }

    public override void TaskComplete()
    {
        base.TaskComplete();
        SceneReferenceController.SR.resourceManager.litResources.CollectionChanged -= LitResourceCheck;
    }
}
