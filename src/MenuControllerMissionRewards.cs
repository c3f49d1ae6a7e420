/*
 * Spawns mission-reward notifications from the inherited pool, under the shared content parent.
 * Both overloads take a pooled "MissionReward" object and reset its anchored position and scale to
 * the parent's. They then give it the pool and fill it, either as an ignore alert or from an item
 * with optional decision outcomes. Only the item overload forces a layout rebuild afterwards.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuControllerMissionRewards : MenuControllerNotification
{
    public MissionRewardUiItem missionRewardUiItem;

    // Ignore Alert
    public void MissionRewardAlert(bool isIgnored)
    {
        // If the pool returns nothing, an error is logged and the method returns early, before any
        // component access.
        GameObject notification = notificationPool.GetPooledObject("MissionReward", Vector3.zero, notificationContentParent.transform.rotation, notificationContentParent.transform);

        if (notification == null)
        {
            Debug.LogError("Couldn't return pooled notification Game Object");
            return;
        }

        MissionRewardUiItem missionRewardUiItem = notification.GetComponent<MissionRewardUiItem>();

        missionRewardUiItem.position.anchoredPosition3D = Vector3.zero;
        missionRewardUiItem.transform.localScale = notificationContentParent.transform.localScale;

        missionRewardUiItem.SetUpPool(notificationPool);
        missionRewardUiItem.PopulateIgnoreAlert();
    }

    public void MissionRewardAlert(object item, int timeToDestroy = 4, bool isAdditionalReward = false, List<EventOutcome> decisionOutcomes = null)
    {
        // Uses the same pooled prefab tag as the ignore-alert overload.
        GameObject notification = notificationPool.GetPooledObject("MissionReward", Vector3.zero, notificationContentParent.transform.rotation, notificationContentParent.transform);

        if (notification == null)
        {
            Debug.LogError("Couldn't return pooled notification Game Object");
            return;
        }

        MissionRewardUiItem missionRewardUiItem = notification.GetComponent<MissionRewardUiItem>();


        missionRewardUiItem.position.anchoredPosition3D = Vector3.zero;
        missionRewardUiItem.transform.localScale = notificationContentParent.transform.localScale;

        missionRewardUiItem.SetUpPool(notificationPool);
        missionRewardUiItem.PopulateNotification(item, decisionOutcomes);

        // Repositions the stacked notifications in the same frame.
        LayoutRebuilder.ForceRebuildLayoutImmediate(notificationContentParentRect);
    }

}
