/*
 * Completes a point-of-interest step when a POI expedition event finishes, either for any point or
 * only for one whose type matches pointOfInterestType. TaskEnter picks the handler from
 * allowAnyPointOfInterest and subscribes it to OnPOIEventComplete. TaskComplete removes the
 * handler chosen by the same flag, so the flag must not change between the two calls.
 */
using System.Linq;
using UnityEngine;

public class DiscoverPointOfInterestTask : EventTaskBase
{
    public bool allowAnyPointOfInterest = false;
    public PointOfInterestTypes pointOfInterestType;
    private PointOfInterest poi;
    private bool doOnce;

    public override void TaskEnter()
    {
        poi = null;

        if (allowAnyPointOfInterest)
        {
            SceneReferenceController.SR.eventManager.OnPOIEventComplete += AnyPOIExpeditionCompleted;
        }
        else
        {
            //check if assigned poi is already discovered
            poi = SceneReferenceController.SR.pointOfInterestController.pointsOfInterest.FirstOrDefault(x => x.pointOfInterestType == pointOfInterestType);

            //if it was assigned as the tutorial anomaly, or it's already been explored, don't worry about it.
            if (!poi.pointOfInterestUnknown && poi.isDiscovered)
            {
                // A point that is already known and discovered counts as done. Returning here
                // skips both the scan request and the subscription.
                TaskComplete();
                return;
            }

            //if not scanned, request scan
            if (!SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.Contains(poi))
            {
                // Scans are requested only for points that are missing from the sonar tower's
                // scanned list.
                SceneReferenceController.SR.sonarTowerManager.SonarDiscoverSpecificPOI(poi.pointOfInterestType);
            }

            SceneReferenceController.SR.eventManager.OnPOIEventComplete += SpecificPOIExpeditionCompleted;
        }
    }

    //POI lit, check if built light, and if accepted POI, then complete Discover
    public void POIDiscoverCheck(bool lit)
    {
        // Completes only when lit is true, doOnce is set and IsLitByBuiltLight succeeds.
        if (lit)
        {
            if (doOnce && IsLitByBuiltLight())
            {
                TaskComplete();
                return;
            }
        }
    }

    public void AnyPOIExpeditionCompleted(object o, PointOfInterest value)
    {
        // Unity's object truth test skips a null or destroyed point, and any other point completes
        // the task.
        if (value)
        {
            TaskComplete();
        }
    }

    public void SpecificPOIExpeditionCompleted(object o, PointOfInterest value)
    {
        // Matches by type, not by the instance found in TaskEnter.
        if (value.pointOfInterestType == pointOfInterestType)
        {
            TaskComplete();
        }
    }

    public override void TaskComplete()
    {
        base.TaskComplete();
        doOnce = false;

        if(allowAnyPointOfInterest)
        {
            SceneReferenceController.SR.eventManager.OnPOIEventComplete -= AnyPOIExpeditionCompleted;
        }
        else
        {
            SceneReferenceController.SR.eventManager.OnPOIEventComplete -= SpecificPOIExpeditionCompleted;
        }
    }

    private bool IsLitByBuiltLight()
    {
        for (int i = 0; i < SceneReferenceController.SR.areaLightManager.areaLightBuildingModules.Count; i++)
        {
            // True for the first non-Beacon light closer than its placeableRange. For example, a
            // light 8 units away with range 10 counts, but one exactly 10 away does not.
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
