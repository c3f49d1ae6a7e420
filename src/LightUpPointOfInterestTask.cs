using System.Linq;
using UnityEngine;

/// <summary>
/// Completes when the configured point is lit by a built light other than a beacon.
/// </summary>
public class LightUpPointOfInterestTask : EventTaskBase
{
    public PointOfInterestTypes pointOfInterestType;
    private PointOfInterest poi;
    private bool doOnce;

    public override void TaskEnter()
    {
        //check if assigned poi is already discovered
        poi = SceneReferenceController.SR.pointOfInterestController.pointsOfInterest.FirstOrDefault(x => x.pointOfInterestType == pointOfInterestType);

        // doOnce is set true just before the test, so a point already lit on entry is checked here.
        doOnce = true;
        if (poi.Lit && doOnce)
        {
            if(IsLitByBuiltLight())
            {
                TaskComplete();
                return;
            }
        }

        // Otherwise the lit event completes this when the point is next lit by a built light.
        poi.onLit.AddListener(POIDiscoverCheck);
    }

    //POI lit, check if built light, and if accepted POI, then complete Discover
    public void POIDiscoverCheck(bool lit)
    {
        if (lit)
        {
            if (doOnce && IsLitByBuiltLight())
            {
                TaskComplete();
                return;
            }
        }
    }

    public override void TaskComplete()
    {
        base.TaskComplete();
        doOnce = false;
        poi.onLit.RemoveListener(POIDiscoverCheck);
    }

    private bool IsLitByBuiltLight()
    {
        for (int i = 0; i < SceneReferenceController.SR.areaLightManager.areaLightBuildingModules.Count; i++)
        {
            if (Vector3.Distance(SceneReferenceController.SR.areaLightManager.areaLightBuildingModules[i].transform.position, poi.transform.position)
                < SceneReferenceController.SR.areaLightManager.areaLightBuildingModules[i].lightModule.lightSettingsSC.lightSettings.placeableRange
                && SceneReferenceController.SR.areaLightManager.areaLightBuildingModules[i].buildingType != BuildingTypesEnum.Beacon) //not Beacon
            {
                return true;
            }
        }

        return false;
    }
}
