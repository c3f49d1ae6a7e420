/*
 * Holds one grid's members, its name and UID, and the oxygen totals that the manager's calculation
 * writes into it. AirQuality and TunnelModules are worked out from the member list each time they
 * are read. Saving turns members into their unique IDs, and loading looks each ID up again through
 * the prefab manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One connected set of buildings and tunnels sharing oxygen from at least one generator. Tunnels
/// are listed as buildings too; TunnelModules picks them out.
/// </summary>
public class OxygenGrid : ISaveable
{
    public string OxygenGridName { get; set; }

    public string OxygenGridUID { get; set; }

    public List<BuildingModule> BuildingModules { get; } = new List<BuildingModule>();

    public IEnumerable<TunnelModule> TunnelModules
    {
        // Deferred LINQ runs again on each enumeration, so it follows later changes to
        // BuildingModules. Null entries are skipped.
        get => BuildingModules.Where(x => x != null && x.tunnelModule != null).Select(x => x.tunnelModule);
    }

    // one total oxygen output
    public int totalOxygenOutput;

    // one total oxygen demand
    public int totalOxygenDemand;

    /// <summary>
    /// Sum of the air quality modifiers of the active buildings on the grid. It is not clamped, so
    /// readers clamp it to 0–100 for display.
    /// </summary>
    public int AirQuality
    {
        get
        {
            int airQuality = 0;
            for (int i = 0; i < BuildingModules.Count; i++)
            {
                // Null and inactive members add nothing. For example, active modifiers of 30 and
                // -10 plus an inactive 50 give 20.
                if (BuildingModules[i] != null && BuildingModules[i].BuildingActivityToggle)
                {
                    airQuality += BuildingModules[i].airQualityModifier;
                }
            }
            return airQuality;
        }
    }

    public object SaveData()
    {
        List<string> buildingUIDS = new List<string>();
        // Null entries are logged and dropped, so the saved UID list can be shorter than
        // BuildingModules.
        for (int i = 0; i < BuildingModules.Count; i++)
        {
            if (BuildingModules[i] == null)
            {
                Debug.LogError("Tried to save a null object. This is likely a destroyed building / tunnel that hasn't been properly removed from the oxygen grid on destroy");
            }
            else
            {
                // These are the same IDs that GetUniqueBuildingModule resolves in LoadData.
                buildingUIDS.Add(BuildingModules[i].savableEntity.uniqueID);
            }
        }

        return new SaveEntityData
        {
            oxygenGridName = OxygenGridName,
            oxygenGridUID = OxygenGridUID,
            totalOxygenOutput = totalOxygenOutput,
            totalOxygenDemand = totalOxygenDemand,
            buildingModulesUIDS = buildingUIDS
        };
    }

    public void LoadData(object loadData)
    {
        // Unboxing throws InvalidCastException if the object is not a SaveEntityData.
        SaveEntityData saveEntityData = (SaveEntityData)loadData;

        OxygenGridName = saveEntityData.oxygenGridName;
        OxygenGridUID = saveEntityData.oxygenGridUID;
        totalOxygenOutput = saveEntityData.totalOxygenOutput;
        totalOxygenDemand = saveEntityData.totalOxygenDemand;

        for (int i = 0; i < saveEntityData.buildingModulesUIDS.Count; i++)
        {
            BuildingModule buildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(saveEntityData.buildingModulesUIDS[i]);
            // An ID that matches no building is logged and skipped, so the loaded grid can hold
            // fewer members than were saved.
            if (buildingModule == null)
            {
                Debug.LogError("Tried to load a Null Building into an Oxygen Grid");
            }
            else
            {
                BuildingModules.Add(buildingModule);
            }
        }
    }

    [Serializable]
    public struct SaveEntityData
    {
        public string oxygenGridName;

        public string oxygenGridUID;

        public int totalOxygenOutput;

        public int totalOxygenDemand;

        public List<string> buildingModulesUIDS;
    }
}
