/*
 * Shows one pooled mission-reward card: PopulateNotification or PopulateIgnoreAlert fills and lays
 * out the card, then starts a real-time timer that hands the GameObject back to the pooler under
 * the key "MissionReward". Outcome rows are hidden first and only the rows for the outcomes passed
 * in are turned back on, with OutcomesChanges writing their contents. Hovering stops the timer and
 * leaving restarts it with a shorter delay. A pooler must be set through SetUpPool, because with a
 * null pooler every return does nothing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Assets.SimpleLocalization;

public class MissionRewardUiItem : MonoBehaviour
{
    [SerializeField]
    OutcomesChanges outcomesChanges;

    public RectTransform position;

    /// <summary>
    /// Paired by index with outcomeInventoryItem, so entry i in both lists must belong to the same
    /// row, and both need at least as many entries as the longest outcomes list passed in.
    /// </summary>
    public List<GameObject> outcomesGameObjects;
    public List<InventoryItem> outcomeInventoryItem;
    SimpleObjectPooler pooler;

    [SerializeField]
    [Header("Header Panel")]
    InventoryItem headerPanel;

    [Header("Research Outcome")]
    public GameObject researchReward;

    [SerializeField]
    InventoryItem researchOutcomeInventory;

    [SerializeField]
    [Header("Expedition Outcome")]
    GameObject expeditionReward;
    [SerializeField]
    InventoryItem expeditionInventory;

    public RectTransform[] layoutGroups;

    [Header("Highlights")]
    [SerializeField]
    Image parentImage;
    /// <summary>
    /// Index 0 is the resting colour and index 1 the hover colour, so at least two entries are
    /// needed.
    /// </summary>
    [SerializeField]
    Color[] highlightColours;

    public void PopulateNotification(object item, List<EventOutcome> outcomes = null)
    {
        // Clears rows left visible by the previous use of this instance so only this call's
        // outcomes show.
        DeactivateOutcomes();

        // Objective events get a turquoise header and other EventBase items a green one; an item
        // matching neither keeps its old header but still gets the layout rebuild and timed
        // return.
        if (item is ObjectiveEventBase)
        {
            ObjectiveEventBase notificationItem = (ObjectiveEventBase)item;
            headerPanel.textItemsTMP[0].text = LocalizationManager.Localize(notificationItem.eventActivateMessage.messageHeaderTextKey, notificationItem.eventActivateMessage.messageHeaderTextValuesForInjection);
            headerPanel.imagesItems[0].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
            headerPanel.imagesItems[1].sprite = UIStyle.Instance.GetSprite(UISprites.MainObjective);
            headerPanel.imagesItems[3].color = UIStyle.Instance.GetColour(UIColours.Turquoise);
            if (outcomes != null)
            {
                for (int i = 0; i < outcomes.Count; i++)
                {
                    if (outcomes[i].isResearchOutcome)
                    {
                        researchReward.SetActive(true);
                        outcomesChanges.PopulateResearchOutcome(researchOutcomeInventory, outcomes[i]);
                    }
                    else
                    {
                        // The row follows the outcome's position, so a research outcome at
                        // position 1 leaves row 1 hidden and the next outcome uses row 2; several
                        // research outcomes all rewrite the one research row, and the last one
                        // wins.
                        outcomesGameObjects[i].SetActive(true);
                        outcomesChanges.OutcomeStyleUpdates(outcomeInventoryItem[i], outcomes[i]);
                    }

                }
            }
        }
        else if (item is EventBase)
        {
            EventBase notificationItem = (EventBase)item;
            headerPanel.textItemsTMP[0].text = LocalizationManager.Localize(notificationItem.eventActivateMessage.messageHeaderTextKey, notificationItem.eventActivateMessage.messageHeaderTextValuesForInjection);
            

            headerPanel.imagesItems[0].color = UIStyle.Instance.GetColour(UIColours.Green);
            headerPanel.imagesItems[1].sprite = UIStyle.Instance.GetSprite(UISprites.EmergentEvent);
            headerPanel.imagesItems[3].color = UIStyle.Instance.GetColour(UIColours.Green);
            if(outcomes != null)
            {
                for (int i = 0; i < outcomes.Count; i++)
                {
                    if (outcomes[i].isResearchOutcome)
                    {
                        researchReward.SetActive(true);
                        outcomesChanges.PopulateResearchOutcome(researchOutcomeInventory, outcomes[i]);
                    }
                    else
                    {
                        outcomesGameObjects[i].SetActive(true);
                        outcomesChanges.OutcomeStyleUpdates(outcomeInventoryItem[i], outcomes[i]);
                    }

                }

            }
        }
        RebuildUILayouts();
        // Returns the card to the pool after 8 seconds of real time unless hovering or
        // DestroyNotification stops the timer first.
        StartCoroutine(DestroyNotification(8f));
    }

    public void PopulateIgnoreAlert()
    {
        DeactivateOutcomes();
        researchReward.SetActive(false);
        RebuildUILayouts();

        //Fix for notifications spacing glitch
        LayoutRebuilder.ForceRebuildLayoutImmediate(SceneReferenceController.SR.menuController.menuControllerMissionRewards.notificationContentParentRect);
        StartCoroutine(DestroyNotification(6f));
    }

    public void DeactivateOutcomes()
    {
        for (int i = 0; i < outcomesGameObjects.Count; i++)
        {
            outcomesGameObjects[i].SetActive(false);
        }
        researchReward.SetActive(false);
    }

    public void SetUpPool(SimpleObjectPooler _pooler)
    {
        pooler = _pooler;

    }

    public IEnumerator DestroyNotification(float timeToPool = 6)
    {
        // Real-time wait ignores Time.timeScale, so the card still leaves while the game is
        // paused.
        yield return new WaitForSecondsRealtime(timeToPool);
        pooler?.ReturnObjectToPool("MissionReward", this.gameObject);
    }

    public void DestroyNotification()
    {
        // Stops the pending timed return so it cannot fire later, after this instance has been
        // taken from the pool again.
        StopAllCoroutines();
        pooler?.ReturnObjectToPool("MissionReward", this.gameObject);
    }

    public void CloseNotification()
    {
        pooler?.ReturnObjectToPool("MissionReward", this.gameObject);
    }

    public void OnHoverEnter()
    {
        parentImage.color = highlightColours[1];
        StopAllCoroutines();
    }

    public void OnHoverExit()
    {
        parentImage.color = highlightColours[0];
        // Restarts the countdown at 3 seconds, however much of the original 8 or 6 had already
        // passed.
        StartCoroutine(DestroyNotification(3));
    }
    
    public void RebuildUILayouts()
    {
        for (int i = 0; i < layoutGroups.Length; i++)
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroups[i]);
        }
    }
}
