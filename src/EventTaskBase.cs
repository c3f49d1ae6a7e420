/*
 * Holds the shared state and completion flow for objective tasks. Subclasses hook game events in
 * TaskEnter and call TaskComplete, which marks the task done and refreshes the objective UI. It
 * then plays the task sound, or, once every sibling task in parentObjective is done, plays the
 * objective sound and activates the objective's outcome after a real-time delay. Only the
 * completion flag is saved and restored.
 */
using System.Collections;
using UnityEngine;

public class EventTaskBase : ScriptableObject, ISaveable
{
    public int eventTaskID = 0;

    public ObjectiveEventBase parentObjective;

    public string shortDescriptionKey;

    public int trackedCurrentAmount;
    public int trackedRequiredAmount;

    private bool isTaskComplete = false;

    public bool isLoaded;

    public bool IsTaskComplete
    {
        get
        {
            return isTaskComplete;
        }
        set
        {
            // Any change of the flag, in either direction, hides this task's tutorial.
            if (value != isTaskComplete)
            {
                SceneReferenceController.SR.menuController.menuControllerTutorial.SetActiveTaskTutorial(this, false);
            }

            isTaskComplete = value;
        }
    }

    public virtual void TaskComplete()
    {
        // Set before the sibling loop so that this task itself counts as complete there.
        IsTaskComplete = true;
        trackedCurrentAmount = trackedRequiredAmount;

        SceneReferenceController.SR.menuController.menuControllerObjective.UpdateObjectiveTrackedInfo(parentObjective);
        SceneReferenceController.SR.menuController.menuControllerObjective.UpdateEventTaskUI(parentObjective);

        // Example: with three tasks, two already done, the third's call finds none incomplete and
        // falls through to the objective sound.
        for (int i = 0; i < parentObjective.allObjectiveTasks.Count; i++)
        {
            if (!parentObjective.allObjectiveTasks[i].IsTaskComplete)
            {
                SceneReferenceController.SR.gameAudioController.ObjectiveTaskCompleteAudio.Play();
                return;
            }
        }

        SceneReferenceController.SR.gameAudioController.ObjectiveCompleteAudio.Play();
        // Started on the event manager because a ScriptableObject has no StartCoroutine. The
        // outcome fires after 3 real-time seconds, unaffected by time scale.
        SceneReferenceController.SR.eventManager.StartCoroutine(DelayActivateOutcome(parentObjective, 3f));
        
    }

    public IEnumerator DelayActivateOutcome(ObjectiveEventBase objectiveEventBase, float t)
    {
        yield return new WaitForSecondsRealtime(t);
        objectiveEventBase.ActivateOutcome(true);
    }

    public virtual void TaskCheck() { }

    public virtual void ActivateTutorial()
    {
        SceneReferenceController.SR.menuController.menuControllerTutorial.SetActiveTaskTutorial(this, true);
    }

    public virtual void DeactivateTutorial()
    {
        SceneReferenceController.SR.menuController.menuControllerTutorial.SetActiveTaskTutorial(this, false);
    }
    public virtual void TaskEnter() { }
    public virtual void TaskExit() { }

    [System.Serializable]
    public struct SaveEntityData
    {
        public bool isTaskComplete;
    }

    public object SaveData()
    {
        SaveEntityData saveData = new SaveEntityData()
        {
            isTaskComplete = IsTaskComplete
        };
        return saveData;
    }

    public void LoadData(object loadData)
    {
        SaveEntityData saveData = (SaveEntityData)loadData;
        // isLoaded lets subclasses tell a restored task from a fresh one. Setting the flag through
        // the property also hides the tutorial if the value changes.
        isLoaded = true;
        IsTaskComplete = saveData.isTaskComplete;
    }
}
