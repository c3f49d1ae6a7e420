/*
 * Event task that completes once a resource's stock reaches stockpileAmount. It checks on entry
 * and on every change to the resource controller's collection. LowQualityFood is compared against
 * the total food count instead of its own slot. The handler is removed on completion or exit, so
 * later changes stop calling it.
 */
using System.Collections.Specialized;
using UnityEngine;

/// <summary>
/// Completes once the stock of a resource reaches stockpileAmount. Low-quality food counts all
/// food, as the food goals are set from the total food.
/// </summary>
public class ResourceStockpileTaskBase : EventTaskBase
{
    public int stockpileAmount;
    public ResourceType taskResourceType;

    public override void TaskEnter()
    {
        trackedRequiredAmount = stockpileAmount;
        SceneReferenceController.SR.resourceController.allResources.CollectionChanged += StockpileCheck;
        // Checked once on entry, since the stock may already be enough before anything changes.
        StockpileCheck(null, null);
    }

    public void StockpileCheck(object sender, NotifyCollectionChangedEventArgs args)
    {
        // Ignores changes that arrive after the task is complete.
        if (IsTaskComplete)
        {
            return;
        }

        ResourceController resourceController = SceneReferenceController.SR.resourceController;
        trackedCurrentAmount = taskResourceType == ResourceType.LowQualityFood
            ? resourceController.TotalFoodCount()
            : (int)resourceController.allResources[(int)taskResourceType];

        if (trackedCurrentAmount >= stockpileAmount)
        {
            TaskComplete();
        }
    }

    public override void TaskComplete()
    {
        SceneReferenceController.SR.resourceController.allResources.CollectionChanged -= StockpileCheck;
        base.TaskComplete();
    }

    public override void TaskExit()
    {
        SceneReferenceController.SR.resourceController.allResources.CollectionChanged -= StockpileCheck;
    }
}
