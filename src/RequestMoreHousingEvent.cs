/*
 * Sets up this objective's single living-quarters construction task. It derives the building
 * target from the crew count and localizes the task description and choice text with it.
 */
using UnityEngine;

public class RequestMoreHousingEvent : ObjectiveEventBase
{
    [SerializeField]
    private float livingQuartersGoalMultiplier = 1.2f; // The user will have to set this

    [SerializeField]
    [Header("Task")]
    private string housingTaskText;

    [SerializeField]
    private ResidentialModuleBuildingTask livingQuartersTask;

    public void SetUpDynamicObjectiveTask()
    {

        // Integer division: 14 crew gives 3, and 3 crew gives 0.
        int livingQuartersGoal = SceneReferenceController.SR.crewManager.allCrew.Count / 4;
        // The cast truncates. With multiplier 1.2, 3 becomes 3.6 and stays 3, while 20 crew (5)
        // becomes exactly 6.
        livingQuartersGoal = (int)(livingQuartersGoal * livingQuartersGoalMultiplier);
        // The target is at least 1, so small crews still get one building to construct.
        livingQuartersGoal = livingQuartersGoal < 1 ? 1 : livingQuartersGoal;

        ConstructionTaskBase housingGoalTask = (ConstructionTaskBase)SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(livingQuartersTask);
        housingGoalTask.targetNumberOfBuildings = livingQuartersGoal;
        housingGoalTask.shortDescriptionKey = Assets.SimpleLocalization.LocalizationManager.Localize(housingGoalTask.shortDescriptionKey, livingQuartersGoal.ToString());
        eventActivateMessage.choiceTextList.Clear();
        eventActivateMessage.choiceTextList.Add(Assets.SimpleLocalization.LocalizationManager.Localize(housingTaskText, livingQuartersGoal.ToString()));

        // Clearing first leaves the objective with exactly this one task.
        allObjectiveTasks.Clear();

        allObjectiveTasks.Add(housingGoalTask);
    }
}
