/*
 * Stops integrity degradation for buildings near a fully functional purifier, and restores the
 * biome's setting when they leave range. PurifyBuilding clears alwaysDegradeIntegrity on every
 * given building, but only while this purifier is fully functional; otherwise the call changes
 * nothing. Entering range and all the building callbacks do nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterPurifierModule : MonoBehaviour, IBuildingFunctions
{
    [SerializeField] private BuildingModule buildingModule;
    [SerializeField] private AreaOfEffectModule areaOfEffectModule;

    public void PurifyBuilding(List<BuildingModule> buildingModules)
    {
        if (this.buildingModule.FullyFunctional == true)
        {
            for (int i = 0; i < buildingModules.Count; i++)
            {
                buildingModules[i].alwaysDegradeIntegrity = false;
            }
        }
    }

    public void BuildingModuleEnterRange(BuildingModule addedBuildingModule)
    {
    }

    public void BuildingModuleExitRange(BuildingModule removedBuildingModule)
    {
        // Copies the flag back from the building's parent biome effect, so a building leaving
        // range degrades again only if its biome says so.
        removedBuildingModule.alwaysDegradeIntegrity = removedBuildingModule.buildingParentBiome.biomeEffect.alwaysDegradeIntegrity;
    }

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

}
