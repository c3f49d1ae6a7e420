/*
 * Builds this objective's single task from a timer task template: it sets the required day count
 * and localizes the task description and choice text with it.
 */
using UnityEngine;

public class RequestLessDeathsEvent : ObjectiveEventBase
{
    [SerializeField]
    [Header ("Task")]
    private string deathTimerTaskText;

    [SerializeField]
    private TimerTaskBase deathTimerTask;

    [SerializeField]
    private int numberOfDaysRequired;


    public void SetUpDynamicObjectiveTask()
    {
        // The template is passed through CreateCopyScriptableObject, and only the returned object
        // is edited.
        TimerTaskBase temp = (TimerTaskBase)SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(deathTimerTask);
        
        temp.targetNumberOfDays = numberOfDaysRequired;


        // The description key is replaced by its localized string, with the day count as the
        // injected value.
        temp.shortDescriptionKey = Assets.SimpleLocalization.LocalizationManager.Localize(temp.shortDescriptionKey, numberOfDaysRequired.ToString());

        eventActivateMessage.choiceTextList.Clear();
        eventActivateMessage.choiceTextList.Add(Assets.SimpleLocalization.LocalizationManager.Localize(deathTimerTaskText, numberOfDaysRequired.ToString()));

        // Clearing first leaves the objective with exactly this one task.
        allObjectiveTasks.Clear();

        allObjectiveTasks.Add(temp);
    }
}
