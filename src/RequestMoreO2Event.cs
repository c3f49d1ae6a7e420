using UnityEngine;
using Assets.SimpleLocalization;

/// <summary>
/// Objective event whose required oxygen generator count comes from the oxygen needs of existing
/// buildings.
/// </summary>
public class RequestMoreO2Event : ObjectiveEventBase
{
    [SerializeField]
    private float averageO2PerGenerator = 10f;

    [SerializeField]
    [Header("Task")]
    private string o2TaskText;

    [SerializeField]
    private string o2TaskTextSingular;

    [SerializeField]
    private ConstructionTaskBase o2Task;

    public void SetUpDynamicObjectiveTask()
    {
        // This holds the summed required oxygen until the division below turns it into a generator
        // count.
        int oxyGensNeeded = 0;
        int alreadyExistingO2Gens = 0;
        //Check number of buildings that need oxygen so you can determine the amount of oxygen needed
        for (int i = 0; i < SceneReferenceController.SR.buildingManager.buildingModules.Count; i++)
        {
            // Central hubs are skipped. A generator that itself requires oxygen is counted as
            // existing and also adds to the demand.
            if (SceneReferenceController.SR.buildingManager.buildingModules[i].buildingType != BuildingTypesEnum.CentralHub && SceneReferenceController.SR.buildingManager.buildingModules[i].requiresOxygen)
            {
                if(SceneReferenceController.SR.buildingManager.buildingModules[i].buildingType == BuildingTypesEnum.OxygenGenerator)
                {
                    alreadyExistingO2Gens = alreadyExistingO2Gens + 1;
                }
                // Each building's RequiredOxygen is cast to int, so fractional needs are truncated
                // before they are summed.
                oxyGensNeeded = oxyGensNeeded + (int)SceneReferenceController.SR.buildingManager.buildingModules[i].RequiredOxygen;
            }
        }

        //Take number of buildings needing oxygen and calculate amount of oxygen generators needed then subtract existing ones
        oxyGensNeeded = (int)(oxyGensNeeded / averageO2PerGenerator) - alreadyExistingO2Gens;

        //If less than 1 then default to 1 since bare minimum of 1 oxygen generator needs to be added
        oxyGensNeeded = oxyGensNeeded < 1 ? 1 : oxyGensNeeded;

        // The task asset is copied so the serialized asset is never changed. Example: a demand of
        // 35 at 10 per generator with 1 existing gives 3 - 1 = 2.
        ConstructionTaskBase newTask = (ConstructionTaskBase)SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(o2Task);
        newTask.targetNumberOfBuildings = oxyGensNeeded;
        newTask.shortDescriptionKey = LocalizationManager.Localize(newTask.shortDescriptionKey, oxyGensNeeded.ToString());

        eventActivateMessage.choiceTextList.Clear();
        eventActivateMessage.choiceTextList.Add(LocalizationManager.Localize(o2TaskText, oxyGensNeeded.ToString()));
        allObjectiveTasks.Clear();
        allObjectiveTasks.Add(newTask);
    }
}
