/*
 * Keeps the scene's power grids and moves buildings between them as generators, power lines and
 * consumers connect, merge or split. A grid starts from a generator in CreateNewGrid and grows
 * through AddBuildingToGrid, which floods outward across each power line's in-range buildings and
 * linked power lines, projecting buildings onto the line's spline to place their connectors.
 * RemoveBuildingFromGrid, CombineGrids and ReevaluatePowerGrid shrink, merge or rebuild grids, and
 * a grid left without generators is dissolved. Apart from loading, grids enter and leave
 * allPowerGrids through InitaliseNewGrid and DestroyPowerGrid so display names stay in step. Grids
 * are saved as lists of building unique IDs and resolved back to modules on load.
 */
using Dreamteck.Splines;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

public class PowerGridManager : MonoBehaviour, ISaveable
{
    /// <summary>
    /// Order matters: SetAllPowerGridNames labels grids by their index here, so removing one grid
    /// renames every grid after it.
    /// </summary>
    public List<PowerGrid> allPowerGrids = new List<PowerGrid>();

    /// <summary>
    /// Applied to generators in grids that contain a light module while UV mode is on; 1 is used
    /// when it is off.
    /// </summary>
    public float uvModeFuelConsumptionMultiplier;

    public GameObject powerSpline;

    /// <summary>
    /// When true, CombineGrids moves no buildings, so the new grid stays empty and the source grids
    /// are kept.
    /// </summary>
    public bool overrideCombine = false;

    /// <summary>
    /// Joins building A to B's grid. A must be ungridded or the call logs and stops; if B has no
    /// grid nothing happens. A's connector target is the closest point on B's spline to A.
    /// </summary>
    public void AquireGrid(BuildingModule buildingModuleA, BuildingModule buildingModuleB)
    {
        if (buildingModuleA.powerGridRef != null)
        {
            Debug.LogError(buildingModuleA.name + " already has a Power Grid: " + buildingModuleA.powerGridRef.powerGridName);
            return;
        }
        if (buildingModuleB.powerGridRef != null)
        {

            SplineSample splineSample = buildingModuleB.GetComponentInChildren<SplineComputer>().Project(buildingModuleA.transform.position);

            buildingModuleA.powerSplineConnectorTargetPosition = splineSample.position;


            AddBuildingToGrid(buildingModuleB.powerGridRef, buildingModuleA);
        }
    }

    /// <summary>
    /// Only pulls in neighbours that have no grid yet, so it never steals buildings from another
    /// grid; it does nothing when the line itself is ungridded.
    /// </summary>
    public void RefreshPowerlineGridInformation(PowerLineModule powerLineModule)
    {
        if (powerLineModule.buildingModule.powerGridRef != null)
        {
            for (int i = 0; i < powerLineModule.inRangeBuildingModules.Count; i++)
            {
                if (powerLineModule.inRangeBuildingModules[i].powerGridRef == null)
                {
                    AddBuildingToGrid(powerLineModule.buildingModule.powerGridRef, powerLineModule.inRangeBuildingModules[i]);
                }
            }

            for (int i = 0; i < powerLineModule.powerLineModules.Count; i++)
            {
                if (powerLineModule.powerLineModules[i].buildingModule.powerGridRef == null)
                {
                    AddBuildingToGrid(powerLineModule.buildingModule.powerGridRef, powerLineModule.powerLineModules[i].buildingModule);
                }
            }
        }
    }

    /// <summary>
    /// The previous UID is reused only when no registered grid already carries it; otherwise, or
    /// when none is given, a fresh GUID is made.
    /// </summary>
    public void InitaliseNewGrid(PowerGrid powerGrid, string previousGridsUID = null)
    {
        powerGrid.powerGridUID = (previousGridsUID == null || allPowerGrids.FirstOrDefault(x => x.powerGridUID == previousGridsUID) != null)
                ? System.Guid.NewGuid().ToString()
                : previousGridsUID;

        allPowerGrids.Add(powerGrid);
        SetAllPowerGridNames();
    }



    public void DestroyPowerGrid(PowerGrid powerGrid)
    {
        allPowerGrids.Remove(powerGrid);
        SetAllPowerGridNames();
    }

    /// <summary>
    /// Names cycle through the letters A to Z by list position: the 26th grid is Z and the 27th
    /// wraps back to A, so names are not unique past 26 grids. Adding 65 turns 0 to 25 into the
    /// ASCII capitals.
    /// </summary>
    void SetAllPowerGridNames()
    {
        int charCode = 0;
        for (int i = 0; i < allPowerGrids.Count; i++)
        {
            if (charCode > 25)
            {
                charCode = 0;
            }
            allPowerGrids[i].powerGridName = "Power Grid: #" + (char)(65 + charCode);
            charCode++;
        }
    }

    /// <summary>
    /// Seeds a grid from a generator; powerGeneratorModule must be set. The building's ref is
    /// assigned before AddBuildingToGrid so the generator is not treated as a stray building and
    /// removed.
    /// </summary>
    public void CreateNewGrid(BuildingModule buildingModule, string previousGridsUID = null)
    {
        if (buildingModule.powerGridRef != null)
        {
            Debug.LogError("Trying to create new grid for " + buildingModule.name + " bit it already belongs to grid: " + buildingModule.powerGridRef.powerGridName);
            return;
        }


        PowerGrid powerGrid = new PowerGrid();
        InitaliseNewGrid(powerGrid, previousGridsUID);

        buildingModule.powerGridRef = powerGrid;


        // Each connected line overwrites the target, so the connector points at the projection
        // onto the last line in the list.
        for (int i = 0; i < buildingModule.powerGeneratorModule.powerLineModules.Count; i++)
        {
            SplineSample splineSample = buildingModule.powerGeneratorModule.powerLineModules[i].GetComponentInChildren<SplineComputer>().Project(buildingModule.transform.position);
            buildingModule.powerSplineConnectorTargetPosition = splineSample.position;
        }

        AddBuildingToGrid(powerGrid, buildingModule);

        // Adding each line's building expands through that line's neighbours, which is how the
        // whole reachable network joins the grid.
        for (int i = 0; i < buildingModule.powerGeneratorModule.powerLineModules.Count; i++)
        {
            AddBuildingToGrid(buildingModule.powerGridRef, buildingModule.powerGeneratorModule.powerLineModules[i].buildingModule);
        }

        // refresh powerlinesInformation
        for (int i = 0; i < buildingModule.powerGeneratorModule.powerLineModules.Count; i++)
        {
            RefreshPowerlineGridInformation(buildingModule.powerGeneratorModule.powerLineModules[i]);
        }

        SceneReferenceController.SR.menuController.menuControllerLenses.GeneratePowerGridUIButtons();
    }

    public void OnNewGridStart(BuildingModule buildingModule)
    {
    }

    /// <summary>
    /// Recursive flood fill. Tunnel pieces never join grids. A plain building already on a grid is
    /// first removed from it, which can dissolve that grid; lines and generators keep their old
    /// grid's entries.
    /// </summary>
    public void AddBuildingToGrid(PowerGrid powerGrid, BuildingModule buildingModule, bool searchForOtherBuildingsOnPowerline = true)
    {
        if (buildingModule.tunnelModule != null)
        {
            return;
        }
        if (buildingModule.tunnelConnectionModule != null)
        {
            return;
        }

        if (buildingModule.powerGridRef != null && buildingModule.powerLineModule == null && buildingModule.powerGeneratorModule == null)
        {
            RemoveBuildingFromGrid(buildingModule.powerGridRef, buildingModule);
        }

        buildingModule.powerGridRef = powerGrid;

        // The Contains check is what ends the recursion: a power line is expanded only the first
        // time it joins this grid, so loops of linked lines terminate.
        if (buildingModule.powerLineModule != null && !powerGrid.powerLineModules.Contains(buildingModule.powerLineModule))
        {
            powerGrid.powerLineModules.Add(buildingModule.powerLineModule);

            RefreshPowerlineGridInformation(buildingModule.powerLineModule);

            // With the flag set, every in-range building is projected and added, including ones
            // already on another grid, which moves them here.
            if (searchForOtherBuildingsOnPowerline)
            {
                for (int i = 0; i < buildingModule.powerLineModule.inRangeBuildingModules.Count; i++)
                {
                    SplineSample splineSample = buildingModule.powerLineModule.GetComponentInChildren<SplineComputer>().Project(buildingModule.powerLineModule.inRangeBuildingModules[i].transform.position);
                    buildingModule.powerLineModule.inRangeBuildingModules[i].powerSplineConnectorTargetPosition = splineSample.position;

                    AddBuildingToGrid(powerGrid, buildingModule.powerLineModule.inRangeBuildingModules[i]);
                }
                for (int i = 0; i < buildingModule.powerLineModule.powerLineModules.Count; i++)
                {
                    AddBuildingToGrid(powerGrid, buildingModule.powerLineModule.powerLineModules[i].buildingModule);
                }
            }

        }

        if (!powerGrid.buildingModules.Contains(buildingModule))
        {
            // Buildings that need no power and are neither line nor generator get the grid ref but
            // are left out of the building list, so they add no demand.
            if (buildingModule.requiresPower || buildingModule.powerLineModule != null || buildingModule.powerGeneratorModule != null)
            {
                powerGrid.buildingModules.Add(buildingModule);
            }
        }

        if (buildingModule.powerGeneratorModule != null && !powerGrid.powerGeneratorModules.Contains(buildingModule.powerGeneratorModule))
        {
            powerGrid.powerGeneratorModules.Add(buildingModule.powerGeneratorModule);
        }

    }

    public SplinePoint CreateSplinePoint(Vector3 position)
    {
        return new SplinePoint
        {
            position = position,
            normal = Vector3.up,
            size = 1,
            color = Color.white
        };
    }

    /// <summary>
    /// The spline object is destroyed through Unity's deferred Destroy. Passing false keeps the
    /// projected target position, as CombineGrids does while rewiring.
    /// </summary>
    void DestroyBuildingPowerConnectorSpline(BuildingModule buildingModule, bool resetTargetPos = true)
    {
        if (buildingModule.powerSplineConnector != null)
        {
            MeshRenderer meshRenderer = buildingModule.powerSplineConnector.GetComponent<MeshRenderer>();

            Destroy(buildingModule.powerSplineConnector);

            
            buildingModule.powerLineConnectorMeshRenderer = null;

            if (resetTargetPos)
            {
                buildingModule.powerSplineConnectorTargetPosition = Vector3.zero;
            }
            
        }
    }

    /// <summary>
    /// If the grid ends up with no generators, all remaining members lose their ref and the grid is
    /// unregistered; e.g. removing a grid's only generator orphans every building on it.
    /// </summary>
    public void RemoveBuildingFromGrid(PowerGrid powerGrid, BuildingModule buildingModule)
    {
        powerGrid.buildingModules.Remove(buildingModule);

        if (buildingModule.powerGeneratorModule != null)
        {
            powerGrid.powerGeneratorModules.Remove(buildingModule.powerGeneratorModule);
        }

        if (buildingModule.powerLineModule != null)
        {
            powerGrid.powerLineModules.Remove(buildingModule.powerLineModule);
        }

        DestroyBuildingPowerConnectorSpline(buildingModule);

        if (powerGrid.powerGeneratorModules.Count <= 0)
        {
            for (int i = 0; i < powerGrid.buildingModules.Count; i++)
            {
                powerGrid.buildingModules[i].powerGridRef = null;
            }
            DestroyPowerGrid(powerGrid);


            SceneReferenceController.SR.menuController.menuControllerLenses.GeneratePowerGridUIButtons();
        }

        // Cleared last because the dissolve step above only walks the remaining list, from which
        // this building was already removed.
        buildingModule.powerGridRef = null;
    }

    /// <summary>
    /// Merges the given grids into one new grid, which is registered before any buildings move.
    /// </summary>
    public void CombineGrids(List<PowerGrid> powerGrids)
    {
        PowerGrid poweraGridA = new PowerGrid();
        InitaliseNewGrid(poweraGridA);

        // Regenerate the powerGrid UI.
        SceneReferenceController.SR.menuController.menuControllerLenses.GeneratePowerGridUIButtons();


        if (!overrideCombine)
        {
            for (int i = 0; i < powerGrids.Count; i++)
            {
                // Runs backwards because AddBuildingToGrid can remove a plain building from its
                // old grid's list, shifting later indices; walking from the end keeps the
                // unvisited ones in place.
                for (int j = powerGrids[i].buildingModules.Count - 1; j >= 0; j--)
                {
                    DestroyBuildingPowerConnectorSpline(powerGrids[i].buildingModules[j], false);
                    AddBuildingToGrid(poweraGridA, powerGrids[i].buildingModules[j], false);
                }
            }
        }

        // When no building moved, the source grids stay registered alongside the empty new grid
        // and only an error is logged.
        if (poweraGridA.buildingModules.Count <= 0)
        {
            Debug.LogError("CombineGrids has created a grid with 0 buildings");
        }
        else
        {
            for (int i = powerGrids.Count - 1; i >= 0; i--)
            {
                DestroyPowerGrid(powerGrids[i]);
            }
        }

        SceneReferenceController.SR.menuController.menuControllerLenses.GeneratePowerGridUIButtons();
    }

    /// <summary>
    /// Splits a grid back into the parts each generator can still reach. Generators are captured
    /// first because every ref and connector is cleared before regrowing.
    /// </summary>
    public void ReevaluatePowerGrid(PowerGrid powerGrid)
    {
        List<BuildingModule> generatorGridsToCreate = powerGrid.buildingModules.Where(x => x.powerGeneratorModule != null).ToList();

        for(int i = 0; i < powerGrid.buildingModules.Count; i++)
        {
            powerGrid.buildingModules[i].powerGridRef = null;
            DestroyBuildingPowerConnectorSpline(powerGrid.buildingModules[i]);
        }

        for (int i = 0; i < generatorGridsToCreate.Count; i++)
        {
            generatorGridsToCreate[i].powerGridRef = null;
        }

        // Each generator seeds its own grid; a generator already pulled into an earlier
        // generator's grid is refused by CreateNewGrid's check and logs instead.
        for (int i = 0; i < generatorGridsToCreate.Count; i++)
        {
            CreateNewGrid(generatorGridsToCreate[i], powerGrid.powerGridUID);
        }

        // The old grid is dropped only after regrowing, so the regrown grids never hold it in
        // their lists.
        DestroyPowerGrid(powerGrid);


        SceneReferenceController.SR.menuController.menuControllerLenses.GeneratePowerGridUIButtons();
    }

    /// <summary>
    /// Grids with no name are skipped; names come from SetAllPowerGridNames or a save. Only active
    /// buildings count, and generators' own RequiredPower counts as demand. Example: active
    /// consumers needing 5 and 3 plus an active generator with output 10 and requirement 0 give
    /// demand 8 and output 10.
    /// </summary>
    public void CalculateGridPowerInformation(PowerGrid powerGrid)
    {
        if (powerGrid.powerGridName == null)
            return;


        powerGrid.totalGridPowerOutput = 0f;
        powerGrid.totalGridPowerDemand = 0f;

        for (int i = 0; i < powerGrid.buildingModules.Count; i++)
        {

            if (powerGrid.buildingModules[i].BuildingActivityToggle == true)
            {
                powerGrid.totalGridPowerDemand += powerGrid.buildingModules[i].RequiredPower;

                if (powerGrid.buildingModules[i].powerGeneratorModule != null)
                {
                    powerGrid.totalGridPowerOutput += powerGrid.buildingModules[i].powerGeneratorModule.PowerOutput;
                }
            }

        }

        SceneReferenceController.SR.menuController.menuControllerLenses.UpdatePowerGridInformation(powerGrid);
    }



    /// <summary>
    /// A grid's generators get the multiplier only if the grid holds at least one light module;
    /// grids without lights are left unchanged.
    /// </summary>
    public void UVModePowerBoost(bool isOn)
    {
        float value = isOn ? uvModeFuelConsumptionMultiplier : 1;


        for (int i = 0; i < allPowerGrids.Count; i++)
        {

            for (int j = 0; j < allPowerGrids[i].buildingModules.Count; j++)
            {
                if (allPowerGrids[i].buildingModules[j].lightModule != null)
                {
                    for (int k = 0; k < allPowerGrids[i].powerGeneratorModules.Count; k++)
                    {
                        allPowerGrids[i].powerGeneratorModules[k].SetFuelConsumptionMultiplier(value);
                    }

                    // Stops after the first light so a grid's generators are set once rather than
                    // once per light.
                    break;
                }

            }
        }

        // Burn time and emergency mode are rechecked after the fuel rates change.
        SceneReferenceController.SR.powerManager.GetTotalRemainingBurnTime();
        SceneReferenceController.SR.powerPriorityManager.EmergencyModeCheck();
    }

    public object SaveData()
    {
        List<PowerGrid.SaveEntityData> saveEntityDatas = new List<PowerGrid.SaveEntityData>();

        for(int i = 0; i < allPowerGrids.Count; i++)
        {
            saveEntityDatas.Add((PowerGrid.SaveEntityData)allPowerGrids[i].SaveData());
        }

        return new PowerGridManager.SaveEntityData
        {
            saveEntityDatas = saveEntityDatas
        };
    }

    /// <summary>
    /// Appends grids as saved, keeping their names and UIDs rather than renaming; existing entries
    /// in allPowerGrids are not cleared.
    /// </summary>
    public void LoadData(object loadData)
    {
        PowerGridManager.SaveEntityData saveEntityData = (PowerGridManager.SaveEntityData)loadData;

        for (int i = 0; i < saveEntityData.saveEntityDatas.Count; i++)
        {
            PowerGrid newPowerGrid = new PowerGrid();

            newPowerGrid.LoadData(saveEntityData.saveEntityDatas[i]);

            allPowerGrids.Add(newPowerGrid);
        }

        SceneReferenceController.SR.menuController.menuControllerLenses.GeneratePowerGridUIButtons();
    }

    /// <summary>
    /// Returns the first active generator building in list order, or null when the grid has none
    /// active.
    /// </summary>
    public BuildingModule GetFirstPowerGen(PowerGrid powerGrid)
    {
        for (int i = 0; i < powerGrid.buildingModules.Count; i++)
        {
            if (powerGrid.buildingModules[i].BuildingActivityToggle == true && powerGrid.buildingModules[i].powerGeneratorModule != null)
            {
                return powerGrid.buildingModules[i];
            }
        }

        return null;
    }

    [System.Serializable]
    public struct SaveEntityData
    {
        public List<PowerGrid.SaveEntityData> saveEntityDatas;
    }

}

/// <summary>
/// A grid's membership and totals. buildingModules also holds the grid's generator and power line
/// buildings; the two module lists index the same buildings by role.
/// </summary>
public class PowerGrid : ISaveable
{
    public string powerGridName;

    public string powerGridUID;

    public List<BuildingModule> buildingModules = new List<BuildingModule>();

    public List<PowerGeneratorModule> powerGeneratorModules = new List<PowerGeneratorModule>();

    public List<PowerLineModule> powerLineModules = new List<PowerLineModule>();

    // one total power output
    public float totalGridPowerOutput;

    // one total power demand
    public float totalGridPowerDemand;


    /// <summary>
    /// Stores members as their savable entity unique IDs; null entries (destroyed objects still
    /// listed) are logged and left out of the save.
    /// </summary>
    public object SaveData()
    {
        List<string> buildingUIDS = new List<string>(); ;
        for (int i = 0; i < buildingModules.Count; i++)
        {
            if (buildingModules[i] == null)
            {
                Debug.LogError("Tried to save a null object. This is likely a destroyed building / powerline that hasn'e been properly removed from the power grud on destroy");
            } else
            {
                buildingUIDS.Add(buildingModules[i].savableEntity.uniqueID);
            }
        }

        List<string> powerGeneratorModuleUIDS = new List<string>(); ;
        for (int i = 0; i < powerGeneratorModules.Count; i++)
        {
            // Line and generator entries are keyed by their owning building's ID, so loading
            // resolves them through the building.
            powerGeneratorModuleUIDS.Add(powerGeneratorModules[i].buildingModule.savableEntity.uniqueID);
        }

        List<string> powerLineModuleUIDS = new List<string>(); ;
        for (int i = 0; i < powerLineModules.Count; i++)
        {
            if (powerLineModules[i] == null)
            {
                Debug.LogError("Tried to save a null object. This is likely a destroyed building / powerline that hasn'e been properly removed from the power grud on destroy");
            } else
            {
                powerLineModuleUIDS.Add(powerLineModules[i].buildingModule.savableEntity.uniqueID);
            }
        }

        return new SaveEntityData
        {
            powerGridName = powerGridName,
            powerGridUID = powerGridUID,
            totalGridPowerOutput = totalGridPowerOutput,
            totalGridPowerDemand = totalGridPowerDemand,
            buildingModulesUIDS = buildingUIDS,
            powerGeneratorModulesUIDS = powerGeneratorModuleUIDS,
            powerLineModulesUIDS = powerLineModuleUIDS
        };
    }

    /// <summary>
    /// Totals are restored as saved and stay until the next recalculation. Unresolved building and
    /// power line IDs are logged and skipped; generator IDs are resolved without a null check.
    /// </summary>
    public void LoadData(object loadData)
    {
        PowerGrid.SaveEntityData saveEntityData = (PowerGrid.SaveEntityData)loadData;

        this.powerGridName = saveEntityData.powerGridName;
        this.powerGridUID = saveEntityData.powerGridUID;
        this.totalGridPowerOutput = saveEntityData.totalGridPowerOutput;
        this.totalGridPowerDemand = saveEntityData.totalGridPowerDemand;

        for (int i = 0; i < saveEntityData.buildingModulesUIDS.Count; i++)
        {
            // The lookup runs twice for each ID: once to test for null and once to add.
            if (SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(saveEntityData.buildingModulesUIDS[i]) == null)
            {
                Debug.LogError("Tried to load a Null Building into a Power Grid");
            } else
            {
                buildingModules.Add(SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(saveEntityData.buildingModulesUIDS[i]));
            }
        }
        for (int i = 0; i < saveEntityData.powerGeneratorModulesUIDS.Count; i++)
        {
            powerGeneratorModules.Add(SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(saveEntityData.powerGeneratorModulesUIDS[i]).powerGeneratorModule);
        }
        for (int i = 0; i < saveEntityData.powerLineModulesUIDS.Count; i++)
        {
            BuildingModule buildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(saveEntityData.powerLineModulesUIDS[i]);
            if (buildingModule != null)
            {
                powerLineModules.Add(buildingModule.powerLineModule);
            }else
            {
                Debug.LogError("PowerGridManager.LoadData(): Couldn't find BuildingModule for saved UID. index: " + i);
            }
        }
    }

    /// <summary>
    /// Serializable snapshot of one grid, holding only names, UIDs, totals and member ID lists.
    /// </summary>
    [System.Serializable]
    public struct SaveEntityData
    {
        public string powerGridName;

        public string powerGridUID;

        // one total power output
        public float totalGridPowerOutput;

        // one total power demand
        public float totalGridPowerDemand;

        public List<string> buildingModulesUIDS;

        public List<string> powerGeneratorModulesUIDS;

        public List<string> powerLineModulesUIDS;
    }
}
