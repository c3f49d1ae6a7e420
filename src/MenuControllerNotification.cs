/*
 * Shows general notifications by taking a pooled "Notification" object and placing it under
 * notificationContentParent at zero anchored position with the parent's scale. It fills the object
 * according to the outcome type, then rebuilds the parent layout so stacked notifications
 * reposition immediately. Separate methods show and hide the autosave icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuControllerNotification : MonoBehaviour
{
    public GameObject notificationContentParent;
    public RectTransform notificationContentParentRect;
    public NotificationUIItem notificationUIItem;
    public SimpleObjectPooler notificationPool;
    public GameObject AutoSaveIcon;


    public void AlertPanel(object o, OutcomePanels notificationType)
    {
        // Returns with an error if the pool yields no object, so no notification appears.
        GameObject notification = notificationPool.GetPooledObject("Notification", Vector3.zero, notificationContentParent.transform.rotation, notificationContentParent.transform);

        if (notification == null)
        {
            Debug.LogError("Couldn't return pooled notification gameobject");
            return;
        }

        NotificationUIItem notificationUIItem = notification.GetComponent<NotificationUIItem>();
        notificationUIItem.rect.anchoredPosition3D = Vector3.zero;
        notificationUIItem.transform.localScale = notificationContentParent.transform.localScale;
        
        notificationUIItem.SetPool(notificationPool);

        // ThreatAttacking uses its own alert, and o is ignored in that case. Every other type is
        // filled from o.
        if (notificationType == OutcomePanels.ThreatAttacking)
        {
            notificationUIItem.ThreatAttackingAlert();
        }
        else
        {
            notificationUIItem.PopulateNotification(o, notificationType);
        }

        // Play audio / visual cue
        if(notificationType == OutcomePanels.Invalid)
        {
            SceneReferenceController.SR.gameAudioController.invalidBuildingPlacementAudio.Play();
        }

        RebuildUI();
    }

    public void ActivateAutoSaveIcon()
    {
        AutoSaveIcon.gameObject.SetActive(true);
    }

    public void RebuildUI()
    {
        LayoutRebuilder.ForceRebuildLayoutImmediate(notificationContentParentRect);
    }

    public void DeactivateAutoSaveIcon()
    {
        AutoSaveIcon.gameObject.SetActive(false);
    }
}
