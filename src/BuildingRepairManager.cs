/*
 * Every five seconds, scans the buildings in range of each fully functional command module in its
 * list. Any building at or below the building manager's integrity warning threshold, and not
 * already marked for repair, is handed to the building manager to be set for repair. Initialise
 * starts the polling loop, and automaticRepairs switches each scan on or off without stopping the
 * loop. Saving stores the modules' unique IDs, and loading resolves them back through the prefab
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;

public class BuildingRepairManager : MonoBehaviour, IInitialise, ISaveable
{
    /// <summary>
    /// LoadData appends to this list rather than replacing it, so loaded modules join any already
    /// assigned in the inspector.
    /// </summary>
    public List<BuildingModule> submarineCommandModules;
    /// <summary>
    /// One cached wait object is reused on every cycle of the loop instead of allocating a new one
    /// each time.
    /// </summary>
    private readonly WaitForSeconds repairCheckDelay = new WaitForSeconds(5);
    public bool automaticRepairs = true;
    private bool coroutineToggle = true;

    public void Initialise(bool isLoaded)
    {
        // The coroutine starts for both new and loaded games; its first scan runs at once, before
        // the first five-second wait.
        StartCoroutine(RepeatedCheckBuildingsToRepair());
    }

    public void ToggleAutomaticRepairs()
    {
        automaticRepairs = !automaticRepairs;
    }

    private System.Collections.IEnumerator RepeatedCheckBuildingsToRepair()
    {
        while(coroutineToggle == true)
        {
            CheckBuildingsToRepair();
            yield return repairCheckDelay;
        }
    }

    //Only checks in range buildings of all powered subs.
    public void CheckBuildingsToRepair()
    {
        if (automaticRepairs)
        {
            for (int i = 0; i < submarineCommandModules.Count; i++)
            {
                // Modules that are not fully functional are skipped for this cycle, so their
                // in-range buildings are not checked.
                if (submarineCommandModules[i].FullyFunctional)
                {
                    for (int j = 0; j < submarineCommandModules[i].submarineCommandModule.inRangeBuildingModules.Count; j++)
                    {   //Building has to be at or below the integrity warning threshold and not already be awaiting repairs
                        // The state check keeps an already queued building from being set again on
                        // each cycle. Example: threshold 30, integrity 25, not marked: it is set
                        // for repair; the same building once marked, or any building at 40, is
                        // skipped.
                        if (submarineCommandModules[i].submarineCommandModule.inRangeBuildingModules[j].BuildingIntegrity 
                            <= SceneReferenceController.SR.buildingManager.buildingIntegrityWarningThreshold
                            && submarineCommandModules[i].submarineCommandModule.inRangeBuildingModules[j].currentBuildingIntegrityState 
                            != BuildingModule.BuildingIntegrityState.MarkedForRepair)
                        {
                            SceneReferenceController.SR.buildingManager.SetBuildingForRepair(submarineCommandModules[i].submarineCommandModule.inRangeBuildingModules[j]);
                        }
                    }
                }
            }
        }
    }

    #region Saving and Loading
    [System.Serializable]
    public struct SaveEntityData
    {
        public List<string> subCommandUIDs;
    }

    public object SaveData()
    {
        List<string> subUIDs = new List<string>();
        for (int i = 0; i < submarineCommandModules.Count; i++)
        {
            // Null entries are logged and left out, so the saved ID list can be shorter than the
            // module list.
            if (submarineCommandModules[i] != null)
            {
                subUIDs.Add(submarineCommandModules[i].savableEntity.uniqueID);
            }
            else
            {
                Debug.LogError("BuildingRepairManager trying to add submarineCommandModule that is null");
            }

        }
        return new SaveEntityData
        {
            subCommandUIDs = subUIDs,
        };
    }

    public void LoadData(object loadData)
    {
        SaveEntityData data = (SaveEntityData)loadData;

        for (int i = 0; i < data.subCommandUIDs.Count; i++)
        {
            submarineCommandModules.Add(SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.subCommandUIDs[i]));
        }
    }
    #endregion
}
