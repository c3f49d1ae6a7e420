/*
 * Holds the submarine assigned to a command building, runs a timed repair that ends by unassigning
 * it, and tracks the buildings inside the building's area of effect. BeginRepair seeds
 * repairRemainingTime from repairCooldownTime and starts RepairSubmarine, which restarts itself
 * every coroutine tick until the time runs out. Before placement, the area of effect is sized and
 * GetInRangeBuildingModules is subscribed to the area's building event, which refills
 * inRangeBuildingModules without central hubs. After placement, FindAllInRadius is asked to
 * search. Only safeExplorationRange is saved and loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Events;

public class SubmarineCommandModule : MonoBehaviour, ISaveable, IBuildingFunctions
{
    public BuildingModule buildingModule;
    public int safeExplorationRange = 500;

    /// <summary>
    /// Factor applied to the area-of-effect radius on each axis in SetAreaOfEffectSize.
    /// </summary>
    [SerializeField] private float aOEMultiplier = 2f;

    public float repairTime;
    /// <summary>
    /// One wait of coroutineTick seconds, reused by every repair step, matching the amount each
    /// step subtracts from repairRemainingTime.
    /// </summary>
    public WaitForSeconds repairWaitforSeconds = new WaitForSeconds(SYLALIAUtilities.coroutineTick);
    public ControllableUnit currentControllableUnit;
    public ObservableCollection<BuildingModule> inRangeBuildingModules = new ObservableCollection<BuildingModule>();
    public GameObject dockingPoint1;

    [Header("Coroutine Properties")]
    public float repairRemainingTime;

    public float repairCooldownTime;
    /// <summary>
    /// Holds the RepairSubmarine enumerator started by BeginRepair; set to null when the repair
    /// ends.
    /// </summary>
    public IEnumerator repairCoroutine;

    [Header("Unity Action")]
    UnityAction<List<BuildingModule>> checkBuildingModulesAction;

    public void AssignSubmarine(ControllableUnit controllableUnit)
    {
        currentControllableUnit = controllableUnit;
    }

    public void DeassignSubmarine()
    {
        currentControllableUnit = null;
    }

    public void BeginRepair()
    {
        repairCoroutine = RepairSubmarine();
        // Each repair starts from the full repairCooldownTime.
        repairRemainingTime = repairCooldownTime;
        StartCoroutine(repairCoroutine);
    }

    IEnumerator RepairSubmarine()
    {
        if (repairRemainingTime > 0)
        {
            // Each step subtracts one tick, then waits one tick. E.g. 3 seconds at a 1-second tick
            // takes three waits before the next step finds zero and unassigns the submarine.
            repairRemainingTime -= SYLALIAUtilities.coroutineTick;
            yield return repairWaitforSeconds;
            StartCoroutine(RepairSubmarine());
        }
        else
        {
            DeassignSubmarine();
            StopCoroutine(repairCoroutine);
            repairCoroutine = null;
            yield return null;
        }

    }

    #region AreaOfEffect Methods

    public void GetInRangeBuildingModules(List<BuildingModule> BuildingModules)
    {
        // Removing one by one from the end raises a Remove notification per building on the
        // ObservableCollection, where Clear would raise a single Reset.
        for (int i = inRangeBuildingModules.Count - 1; i >= 0; i--)
        {
            inRangeBuildingModules.Remove(inRangeBuildingModules[i]);
        }

        for (int i = 0; i < BuildingModules.Count; i++)
        {
            // Central hubs are never counted as in range.
            if (BuildingModules[i].buildingType == BuildingTypesEnum.CentralHub) { continue; }

            inRangeBuildingModules.Add(BuildingModules[i]);
        }


    }

    public void SetAreaOfEffectSize()
    {
        // E.g. radius 50 with multiplier 2 gives (100, 100, 100).
        Vector3 newAOESize = new Vector3(buildingModule.areaOfEffectModule.radius * aOEMultiplier, buildingModule.areaOfEffectModule.radius * aOEMultiplier, buildingModule.areaOfEffectModule.radius * aOEMultiplier);
        buildingModule.UpdateAreaOfEffectSize(newAOESize);
    }
    #endregion

    #region Save & Load
    public object SaveData()
    {
        return new SavableEntityData()
        {
            safeExplorationRange = safeExplorationRange,
        };
    }

    public void LoadData(object loadData)
    {
        SavableEntityData data = (SavableEntityData)loadData;

        safeExplorationRange = data.safeExplorationRange;
    }

    [Serializable]
    public struct SavableEntityData
    {
        public int safeExplorationRange;
    }
    #endregion


    #region Post/Construction/Pre Methods
    public void OnPrePlacement()
    {

        if (buildingModule.areaOfEffectModule)
        {
            SetAreaOfEffectSize();
            // The handler is kept in a field and subscribed to the area's building event, so each
            // event's list replaces inRangeBuildingModules.
            checkBuildingModulesAction = GetInRangeBuildingModules;
            buildingModule.areaOfEffectModule.AOEBuildingEvent.SYLALIAAddListener(checkBuildingModulesAction);
        }


        buildingModule.objectAreaOfEffect.gameObject.SetActive(true);
    }

    public void OnCancelPrePlacement()
    {
    }

    public void OnPlacementComplete()
    {
        if (buildingModule.areaOfEffectModule)
        {
            checkBuildingModulesAction = GetInRangeBuildingModules;
            buildingModule.areaOfEffectModule.FindAllInRadius();
        }
    }

    public void OnConstructionComplete()
    {
        // Central hubs keep their area-of-effect size.
        if (buildingModule.buildingType == BuildingTypesEnum.CentralHub)
        {
            return;
        }

        SetAreaOfEffectSize();
    }

    public void OnFunctional()
    {

    }

    public void OnNonFunctional()
    {
    }

    public void OnSelect()
    {

    }

    public void OnDeselect()
    {
    }

    public void OnDestroyBuilding()
    {
        // The building leaves both the repair manager's and the exploration manager's lists.
        SceneReferenceController.SR.buildingRepairManager.submarineCommandModules.Remove(buildingModule);
        SceneReferenceController.SR.explorationManager.submarineCommandModules.Remove(buildingModule);
    }

    public void OnConnectionCompleteMale(BuildingModule buildingModule)
    {
    }

    public void OnConnectionCompleteFemale(BuildingModule buildingModule)
    {
    }

    public ValidityResponse OnValidityCheck()
    {
        return new ValidityResponse(true, "");
    }
    #endregion


}
