/*
 * Sets up this objective's single food stockpile task. The goal scales crew plus current food by a
 * multiplier and never falls below the crew count.
 */
using UnityEngine;

public class RequestMoreFoodEvent : ObjectiveEventBase
{
    [SerializeField]
    private float foodGoalMultiplier = 2f; // The user will have to set this

    [SerializeField]
    [Header("Task")]
    private string foodTaskText;

    [SerializeField]
    private ResourceStockpileTaskBase foodTask;

    public void SetUpDynamicObjectiveTask()
    {

        // For example, 10 crew and 15 food with multiplier 2 gives (10 + 15) × 2 = 50. The cast
        // truncates fractions.
        int foodGoal = (int)((SceneReferenceController.SR.crewManager.allCrew.Count + SceneReferenceController.SR.resourceController.TotalFood) * foodGoalMultiplier);

        // With multiplier 0.3 the same inputs give 7.5, truncated to 7, which is below 10 crew, so
        // the goal becomes 10.
        foodGoal = foodGoal < SceneReferenceController.SR.crewManager.allCrew.Count ? SceneReferenceController.SR.crewManager.allCrew.Count : foodGoal;

        ResourceStockpileTaskBase foodGoalTask = (ResourceStockpileTaskBase)SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(foodTask);
        foodGoalTask.stockpileAmount = foodGoal;
        // The description key is replaced by its localized string, with the goal injected.
        foodGoalTask.shortDescriptionKey = Assets.SimpleLocalization.LocalizationManager.Localize(foodGoalTask.shortDescriptionKey, foodGoal.ToString());
        eventActivateMessage.choiceTextList.Clear();
        eventActivateMessage.choiceTextList.Add(Assets.SimpleLocalization.LocalizationManager.Localize(foodTaskText, foodGoal.ToString()));

        // Clearing first leaves the objective with exactly this one task.
        allObjectiveTasks.Clear();

        allObjectiveTasks.Add(foodGoalTask);
    }
}
