/*
 * Base for objectives built from a list of tasks. Activation refreshes the objective UI and enters
 * each task after starting its tutorial; outcomes mark the event complete and then run either the
 * success outcomes, message and reward alert, or the failure message and outcomes.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectiveEventBase : EventBase
{
    [Header("Objective Messages")]
    public TrackedObjectiveInfo trackedObjectiveInfo;

    public MessageObject objectiveSuccessOutcomeMessage;
    public MessageObject objectiveFailureOutcomeMessage;

    [Header("Objective Tasks")]
    public List<EventTaskBase> allObjectiveTasks = new List<EventTaskBase>();

    [Header("Objective Outcome")]
    public List<EventOutcome> successEventOutcomes;
    public List<EventOutcome> failureEventOutcomes;

    [Header("Auto Completeing Objectives")]
    public bool autoCompleteObjective;

    public override void ActivateEvent()
    {
        base.ActivateEvent();

        SceneReferenceController.SR.menuController.menuControllerObjective.UpdateEventTaskUI(this);

        // Tasks are entered in list order, and a task may complete inside its own TaskEnter.
        for (int i = 0; i < allObjectiveTasks.Count; i++)
        {            
            allObjectiveTasks[i].ActivateTutorial();
            allObjectiveTasks[i].TaskEnter();
        }
    }

    public override void ActivateOutcome(bool isSuccessfulEvent)
    {
        //Event is complete when the outcome triggers
        EventComplete();

        if (isSuccessfulEvent)
        {
            for (int i = 0; i < successEventOutcomes.Count; i++)
            {
                // Each success outcome receives the activation message's header key.
                successEventOutcomes[i].TriggerOutcome(eventActivateMessage.messageHeaderTextKey);
            }
            if (objectiveSuccessOutcomeMessage != null)
            {
                SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(objectiveSuccessOutcomeMessage);
            }
            // The reward alert carries the outcome list only when there are success outcomes.
            if (successEventOutcomes.Count > 0)
            {
                SceneReferenceController.SR.menuController.menuControllerMissionRewards.MissionRewardAlert(this, 6, true, successEventOutcomes);
            }
            else
            {
                SceneReferenceController.SR.menuController.menuControllerMissionRewards.MissionRewardAlert(this, 6, true);
            }
        }
        else
        {
            // On failure the message is posted before the outcomes run, the reverse of the success
            // order, and no reward alert is shown.
            if (objectiveFailureOutcomeMessage != null)
            {
                SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(objectiveFailureOutcomeMessage);
            }

            for (int i = 0; i < failureEventOutcomes.Count; i++)
            {
                failureEventOutcomes[i].TriggerOutcome(eventActivateMessage.messageHeaderTextKey);
            }
        }
    }

    public override void SkipEvent()
    {
        // Skipping completes every task directly without entering it, and does not call
        // ActivateOutcome.
        for (int i = 0; i < allObjectiveTasks.Count; i++)
        {
            allObjectiveTasks[i].TaskComplete();
        }
    }

    /// <summary>
    /// Enters every task, then reports true if any task is still incomplete, false if all are
    /// complete or the list is empty.
    /// </summary>
    public bool StartObjective()
    {
        for (int i = 0; i < allObjectiveTasks.Count; i++)
        {
            allObjectiveTasks[i].ActivateTutorial();
            allObjectiveTasks[i].TaskEnter();
        }

        // Completion is read only after all tasks were entered, because tasks can finish during
        // TaskEnter.
        for (int i = 0; i < allObjectiveTasks.Count; i++)
        {
            if (!allObjectiveTasks[i].IsTaskComplete)
            {
                return true;
            }
        }

        return false;
    }
}
/// <summary>
/// Serializable lets Unity show and save this as a nested field in the inspector.
/// </summary>
[System.Serializable]
public class TrackedObjectiveInfo
{
    public string objectiveHeader;
}
