using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps the oxygen grids: each grid is the set of buildings and tunnels joined to at least one
/// oxygen generator. Grids spread through tunnels and adjacent buildings, merge when a building
/// bridges them and split when a building is removed.
/// </summary>
public class OxygenGridManager : MonoBehaviour, ISaveable
{
    public List<OxygenGrid> allOxygenGrids = new List<OxygenGrid>();

    /// <summary>
    /// The building being removed is skipped while its old grid is rebuilt, because its links may
    /// still be listed on its neighbours until it is destroyed.
    /// </summary>
    private BuildingModule buildingBeingRemoved;

    /// <summary>
    /// A fresh GUID is issued when no previous UID is given or when that UID is still held by a
    /// listed grid, so UIDs stay unique while a rebuilt grid can keep its old UID.
    /// </summary>
    void InitialiseNewGrid(OxygenGrid oxygenGrid, string previousGridsUID = null)
    {
        oxygenGrid.OxygenGridUID = (previousGridsUID == null || allOxygenGrids.FirstOrDefault(x => x.OxygenGridUID == previousGridsUID) != null)
                ? System.Guid.NewGuid().ToString()
                : previousGridsUID;

        allOxygenGrids.Add(oxygenGrid);
        SetAllOxygenGridNames();
    }

    void DestroyOxygenGrid(OxygenGrid oxygenGrid)
    {
        allOxygenGrids.Remove(oxygenGrid);
        SetAllOxygenGridNames();
    }

    /// <summary>
    /// Names run A to Z by list position and wrap after Z, like the power grids.
    /// </summary>
    void SetAllOxygenGridNames()
    {
        int charCode = 0;
        for (int i = 0; i < allOxygenGrids.Count; i++)
        {
            if (charCode > 25)
            {
                charCode = 0;
            }
            allOxygenGrids[i].OxygenGridName = "Oxygen Grid: #" + (char)(65 + charCode);
            charCode++;
        }
    }

    public void CreateNewGrid(BuildingModule buildingModule, string previousGridsUID = null)
    {
        if (buildingModule.oxygenGridRef != null)
        {
            Debug.LogError("Trying to create new oxygen grid for " + buildingModule.name + " but it already belongs to grid: " + buildingModule.oxygenGridRef.OxygenGridName);
            return;
        }

        OxygenGrid oxygenGrid = new OxygenGrid();
        InitialiseNewGrid(oxygenGrid, previousGridsUID);

        AddBuildingToGrid(oxygenGrid, buildingModule);
    }

    /// <summary>
    /// Lists the building on the grid and spreads the grid through everything connected to it. A
    /// building on another grid leaves that grid first, and a grid left empty is removed, so
    /// spreading into another grid merges the two.
    /// </summary>
    public void AddBuildingToGrid(OxygenGrid oxygenGrid, BuildingModule buildingModule)
    {
        if (buildingModule == null || buildingModule == buildingBeingRemoved)
        {
            return;
        }

        // The check on the reference ends the recursion: a building already on this grid is not
        // spread from again, so loops of tunnels end.
        if (buildingModule.oxygenGridRef == oxygenGrid && oxygenGrid.BuildingModules.Contains(buildingModule))
        {
            return;
        }

        OxygenGrid previousGrid = buildingModule.oxygenGridRef;
        if (previousGrid != null && previousGrid != oxygenGrid)
        {
            previousGrid.BuildingModules.Remove(buildingModule);
            if (previousGrid.BuildingModules.Count <= 0)
            {
                DestroyOxygenGrid(previousGrid);
            }
        }

        buildingModule.oxygenGridRef = oxygenGrid;

        if (!oxygenGrid.BuildingModules.Contains(buildingModule))
        {
            oxygenGrid.BuildingModules.Add(buildingModule);
        }

        for (int i = 0; i < buildingModule.connectedTunnels.Count; i++)
        {
            if (buildingModule.connectedTunnels[i] != null)
            {
                SpreadGridToBuilding(oxygenGrid, buildingModule.connectedTunnels[i].buildingModule);
            }
        }

        for (int i = 0; i < buildingModule.connectedAdjacentBuildings.Count; i++)
        {
            SpreadGridToBuilding(oxygenGrid, buildingModule.connectedAdjacentBuildings[i]);
        }

        if (buildingModule.tunnelModule != null)
        {
            for (int i = 0; i < buildingModule.tunnelModule.connectedBuildingModules.Count; i++)
            {
                SpreadGridToBuilding(oxygenGrid, buildingModule.tunnelModule.connectedBuildingModules[i]);
            }

            for (int i = 0; i < buildingModule.tunnelModule.connectedTunnelModules.Count; i++)
            {
                if (buildingModule.tunnelModule.connectedTunnelModules[i] != null)
                {
                    SpreadGridToBuilding(oxygenGrid, buildingModule.tunnelModule.connectedTunnelModules[i].buildingModule);
                }
            }
        }
    }

    /// <summary>
    /// Oxygen passes through tunnels whatever their stage, but an unfinished building blocks it,
    /// as in the oxygen manager's walk. Generators join from placement on.
    /// </summary>
    void SpreadGridToBuilding(OxygenGrid oxygenGrid, BuildingModule buildingModule)
    {
        if (buildingModule == null || buildingModule.oxygenGridRef == oxygenGrid)
        {
            return;
        }

        if (buildingModule.tunnelModule == null && buildingModule.oxygenGeneratorModule == null
            && buildingModule.BuildingStage != BuildingModule.BuildingConstructionStage.ConstructionComplete)
        {
            return;
        }

        AddBuildingToGrid(oxygenGrid, buildingModule);
    }

    /// <summary>
    /// The building leaves the grid and the rest of the grid is rebuilt from its generators, so a
    /// grid cut in two becomes two grids and members no generator reaches lose their grid. The
    /// first generator keeps the old UID.
    /// </summary>
    public void RemoveBuildingFromGrid(OxygenGrid oxygenGrid, BuildingModule buildingModule)
    {
        oxygenGrid.BuildingModules.Remove(buildingModule);
        buildingModule.oxygenGridRef = null;

        buildingBeingRemoved = buildingModule;

        List<BuildingModule> generators = oxygenGrid.BuildingModules.Where(x => x != null && x.oxygenGeneratorModule != null).ToList();

        for (int i = 0; i < oxygenGrid.BuildingModules.Count; i++)
        {
            if (oxygenGrid.BuildingModules[i] != null)
            {
                oxygenGrid.BuildingModules[i].oxygenGridRef = null;
            }
        }

        string previousGridsUID = oxygenGrid.OxygenGridUID;
        DestroyOxygenGrid(oxygenGrid);

        for (int i = 0; i < generators.Count; i++)
        {
            if (generators[i].oxygenGridRef == null)
            {
                CreateNewGrid(generators[i], previousGridsUID);
                previousGridsUID = null;
            }
        }

        buildingBeingRemoved = null;
    }

    /// <summary>
    /// Every member of the given grids moves to one new grid, and the old grids are removed.
    /// </summary>
    public void CombineGrids(List<OxygenGrid> oxygenGrids)
    {
        OxygenGrid combinedGrid = new OxygenGrid();
        InitialiseNewGrid(combinedGrid);

        for (int i = 0; i < oxygenGrids.Count; i++)
        {
            for (int j = oxygenGrids[i].BuildingModules.Count - 1; j >= 0; j--)
            {
                BuildingModule buildingModule = oxygenGrids[i].BuildingModules[j];
                if (buildingModule == null)
                {
                    continue;
                }

                buildingModule.oxygenGridRef = combinedGrid;
                if (!combinedGrid.BuildingModules.Contains(buildingModule))
                {
                    combinedGrid.BuildingModules.Add(buildingModule);
                }
            }
        }

        if (combinedGrid.BuildingModules.Count <= 0)
        {
            Debug.LogError("CombineGrids has created an oxygen grid with 0 buildings");
        }

        for (int i = oxygenGrids.Count - 1; i >= 0; i--)
        {
            DestroyOxygenGrid(oxygenGrids[i]);
        }
    }

    /// <summary>
    /// Output is the sum of the working generators' current output. Demand counts the finished
    /// buildings that need oxygen, leaving out generators, powered-down buildings and the destroyed
    /// hub, as the oxygen manager does.
    /// </summary>
    public void CalculateGridOxygenInformation(OxygenGrid oxygenGrid)
    {
        // A grid not yet named has not been set up by InitialiseNewGrid or LoadData and is skipped.
        if (oxygenGrid.OxygenGridName == null)
            return;

        int totalOutput = 0;
        float totalDemand = 0f;

        for (int i = 0; i < oxygenGrid.BuildingModules.Count; i++)
        {
            BuildingModule buildingModule = oxygenGrid.BuildingModules[i];
            if (buildingModule == null)
            {
                continue;
            }

            if (buildingModule.oxygenGeneratorModule != null)
            {
                if (buildingModule.FullyFunctional)
                {
                    totalOutput += buildingModule.oxygenGeneratorModule.currentOxygenOutput;
                }
            }
            else if (buildingModule.requiresOxygen
                && buildingModule.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete
                && !buildingModule.buildingManuallyPoweredDown
                && buildingModule.buildingType != BuildingTypesEnum.DestroyedCentralHub)
            {
                totalDemand += buildingModule.RequiredOxygen;
            }
        }

        oxygenGrid.totalOxygenOutput = totalOutput;
        oxygenGrid.totalOxygenDemand = (int)totalDemand;
    }

    public object SaveData()
    {
        List<OxygenGrid.SaveEntityData> saveEntityDatas = new List<OxygenGrid.SaveEntityData>();

        for (int i = 0; i < allOxygenGrids.Count; i++)
        {
            saveEntityDatas.Add((OxygenGrid.SaveEntityData)allOxygenGrids[i].SaveData());
        }

        return new SaveEntityData
        {
            saveEntityDatas = saveEntityDatas
        };
    }

    /// <summary>
    /// Loaded grids keep their saved names. Buildings are looked up by UID, so buildings must
    /// already be loaded before grids.
    /// </summary>
    public void LoadData(object loadData)
    {
        SaveEntityData saveEntityData = (SaveEntityData)loadData;

        for (int i = 0; i < saveEntityData.saveEntityDatas.Count; i++)
        {
            OxygenGrid newOxygenGrid = new OxygenGrid();
            newOxygenGrid.LoadData(saveEntityData.saveEntityDatas[i]);
            allOxygenGrids.Add(newOxygenGrid);
        }
    }

    [System.Serializable]
    public struct SaveEntityData
    {
        public List<OxygenGrid.SaveEntityData> saveEntityDatas;
    }
}
