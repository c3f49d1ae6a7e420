/*
 * Builds up to three emergency demands from the colony's current state and writes them into the
 * event's activation message. SetUpLastDitchEvent checks food, oxygen, housing, lighting, crew
 * count and recreation in that order. Each check that fails clones its template task, sets a goal
 * scaled by a multiplier, and appends a text key, the task and the goal number to three parallel
 * lists at the same index. If fewer than three demands result, concrete, steel and glass stockpile
 * demands are appended. Only the first three entries become the objective's tasks and lines of the
 * message body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.SimpleLocalization;
using UnityEngine;

public class LastDitchEvent : ObjectiveEventBase
{
    #region Serialized Fields

    /// <summary>
    /// Localization key for the paragraph placed above the demand lines, followed by a blank line.
    /// </summary>
    [Header("Base Event Texts")]
    [SerializeField]
    [Header("Event Specific Properties")]
    private string introText;

    /// <summary>
    /// Localization key appended after a blank line below the demand lines.
    /// </summary>
    [SerializeField] private string outroText;

    /// <summary>
    /// Localization key for the food line; it is formatted with the food goal as its injected
    /// value.
    /// </summary>
    [Header("Food")]
    [SerializeField]
    private string foodText;

    /// <summary>
    /// Template task: SetUpLastDitchEvent only edits copies made through the event trigger manager.
    /// </summary>
    [SerializeField] private ResourceStockpileTaskBase foodTask;

    [Header("O2")]
    [SerializeField]
    private string o2Text;

    /// <summary>
    /// Template whose copy gets the oxygen-generator count as its building target.
    /// </summary>
    [SerializeField] private ConstructionTaskBase o2Task;

    [Header("Lights/Power")]
    [SerializeField]
    private string lightsText;

    /// <summary>
    /// Template whose copy, cast to ConstructionTaskBase, gets the lighting building target.
    /// </summary>
    [SerializeField]
    private PowerGenModuleBuildingTask lightsTask;

    [Header("Recreation")]
    [SerializeField]
    private string recreationText;

    [SerializeField]
    private RecreationModuleBuildingTask recreationTask;


    [Header("Living Quarters")] [SerializeField]
    private string livingQuartersText;

    /// <summary>
    /// Template whose copy gets the housing count as its building target.
    /// </summary>
    [SerializeField] private ResidentialModuleBuildingTask livingQuartersTask;

    [Header("Crew Number")]
    [SerializeField]
    private string crewNumberText;

    /// <summary>
    /// Template copied and cast to PopulationTaskBase to receive the crew population goal.
    /// </summary>
    [SerializeField] private AddNumberOfCrewTask crewNumberTask;
    /// <summary>
    /// The crew demand is raised only when the crew count is strictly below this; a crew exactly at
    /// the threshold raises none.
    /// </summary>
    [SerializeField] private int crewNumberThresold;


    [Header("Building Materials")]
    [SerializeField]
    private string buildingMaterialsConcreteText;

    /// <summary>
    /// Template for the concrete stockpile; its taskResourceType also selects which current stock
    /// is added to the goal.
    /// </summary>
    [SerializeField] private ResourceStockpileTaskBase buildingMaterialsConcreteTask;

    [SerializeField] private string buildingMaterialsSteelText;

    [SerializeField] private ResourceStockpileTaskBase buildingMaterialsSteelTask;

    [SerializeField] private string buildingMaterialsGlassText;

    [SerializeField] private ResourceStockpileTaskBase buildingMaterialsGlassTask;

    #endregion

    #region Private Fields

    /// <summary>
    /// Each goal multiplier is applied before the goal is truncated to an int, e.g. 1.2 × 4 = 4.8
    /// becomes 4; being serialized, inspector values replace these defaults.
    /// </summary>
    [SerializeField] private float foodGoalMultiplier = 2;

    [SerializeField] private float o2GoalMultiplier = 1.2f;

    [SerializeField] private float lightsGoalMultiplier = 1.2f;

    [SerializeField] private float recreationGoalMultiplier = 1.1f;

    [SerializeField] private float livingQuartersGoalMultiplier = 1.2f;

    [SerializeField] private float crewNumberGoalMultiplier = 1.1f;

    /// <summary>
    /// Scales only the concrete amount; steel and glass use the two multipliers below.
    /// </summary>
    [SerializeField] private float buildingMaterialsGoalMultiplier = 1.2f;
    [SerializeField] private float buildingMaterialsGoalSteelMultiplier = 1.2f;
    [SerializeField] private float buildingMaterialsGoalGlassMultiplier = 1.2f;


    /// <summary>
    /// demandTexts, demandTasks and demandValuesForInjection are parallel lists: index i in each
    /// describes the same demand, so every branch must append to all three.
    /// </summary>
    private List<string> demandTexts = new List<string>();
    private List<EventTaskBase> demandTasks = new List<EventTaskBase>();

    private List<int> demandValuesForInjection = new List<int>();

    #endregion

    #region Public Methods

    public void SetUpLastDitchEvent()
    {
        // Clearing first lets setup run again without demands from an earlier run carrying over.
        demandTasks.Clear();
        demandTexts.Clear();

        demandValuesForInjection.Clear();
        //recreational check
        //number of recreation modules in hab is at 25%
        List<BuildingModule> modulesWithRecreation = SceneReferenceController
            .SR
            .buildingManager
            .buildingModules
            .Where(x => x.recreationalModule != null).ToList();

        string textToDraw;
        // Food demand fires when total food is below the head count, e.g. 10 crew with 6 food
        // gives (10 + 6) × 2 = 32 to stockpile.
        if (SceneReferenceController.SR.resourceController.TotalFood < SceneReferenceController.SR.crewManager.allCrew.Count)
        {
            var amountFoodToProvide =
                (SceneReferenceController.SR.crewManager.allCrew.Count + SceneReferenceController.SR.resourceController.TotalFood) *
                foodGoalMultiplier;

            // Goals under 20 are raised to 20, e.g. 3 crew with 1 food gives 8, which becomes 20.
            amountFoodToProvide = amountFoodToProvide < 20 ? 20 : amountFoodToProvide;

            var foodTaskClone = (ResourceStockpileTaskBase) SceneReferenceController.SR.eventTriggerManager
                .CreateCopyScriptableObject(foodTask);
            // Truncated to int both for the task goal and for the injected value in the text.
            foodTaskClone.stockpileAmount = (int) amountFoodToProvide;
            demandTasks.Add(foodTaskClone);
            demandTexts.Add(foodText);
            demandValuesForInjection.Add((int) amountFoodToProvide);
        }

        //o2 Check
        if (SceneReferenceController.SR.criticalCrewController.NumberOfLowOxygenCrew > 0)
        {
            //generate the number of o2 generators we need
            var numerator = 0;
            // Counts existing oxygen generators while summing the oxygen need of every
            // oxygen-using module except the central hub; each need is truncated to int before
            // being added.
            var numberOfO2 = 0;
            for (int i = 0; i < SceneReferenceController.SR.buildingManager.buildingModules.Count; i++)
            {
                if (SceneReferenceController.SR.buildingManager.buildingModules[i].buildingType !=
                    BuildingTypesEnum.CentralHub &&
                    SceneReferenceController.SR.buildingManager.buildingModules[i].requiresOxygen)
                {
                    if (SceneReferenceController.SR.buildingManager.buildingModules[i].buildingType ==
                        BuildingTypesEnum.OxygenGenerator)
                    {
                        numberOfO2++;
                    }

                    numerator += (int) SceneReferenceController.SR.buildingManager.buildingModules[i].RequiredOxygen;
                }
            }

            // Integer-divides the total need by 10 and subtracts generators already built, e.g.
            // need 47 with 2 generators gives 4 − 2 = 2.
            numerator = numerator / 10 - numberOfO2;

            // The floor of 1 comes before the multiplier, so with the default 1.2 a goal of 1
            // stays 1 and 2 becomes 2.4, then 2.
            numerator = numerator < 1 ? 1 : numerator;

            numerator = (int) (numerator * o2GoalMultiplier);

            var o2TaskClone =
                (ConstructionTaskBase) SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(o2Task);
            o2TaskClone.targetNumberOfBuildings = numerator;
            demandTasks.Add(o2TaskClone);
            demandTexts.Add(o2Text);
            demandValuesForInjection.Add(numerator);
        }

        //housing
        if (SceneReferenceController.SR.criticalCrewController.NumberOfHomelessCrew > 0)
        {
            var totalCrew = SceneReferenceController.SR.crewManager.allCrew.Count;
            // One home per 4 crew, and at least one however few the crew.
            var numberOfHousingNeeded = Mathf.Max(1, totalCrew / 4);
            // E.g. 10 crew gives max(1, 10 / 4) = 2, times 1.2 = 2.4, truncated to 2.
            numberOfHousingNeeded = (int) (numberOfHousingNeeded * livingQuartersGoalMultiplier);
            
            var aLivingQuartersTask =
                SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(livingQuartersTask) as
                    ResidentialModuleBuildingTask;
            aLivingQuartersTask.targetNumberOfBuildings = numberOfHousingNeeded; 
            // Text and value are appended before the task here, but each list still grows by one,
            // so indices stay aligned.
            demandTexts.Add(livingQuartersText);
           
            demandValuesForInjection.Add(numberOfHousingNeeded);
            demandTasks.Add(aLivingQuartersTask);
        }

        //light check
        if (SceneReferenceController.SR.criticalCrewController.NumberOfInDarknessCrew > 0)
        {
            // Sums the power need of power-using modules, leaving out both the central hub and the
            // destroyed central hub; each value is truncated to int first.
            var numerator = 0;
            for (int i = 0;
                i < SceneReferenceController.SR.buildingManager.buildingModules.Count;
                i++)
            {
                if (SceneReferenceController.SR.buildingManager.buildingModules[i].buildingType !=
                    BuildingTypesEnum.CentralHub &&
                    SceneReferenceController.SR.buildingManager.buildingModules[i].requiresPower &&
                    SceneReferenceController.SR.buildingManager.buildingModules[i].buildingType !=
                    BuildingTypesEnum.DestroyedCentralHub)
                {
                    numerator +=
                        (int) SceneReferenceController.SR.buildingManager.buildingModules[i]
                            .RequiredPower;
                }
            }

            // Unlike the oxygen goal, the multiplier comes before the floor of 1, e.g. need 3
            // gives 3.6, then 3, and a need of 0 still gives 1.
            numerator = (int) (numerator * lightsGoalMultiplier);

            numerator = numerator < 1 ? 1 : numerator;

            var lightsTaskClone =
                (ConstructionTaskBase) SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(lightsTask);
            lightsTaskClone.targetNumberOfBuildings = numerator;
            demandTasks.Add(lightsTaskClone);
            demandTexts.Add(lightsText);
            demandValuesForInjection.Add(numerator);
        }

        //crew num check


        if (SceneReferenceController.SR.crewManager.allCrew.Count < crewNumberThresold)
        {
            var aCrewNumberTaskClone = (SceneReferenceController.SR.eventTriggerManager
                    .CreateCopyScriptableObject(crewNumberTask) as PopulationTaskBase);

            // num counts open workplace slots: building roles minus crew working there, over every
            // module except the central hub.
            var num = 0;

            //calculate all unoccupied workplaces and work towards getting all the crew.
            for (int i = 0; i < SceneReferenceController.SR.buildingManager.buildingModules.Count; i++)
            {
                if (SceneReferenceController.SR.buildingManager.buildingModules[i].buildingType !=
                    BuildingTypesEnum.CentralHub)
                    num += SceneReferenceController.SR.buildingManager.buildingModules[i].buildingRoles.Count -
                           SceneReferenceController.SR.buildingManager.buildingModules[i].allWorkplaceCrew.Count;
            }

            // E.g. 5 open slots × 1.1 = 5.5, truncated to 5; with no open slots the goal is 0.
            num = (int) (num * crewNumberGoalMultiplier);

            aCrewNumberTaskClone.populationGoal = num;
            demandTasks.Add(aCrewNumberTaskClone);
            demandTexts.Add(crewNumberText);
            demandValuesForInjection.Add(num);
        }

        //enough recreation
        if (modulesWithRecreation.Count < SceneReferenceController.SR.crewManager.allCrew.Count / 4)
        {
            // Recreation is demanded when modules with a recreational part, counted at the start
            // of the method, are fewer than crew / 4 in integer division, so a crew of under 4
            // never triggers it; e.g. 9 crew needs 2, and 2 × 1.1 = 2.2 gives 2.
            var totalCrew = SceneReferenceController.SR.crewManager.allCrew.Count;
            var numberOfRecreationNeeded = totalCrew / 4;

            numberOfRecreationNeeded = (int) (numberOfRecreationNeeded * recreationGoalMultiplier);

            var aRecreationTaskClone =
                SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(recreationTask) as
                    ConstructionTaskBase;
            aRecreationTaskClone.targetNumberOfBuildings = numberOfRecreationNeeded;
            demandTexts.Add(recreationText);
            demandTasks.Add(aRecreationTaskClone);
            demandValuesForInjection.Add(numberOfRecreationNeeded);
        }


        //Need building materials
        if (demandTexts.Count < 3)
        {
            // Materials fill in only when fewer than three demands exist; all three are appended,
            // but only the first three entries in total are used, so with one earlier demand glass
            // is dropped. Integer Random.Range excludes 75, so the base is 25 to 74, e.g. 50 × 1.2
            // = 60.
            var amountToStockpile = (int)(UnityEngine.Random.Range(25, 75) * buildingMaterialsGoalMultiplier);
          var buildingMaterialsConcreteTaskClone = (ResourceStockpileTaskBase)SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(buildingMaterialsConcreteTask);
            // Adds the current stock of the clone's resource type, so the goal sits above what is
            // held, e.g. 60 + 30 held = 90.
            amountToStockpile += (int)SceneReferenceController.SR.resourceController.allResources[(int) buildingMaterialsConcreteTaskClone.taskResourceType];
            buildingMaterialsConcreteTaskClone.stockpileAmount = amountToStockpile;
            demandTexts.Add(buildingMaterialsConcreteText);
            demandTasks.Add(buildingMaterialsConcreteTaskClone);
            demandValuesForInjection.Add(amountToStockpile);
            //steel

            amountToStockpile = (int)(UnityEngine.Random.Range(25, 75) * buildingMaterialsGoalSteelMultiplier);
            // Steel follows the same steps as concrete, with its own multiplier and stock.
            var buildingMaterialsSteelTaskTaskClone = (ResourceStockpileTaskBase)SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(buildingMaterialsSteelTask);
            amountToStockpile += (int)SceneReferenceController.SR.resourceController.allResources[(int) buildingMaterialsSteelTaskTaskClone.taskResourceType];
            buildingMaterialsSteelTaskTaskClone.stockpileAmount = amountToStockpile;
            demandTexts.Add(buildingMaterialsSteelText);
            demandTasks.Add(buildingMaterialsSteelTaskTaskClone);
            demandValuesForInjection.Add(amountToStockpile);
            //glass

            amountToStockpile = (int)(UnityEngine.Random.Range(25, 75) * buildingMaterialsGoalGlassMultiplier);
            // Glass follows the same steps, with its own multiplier and stock.
            var buildingMaterialsGlassTaskClone = (ResourceStockpileTaskBase)SceneReferenceController.SR.eventTriggerManager.CreateCopyScriptableObject(buildingMaterialsGlassTask);
            amountToStockpile += (int)SceneReferenceController.SR.resourceController.allResources[(int) buildingMaterialsGlassTaskClone.taskResourceType];
            buildingMaterialsGlassTaskClone.stockpileAmount = amountToStockpile;
            demandTexts.Add(buildingMaterialsGlassText);
            demandTasks.Add(buildingMaterialsGlassTaskClone);
            demandValuesForInjection.Add(amountToStockpile);
        }
        
        //draw dialog

        textToDraw = LocalizationManager.Localize(introText) + "\n\n";
        // Replaces any tasks left from an earlier setup with this run's demands.
        allObjectiveTasks.Clear();
        //start event
        for (int i = 0;
            i < demandTexts.Count && i < 3;
            i++)

        {
            // The localized line, formatted with its goal, becomes the task's short description as
            // well as a line of the body.
            demandTasks[i].shortDescriptionKey = LocalizationManager.Localize(demandTexts[i], demandValuesForInjection[i]);
            textToDraw += LocalizationManager.Localize(demandTexts[i], demandValuesForInjection[i]) +
                          "\n";
            allObjectiveTasks.Add(demandTasks[i]);
        }

        textToDraw += "\n\n" + LocalizationManager.Localize(outroText);
        // The body key field receives the fully assembled, already localized text rather than a
        // key.
        eventActivateMessage.messageBodyTextKey = textToDraw;
    }


    public override bool EventSpecificConditionsMet()
    {
        // Always false, whatever the colony's state.
        return false;
    }

    #endregion
}
