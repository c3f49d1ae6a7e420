/*
 * Tracks buildings of taskBuildingType and completes once enough of them are fully functional.
 * TaskEnter listens to the building list, attaches construction or functional handlers to
 * buildings already placed, then counts at once. A building moves from OnBuildingComplete to
 * OnBuildingFullyFunctional, and each functional event or list change reruns
 * CheckBuildingModuleList. targetBuildingModules is replaced by a fresh query on every check, and
 * TaskComplete detaches from the buildings in its latest version.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

/// <summary>
/// ExactAmount uses targetNumberOfBuildings as a total; AdditionalAmount counts only buildings
/// beyond those present at entry.
/// </summary>
public enum RequiredAmountType { ExactAmount, AdditionalAmount }
public class ConstructionTaskBase : EventTaskBase
{
    public List<BuildingModule> targetBuildingModules = new List<BuildingModule>();
    public BuildingTypesEnum taskBuildingType;
    public int targetNumberOfBuildings;
    public RequiredAmountType requiredAmountType;
    [HideInInspector]
    public BuildingModule targetBuildingModule;
    public bool requiresFullyFunctional = true;
    private Resource largeResource;

    public override void TaskEnter()
    {
        if (taskBuildingType == BuildingTypesEnum.None)
        {
            Debug.LogWarning("Building Type Not Specified In Construction Task Base");
        }

        if (taskBuildingType == BuildingTypesEnum.SonarTower)//this is for spawning an extra in the extractor case
        {
            // For SonarTower tasks an extra iron resource is placed in the first generated biome
            // at a range from 190 up to that biome's x extent; placement can fail and leave
            // largeResource null.
            largeResource = SceneReferenceController.SR.terrainGenerator.TryToPlaceResourceInBounds(ResourceType.Iron, true, SceneReferenceController.SR.biomeController.generatedBiomes[0].bounds, null, new SYLALIAUtilities.Range(190, (int)SceneReferenceController.SR.biomeController.generatedBiomes[0].bounds.extents.x));
            if (largeResource != null)
            {
                largeResource.gameObject.name = "ExtractorObjective";
            }
        }
        if (requiredAmountType == RequiredAmountType.AdditionalAmount)
        {
            // With a target of 2 and 3 such buildings already present, the target becomes 5.
            targetNumberOfBuildings = targetNumberOfBuildings + SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == taskBuildingType).ToList().Count;
        }

        // Listener first, then handlers on placed buildings, then an immediate count that may
        // complete the task before TaskEnter returns.
        SceneReferenceController.SR.buildingManager.buildingModules.CollectionChanged += ConstructionObjectiveCheck;
        CheckPreplacedBuildings();
        CheckBuildingModuleList();
    }

    public virtual void CheckPreplacedBuildings()
    {
        targetBuildingModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == taskBuildingType).ToList();
        for (int i = 0; i < targetBuildingModules.Count; i++)
        {
            // Unfinished buildings wait for construction; finished but not yet functional ones
            // wait for the functional event; functional ones need no handler because the count
            // already includes them.
            if (targetBuildingModules[i].BuildingStage != BuildingModule.BuildingConstructionStage.ConstructionComplete)
            {
                targetBuildingModules[i].OnBuildingComplete += BuildingConstructed;
            }
            else
            {
                if (!targetBuildingModules[i].FullyFunctional)
                {
                    targetBuildingModules[i].OnBuildingFullyFunctional += BuildingFunctional;
                }
            }
        }
    }

    public virtual void CheckBuildingModuleList()
    {
        targetBuildingModules.Clear();
        targetBuildingModules = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == taskBuildingType).ToList();

        // Both the number of buildings of the type and the number of fully functional ones must
        // reach the target; with a target of 3, two functional buildings plus one under
        // construction do not complete.
        if (targetBuildingModules.Count >= targetNumberOfBuildings)//check to see if the guy has the minimum requirement
        {
            int numberCompleted = 0;
            for (int i = 0; i < targetBuildingModules.Count; i++)
            {
                //if the building is functional, then append its units of completeness
                if (targetBuildingModules[i].FullyFunctional)
                {
                    numberCompleted++;
                }
            }
            if (numberCompleted >= targetNumberOfBuildings)
            {
                TaskComplete();
            }
        }
    }

    public virtual void ConstructionObjectiveCheck(object sender, NotifyCollectionChangedEventArgs args)
    {
        // Runs on every change, including removals, before new buildings of the type get a
        // construction handler.
        CheckBuildingModuleList();
        System.Collections.IList newList = args.NewItems;
        if (newList == null)
        {
            return;
        }
        for (int i = 0; i < newList.Count; i++)
        {
            BuildingModule tempBuilding = (BuildingModule)newList[i];
            //this listens for new items, when it finds the one of interest, it substitutes it in as the target
            if (tempBuilding.buildingType == taskBuildingType)
            {
                tempBuilding.OnBuildingComplete += BuildingConstructed;
            }
        }
    }

    public void BuildingConstructed(object o, bool value)
    {
        BuildingModule tempBuilding = (BuildingModule)o;
        tempBuilding.OnBuildingComplete -= BuildingConstructed;
        // When functionality is not required, the first finished construction completes the task
        // without comparing against targetNumberOfBuildings.
        if (requiresFullyFunctional)
        {
            tempBuilding.OnBuildingFullyFunctional += BuildingFunctional;
        }
        else
        {
            TaskComplete();
        }
    }

    public void BuildingFunctional(object o, bool value)
    {
        // A false flag is ignored; only a switch to functional triggers a recount.
        if (!value)
        {
            return;
        }
        CheckBuildingModuleList();
    }

    public override void TaskComplete()
    {
        base.TaskComplete();
        for (int i = 0; i < targetBuildingModules.Count; i++)
        {
            // A failure while detaching is logged and the loop continues with the next building.
            try
            {
                targetBuildingModules[i].OnBuildingFullyFunctional -= BuildingFunctional;
                targetBuildingModules[i].OnBuildingComplete -= BuildingConstructed;
            }
            catch
            {
                Debug.LogError("No Active Subscription of this type");
            }
            if (targetBuildingModules[i].buildingType == BuildingTypesEnum.DrillExtractor && largeResource != null)
            {
                largeResource.objectiveObjectHighlight = false;
                largeResource.HighlightExitObject();
            }
        }

        SceneReferenceController.SR.buildingManager.buildingModules.CollectionChanged -= ConstructionObjectiveCheck;
    }
}
