using UnityEngine;
using Assets.SimpleLocalization;

/// <summary>
/// Objective event whose required light count is worked out from the buildings that are currently
/// unlit.
/// </summary>
public class RequestMoreLightsEvent : ObjectiveEventBase
{
    [SerializeField]
    private int numberOfUnlitBuildingsPerLight = 5;

    [SerializeField]
    [Header("Task")]
    private string lightsTaskText;

    [SerializeField]
    private LightModuleBringOnlineTask lightsTask;

    public void SetUpDynamicObjectiveTask()
    {
        // Destroyed central hubs are not counted. With the default of 5 per light, 12 unlit
        // buildings need 12 / 5 = 2 lights, because integer division drops the remainder.
        int lightsNeeded = 0;
        //Check number of unlit buildings so we can determine the amount of lights that need to be created
        for (int i = 0; i < SceneReferenceController.SR.buildingManager.buildingModules.Count; i++)
        {
            if (SceneReferenceController.SR.buildingManager.buildingModules[i].buildingType != BuildingTypesEnum.DestroyedCentralHub && !SceneReferenceController.SR.buildingManager.buildingModules[i].Lit)
            {
                lightsNeeded = lightsNeeded + 1;
            }
        }

        //Take unlit building number and calculate number of lights creates
        lightsNeeded = lightsNeeded / numberOfUnlitBuildingsPerLight;

        //If less than 1 then default to 1 since bare minimum of 1 light needs to be added
        lightsNeeded = lightsNeeded < 1 ? 1 : lightsNeeded;

        // The task asset is copied before it is edited, so the serialized asset keeps its own
        // target and key.
        LightModuleBringOnlineTask newTask = (LightModuleBringOnlineTask)SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(lightsTask);
        newTask.targetNumberOfBuildings = lightsNeeded;
        // The key is replaced by its localized text with the count filled in, so this copy cannot
        // be localized again.
        newTask.shortDescriptionKey = LocalizationManager.Localize(newTask.shortDescriptionKey , lightsNeeded.ToString());

        // Both lists are cleared first so that running setup again does not leave tasks or choices
        // from an earlier call.
        eventActivateMessage.choiceTextList.Clear();
        eventActivateMessage.choiceTextList.Add(LocalizationManager.Localize(lightsTaskText, lightsNeeded.ToString()));
        allObjectiveTasks.Clear();
        allObjectiveTasks.Add(newTask);
    }
}
