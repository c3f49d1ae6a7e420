/*
 * Represents one placed power line. It collects the buildings in its range, records links with
 * other power lines on both sides, and registers itself with any generator it reaches.
 * OnPowerLineComplete finishes placement: it marks the tile and its spline cables ready to save,
 * makes the meshes static shadow casters, refreshes the nearest light's shadow map and registers
 * the line with the power manager. HighlightPowerlines spreads the powered material across linked
 * lines. OnDestroyBuilding clears the line's grid squares and removes its building from every
 * power grid. Links are saved as unique IDs and resolved back on load.
 */
using System;
using System.Collections.Generic;
using MyNamespaceForHighDemandRefrences;
using TriLibCore;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Lives on a power line building, reached from other code through its building module's
/// powerLineModule and allPowerlines references.
/// </summary>
public class PowerLineModule : MonoBehaviour, ISaveable, IBuildingFunctions
{
    //---- Connected Building Module -----//
    public BuildingModule buildingModule;

    //----- Powerline Building Script ----//
    public PowerlineBuilder powerlineBuilder;

    //----- Power Active -----//
    public bool isPowerLineActive;

    //----- Mesh Renderers -----//
    public List<MeshRenderer> powerLineMeshRenderers = new List<MeshRenderer>();

    //----- Connected Modules -----//
    public List<PowerLineModule> powerLineModules;

    //----- In Range Buildings -----//
    public List<BuildingModule> inRangeBuildingModules;

    //----- Spline Clamps -----//
    public List<TunnelSplineModule> powerlineSplineModules = new List<TunnelSplineModule>();

    //----- Saving -----//
    [HideInInspector]
    public List<Vector3> nodesToSave;

    //------ Visual Representation -----//
    public GameObject powerLineVisualRepresentationObject;
    /// <summary>
    /// The placement marker, hidden when path placement starts and again after loading.
    /// </summary>
    public MeshRenderer powerLineVisualRepresentationMeshRenderer;

    //-------------- Methods --------------//
    public void StartPowerLinePlacement(Vector3 startPos)
    {
        // The builder lays out the path from the start point while the marker is hidden.
        powerlineBuilder.StartPath(startPos);
        powerLineVisualRepresentationObject.gameObject.SetActive(false);
    }

    public void AddBuildingModule(BuildingModule buildingModule)
    {
        // Connecting tunnels are ignored entirely and never enter either list.
        if (buildingModule.buildingType == BuildingTypesEnum.ConnectingTunnel) return;

        // When the building is itself a power line, the link is stored on both sides. A adds B,
        // then calls B with A's building, so B adds A and calls A back. A already holds B and
        // returns, which ends the exchange after one round trip.
        if (buildingModule.powerLineModule != null)
        {
            if (buildingModule.powerLineModule == this)
                return;

            if (powerLineModules.Contains(buildingModule.powerLineModule))
                return;

            powerLineModules.Add(buildingModule.powerLineModule);

            buildingModule.powerLineModule.AddBuildingModule(this.buildingModule);

            return;
        }

        // The building records this line even when it is already in range, and the Contains check
        // keeps that record single.
        if (!buildingModule.allPowerlines.Contains(this))
        {
            buildingModule.allPowerlines.Add(this);
        }

        // Each building appears in the range list at most once.
        if (inRangeBuildingModules.Contains(buildingModule))
            return;

        // A generator also gets this line registered on its own side. Both branches add the
        // building to the range list.
        if (buildingModule.powerGeneratorModule != null)
        {
            inRangeBuildingModules.Add(buildingModule);

            buildingModule.powerGeneratorModule.AddPowerLineModule(this);
        }

        else
        {
            inRangeBuildingModules.Add(buildingModule);
        }

    }

    public void GetSortedInRangeBuildingModules(Vector3 powerGeneratorModulePosition)
    {
        try
        {
            // Sorts the range list in place, nearest first, by distance to the given point, and
            // returns nothing. Buildings 3 and 7 units away end up in that order.
            inRangeBuildingModules.Sort(delegate (BuildingModule x, BuildingModule y)
            {
                return Vector3.Distance(x.transform.position, powerGeneratorModulePosition).CompareTo(Vector3.Distance(y.transform.position, powerGeneratorModulePosition));
            });
        }
        catch (StackOverflowException E)
        {
            Debug.LogError(E);
            throw;
        }

    }

    public void OnPowerLineComplete()
    {
        SetReadyToSave();

        // The finished cable no longer moves, so its meshes are marked as static shadow casters.
        for (int i = 0; i < powerLineMeshRenderers.Count; i++) 
        {
            powerLineMeshRenderers[i].staticShadowCaster = true;
        }

        // There may be no nearby light. In that case, no shadow map is refreshed.
        var _lightModule = SceneReferenceController.SR.areaLightManager.FindNearestLight(this.transform.position);

        if(_lightModule != null)
        {
            _lightModule.UpdateShadowMap();
        }

        // Marking the line complete and registering its building with the power manager are the
        // final steps, after the shadow and save setup.
        buildingModule.BuildingStage = BuildingModule.BuildingConstructionStage.ConstructionComplete;
        SceneReferenceController.SR.powerManager.powerLineBuildingModules.Add(this.buildingModule);
    }
    
    public void SetReadyToSave()
    {
        //Power line tile
        buildingModule.savableEntity.isReadyToSave = true;

        //Power line cable
        var _tunnelSpline = GetComponentsInChildren<TunnelSplineModule>();

        foreach (var _splineModule in _tunnelSpline)
        {
            _splineModule.savableEntity.isReadyToSave = true;
        }

    }
    

    #region Powerline Activation

    //--- Power Line Activation ---//
    public void PowerLineOn()
    {
        isPowerLineActive = true;
    }

    public void PowerLineOff()
    {
        isPowerLineActive = false;
    }

    public void UpdatePowerLine()
    {
        // While the line is active this returns at once. When inactive, it also does nothing.
        if (isPowerLineActive)
        {
            return;
        }

    }

    #endregion

    #region Saving & Loading

    [System.Serializable]
    public struct SavableEntityData
    {
        public bool isPowerLineActive;
        public List<string> powerLineModulesUIDs, inRangeBuildingModulesUIDs;
    }

    public object SaveData()
    {
        List<string> powerLineModuleUIDs = new List<string>();

        for (int i = 0; i < powerLineModules.Count; i++)
        {
            // Broken entries are logged and left out, so a single missing link does not stop the
            // save.
            if (powerLineModules[i] == null)
            {
                Debug.LogError("Null Powerline Module on Save");
                continue;
            }
            else if (powerLineModules[i].buildingModule == null)
            {
                Debug.LogError("Null Powerline Module Building Module on Save");
                continue;
            }
            
            powerLineModuleUIDs.Add(powerLineModules[i].buildingModule.savableEntity.uniqueID);
        }

        List<string> inRangeBuildingUIDs = new List<string>();

        for (int i = 0; i < inRangeBuildingModules.Count; i++)
        {
            // Range entries are saved without a null check, unlike the link list above.
            inRangeBuildingUIDs.Add(inRangeBuildingModules[i].savableEntity.uniqueID);
        }

        SavableEntityData data = new SavableEntityData
        {
            isPowerLineActive = this.isPowerLineActive,
            powerLineModulesUIDs = powerLineModuleUIDs,
            inRangeBuildingModulesUIDs = inRangeBuildingUIDs
        };

        return data;
    }

    public void LoadData(object loadData)
    {
        SavableEntityData data = (SavableEntityData)loadData;

        this.isPowerLineActive = data.isPowerLineActive;

        // Appends to the current lists. Missing IDs are logged and skipped, so the loaded lists
        // can be shorter than the saved ones.
        for (int i = 0; i < data.powerLineModulesUIDs.Count; i++)
        {
            if (SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.powerLineModulesUIDs[i]) == null)
            {
                Debug.LogError("Tried to load a Null PowerLine into a Power Grid");
                continue;
            }
            
            this.powerLineModules.Add(SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.powerLineModulesUIDs[i]).powerLineModule);
        }

        for (int i = 0; i < data.inRangeBuildingModulesUIDs.Count; i++)
        {
            // A missing building is skipped, so no null entry is added to the range list.
            var _inRangeBuilding = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.inRangeBuildingModulesUIDs[i]);
            if (_inRangeBuilding == null)
            {
                Debug.LogError("Tried to load a Null In Range Building into a Power Line");
                continue;
            }
            this.inRangeBuildingModules.Add(_inRangeBuilding);
        }

        // Loaded lines are already placed, so the placement marker stays hidden.
        powerLineVisualRepresentationObject.gameObject.SetActive(false);
    }

    #endregion

    #region powerline highlighting

    public void HighlightPowerlines()
    {
        for (int i = 0; i < powerLineMeshRenderers.Count; i++)
        {
            // Each renderer not yet using the powered material is switched to it. The active flag
            // is set only when a renderer actually changed.
            if (powerLineMeshRenderers[i].material != SceneReferenceController.SR.buildingManager.powerLinePoweredMaterial)
            {
                powerLineMeshRenderers[i].material = SceneReferenceController.SR.buildingManager.powerLinePoweredMaterial;
                isPowerLineActive = true;
            }
        }

        // Linked lines are recoloured here directly, and the spread then continues from them
        // through recursive calls.
        for (int i = 0; i < powerLineModules.Count; i++)
        {
            for (int j = 0; j < powerLineModules[i].powerLineMeshRenderers.Count; j++)
            {
                if (powerLineModules[i].powerLineMeshRenderers[j].material != SceneReferenceController.SR.buildingManager.powerLinePoweredMaterial)
                {
                    powerLineModules[i].powerLineMeshRenderers[j].material = SceneReferenceController.SR.buildingManager.powerLinePoweredMaterial;
                    powerLineModules[i].isPowerLineActive = true;

                    // Runs once for each renderer changed on a linked line. The isPowerLineActive
                    // check skips lines already lit, which keeps the recursion from running around
                    // a loop of links forever.
                    for (int k = 0; k < powerLineModules[i].powerLineModules.Count; k++)
                    {
                        if (!powerLineModules[i].powerLineModules[k].isPowerLineActive)
                            powerLineModules[i].powerLineModules[k].HighlightPowerlines();
                    }
                }
            }
        }
    }

    #endregion

    #region Building Functions

    public void OnPrePlacement()
    {

    }

    public void OnCancelPrePlacement()
    {

    }

    public void OnPlacementComplete()
    {

    }

    public void OnConstructionComplete()
    {
    
        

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
        //Clear the current powerline path grid squares
        if (nodesToSave.Count > 0)
        {
            SceneReferenceController.SR.pathController.objectPlacement.terrainGridHandler.SetTerrainGridSquaresPower(nodesToSave,
                SceneReferenceController.SR.pathController.objectPlacement.terrainGridHandler.invalidPowerlineGridColour);
        }
        
        
        SceneReferenceController.SR.pathController.objectPlacement.terrainGridHandler.RefreshAllValidPowerlineGridSqaures();

        
        // Only a building attached to a grid needs the grid updates below.
        if (buildingModule.powerGridRef != null)
        {
            //Cache Original Grid
            var _originalGrid = buildingModule.powerGridRef;
        
            //Remove this building module from all power grids infrastructure
            for (int i = 0; i < SceneReferenceController.SR.powerGridManager.allPowerGrids.Count; i++)
            {
                // The building is removed from every grid, not only from its own.
                SceneReferenceController.SR.powerGridManager.RemoveBuildingFromGrid(SceneReferenceController.SR.powerGridManager.allPowerGrids[i], buildingModule);
            }
            
            //Reevaluate the cached power grid
            SceneReferenceController.SR.powerGridManager.ReevaluatePowerGrid(_originalGrid);
        } 
    }
    
    public void OnConnectionCompleteMale(BuildingModule buildingModule)
    {
        
        
    }

    public void OnConnectionCompleteFemale(BuildingModule buildingModule)
    {
        
    }
    
    public ValidityResponse OnValidityCheck()
    {
        // Placement is never refused for power lines, and the message is empty.
        return new ValidityResponse(true, "");
    }
    
    #endregion
}
