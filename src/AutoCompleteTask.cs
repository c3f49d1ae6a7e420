/*
 * Completes as soon as it is entered. Before that, the Threat type reveals the threat and switches
 * the threat manager active in darkness, and the EndGame type declares the objective won; other
 * types only complete.
 */
using UnityEngine;

public class AutoCompleteTask : EventTaskBase
{
    public AutoCompleteTaskType autoCompleteTaskType;
    public override void TaskEnter()
    {
        if (autoCompleteTaskType == AutoCompleteTaskType.Threat)
        {
            SceneReferenceController.SR.threatManager.threatRevealed = true;
            SceneReferenceController.SR.threatManager.SetStateActive(12);
            SceneReferenceController.SR.threatManager.ActiveInDarkness = true;
        }
        else if (autoCompleteTaskType == AutoCompleteTaskType.EndGame)
        {
            SceneReferenceController.SR.objectiveController.ObjectiveWin();
        }
        TaskComplete();
    }

    public override void TaskComplete()
    {
        base.TaskComplete();
    }
}
