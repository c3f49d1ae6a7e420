/*
 * Tracks every registered area light and decides which buildings, submarines, resources, habitats,
 * points of interest and environment objects fall within a light's placeableRange. Lights are
 * registered through AddAreaLight and RemoveAreaLight, and the range checks read each module's
 * lightSettingsSC.lightSettings. Initialise starts one repeating coroutine that refreshes
 * submarine lighting and camera distances every half second. CheckAllRanges runs the heavier
 * building, resource, point-of-interest and environment passes and then raises
 * RecalculateLightsEventHandler. UV and emergency colour changes run as a coroutine that fades
 * every non-beacon light over one second.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

// This class manages the area light modules. This class is what manages
// the level of light provided by each light module. Each module calls
// RecalculateLightsEventHandler when the light level for another object
// may have to be adjusted
public class AreaLightManager : MonoBehaviour, IInitialise
{
    [Header("General References")]
    public BuildingManager buildingManager;
    public ControllableUnitManager controllableUnitManager;
    /// <summary>
    /// These masks filter the OverlapSphere queries: buildingLayer in CheckBuildingRanges,
    /// resourceLayer in CheckResourceRanges and environmentLayer in CheckEnvironmentObjectRanges.
    /// An empty mask makes that query find nothing.
    /// </summary>
    public LayerMask resourceLayer;
    public LayerMask buildingLayer;
    public LayerMask environmentLayer;
    /// <summary>
    /// Read only by CheckResourceRanges to redraw the resource and fuel lenses. CheckAllRanges
    /// reaches its lens through SceneReferenceController instead.
    /// </summary>
    [SerializeField] private LensController lensController;

    [Header("To Get List of Resource Objects")]
    public ResourceManager resourceManager;

    [Header("To Get List of Poimts of Interest")]
    public PointOfInterestController pointOfInterestController;

    [Header("Emergency Mode")]
    public Color emergencyModeLightColor;

    // List of all area lights
    [Header("List of AreaLightModules")]
    public ObservableCollection<BuildingModule> areaLightBuildingModules = new ObservableCollection<BuildingModule>();

    // Delay for checks so that objects in light is more optimised
    private bool checkBuildings = true;
    private bool checkSubmarines = true;
    private bool checkResources = true;
    private bool checkPOIS = true;
    /// <summary>
    /// The cached WaitForSeconds objects are reused on every loop, so a coroutine does not create a
    /// new yield object on each pass. The 0.5-second submarine delay paces
    /// CheckSubmarineRangesUpdate.
    /// </summary>
    private WaitForSeconds checkRangesForBuildingsDelay = new WaitForSeconds(0.5f);
    private WaitForSeconds checkRangesForSubmarinesDelay = new WaitForSeconds(0.5f);
    private WaitForSeconds checkRangesForResourcesDelay = new WaitForSeconds(2f);
    private WaitForSeconds checkRangesForPOISDelay = new WaitForSeconds(2f);

    [SerializeField]
    [Space(20)]
    private GameObject mapLightGameObject;

    // Event for recalculating the lights when changes are made
    public event System.EventHandler RecalculateLightsEventHandler;

    // IInitialise Implementation. When the scene is loaded, this will
    // start checking ranges of objects in light periodically in a coroutine,
    // so that we don't check for nearby objects every frame for each
    // light module.
    public void Initialise(bool isLoaded)
    {
        // isLoaded is not consulted, so fresh and loaded scenes start the same checks.
        ToggleCoroutines(true);
    }

    // Start or stop the continuous checks in the lights
    public void ToggleCoroutines(bool toggle)
    {
        // Stopping every coroutine on this behaviour first keeps a repeated call from running two
        // check loops at once. It also halts any UVModeTransition in progress before that
        // transition's flicker-off and final colour set.
        StopAllCoroutines();

        if (toggle)
        {
            StartCoroutine(CheckSubmarineRangesUpdate());
        }
    }

    // Add and remove lights from the list that are added/removed from the
    // scene
    public void AddAreaLight(BuildingModule lightBuildingModule)
    {
        // Null modules and duplicates are ignored, so each check visits a light once.
        if (lightBuildingModule != null && !areaLightBuildingModules.Contains(lightBuildingModule))
        {
            areaLightBuildingModules.Add(lightBuildingModule);
        }
    }

    public void RemoveAreaLight(BuildingModule lightBuildingModule)
    {
        if (lightBuildingModule != null)
        {
            // Removing a module that was never added leaves the collection unchanged.
            areaLightBuildingModules.Remove(lightBuildingModule);
        }
    }

    // Check if a game object is within the range of a light module. 
    // Used in the object placement manager to check if a object can be placed
    public bool CheckRangeForBuilding(BuildingModule objectBeingPlaced)
    {
        // Only fully functional lights count, and the distance test is strict. With placeableRange
        // 20, a building exactly 20 units away is out of range. With no lights registered the
        // result is false.
        bool isInRange = false;
        for (int i = 0; i < areaLightBuildingModules.Count; i++)
        {
            if (areaLightBuildingModules[i].FullyFunctional)
            {
                if (Vector3.Distance(objectBeingPlaced.gameObject.transform.position, areaLightBuildingModules[i].gameObject.transform.position) < areaLightBuildingModules[i].lightModule.lightSettingsSC.lightSettings.placeableRange)
                {
                    isInRange = true;
                    break;
                }
            }
        }

        if (isInRange)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    // This adds the building to list of lit object of the nearest light module
    public void AddBuildingToLight(BuildingModule bm)
    {
        // Picks the nearest light of any state whose placeable range reaches the building. The
        // building is marked lit only if that light is fully functional. With no light in range,
        // nothing happens.
        float tempDist;
        float minDist = 99999f;
        LightModule nearestLight = null;
        BuildingModule parentLightModule = null;
        for (int i = 0; i < areaLightBuildingModules.Count; i++)
        {
            tempDist = Vector3.Distance(bm.gameObject.transform.position, areaLightBuildingModules[i].gameObject.transform.position);

            if (tempDist < minDist && tempDist < areaLightBuildingModules[i].lightModule.lightSettingsSC.lightSettings.placeableRange)
            {
                parentLightModule = areaLightBuildingModules[i];
                nearestLight = areaLightBuildingModules[i].lightModule;
                minDist = tempDist;
            }
        }

        if (nearestLight != null)
        {
            bm.InLight(parentLightModule.FullyFunctional);
            // This entry lasts until CheckBuildingRanges next clears and rebuilds buildingsInRange
            // for that light.
            nearestLight.buildingsInRange.Add(bm);
        }

    }

    /// <summary>
    /// Returns the light module closest to position, regardless of range or FullyFunctional. It
    /// returns null when no lights are registered, and a light 99999 units or more away is never
    /// chosen.
    /// </summary>
    public LightModule FindNearestLight(Vector3 position)
    {
        float tempDist;
        float minDist = 99999f;
        LightModule nearestLight = null;
        for (int i = 0; i < areaLightBuildingModules.Count; i++)
        {
            tempDist = Vector3.Distance(position, areaLightBuildingModules[i].gameObject.transform.position);

            if (tempDist < minDist)
            {
                nearestLight = areaLightBuildingModules[i].lightModule;
                minDist = tempDist;
            }
        }

        return nearestLight;
    }

    // In the area light coroutines, check range and then wait a prespecified amout of
    // time before the next check
    private IEnumerator CheckSubmarineRangesUpdate()
    {
        // Each pass updates submarine lighting and camera distances, then waits 0.5 seconds before
        // repeating.
        while (checkSubmarines)
        {
            CheckSubmarineRanges();
            CheckCameraRange();
            yield return checkRangesForSubmarinesDelay;
        }
    }

    // Called when there is a major change to the lights, this checks all
    // the object types within range of all the lights
    public void CheckAllRanges()
    {
        // The four passes run before the snap highlight and the event, so listeners of
        // RecalculateLightsEventHandler see the updated lit states.
        CheckBuildingRanges();
        CheckResourceRanges();
        CheckPointsOfInterestRanges();
        CheckEnvironmentObjectRanges();

        // While the snappable-object lens is showing, the highlight of the building currently
        // being placed is redrawn to match the new ranges.
        if (SceneReferenceController.SR.lensController.snapableObjectLensActive)
        {
            SceneReferenceController.SR.lensController.SetBuildingsSnapObjectHighlight(SceneReferenceController.SR.objectPlacement.buildingModule, true);
        }

        // The event is raised with null event args, and only if something is subscribed.
        RecalculateLightsEventHandler?.Invoke(this, null);
    }

    // When lighting up all the grid squares (used in development mode),
    // this sets all the grid squares to be lit that are in range of light
    // modules
    public void SetAllLightGridAreasOn()
    {
        for (int i = 0; i < areaLightBuildingModules.Count; i++)
        {
            if (areaLightBuildingModules[i].FullyFunctional)
            {
                // Each fully functional light passes its centre, its placeableRange and one eighth
                // of that range to the terrain grid handler with the lit flag set.
                SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetTerrainGridSquaresLight(areaLightBuildingModules[i].transform.position, areaLightBuildingModules[i].lightModule.lightSettingsSC.lightSettings.placeableRange, (areaLightBuildingModules[i].lightModule.lightSettingsSC.lightSettings.placeableRange / 8f), true);
            }
        }
    }

    // Ensure that the buildings in range of the lights are set appropriately
    public void CheckBuildingRanges()
    {
        // Ordering on !FullyFunctional puts lights that are not fully functional first, so fully
        // functional lights are handled last. A building inside both a broken light's range and a
        // working light's range gets InLight(false) and then InLight(true), and the later call
        // wins.
        List<BuildingModule> fullyFunctionalFirst = areaLightBuildingModules.OrderByDescending(x => !x.FullyFunctional).ToList();

        for (int i = 0; i < fullyFunctionalFirst.Count; i++)
        {
            // Each light's list is rebuilt from scratch. This drops buildings that have left its
            // range since the last check.
            fullyFunctionalFirst[i].lightModule.buildingsInRange.Clear();

            Collider[] hitColliders = Physics.OverlapSphere(fullyFunctionalFirst[i].transform.position, fullyFunctionalFirst[i].lightModule.lightSettingsSC.lightSettings.placeableRange, buildingLayer);

            for (int j = 0; j < hitColliders.Length; j++)
            {
                BuildingModule tempBM = hitColliders[j].GetComponentInParent<BuildingModule>();

                // Buildings that have their own lightModule are never listed. A building is listed
                // once even when several of its colliders are hit, and a light never lists itself.
                if (tempBM.lightModule == null && !fullyFunctionalFirst[i].lightModule.buildingsInRange.Contains(tempBM) && !tempBM.Equals(fullyFunctionalFirst[i]))
                {
                    fullyFunctionalFirst[i].lightModule.buildingsInRange.Add(tempBM);
                }
            }

            for (int j = 0; j < fullyFunctionalFirst[i].lightModule.buildingsInRange.Count; j++)
            {
                if (fullyFunctionalFirst[i].lightModule.buildingsInRange[j] != null)
                {
                    if (fullyFunctionalFirst[i].FullyFunctional)
                    {
                        fullyFunctionalFirst[i].lightModule.buildingsInRange[j].InLight(true);

                    }
                    else
                    {
                        fullyFunctionalFirst[i].lightModule.buildingsInRange[j].InLight(false);
                    }
                }

            }
        }
    }

    // Checks which submarines are in range of lights, then adjust the modules
    // eqipment module to reflect if it has light
    public void CheckSubmarineRanges()
    {
        // Any registered light counts here, whether or not it is fully functional. A unit is lit
        // as soon as one light's placeableRange strictly contains it.
        for (int i = 0; i < controllableUnitManager.controllableUnits.Count; i++)
        {
            bool isInRange = false;

            for (int j = 0; j < areaLightBuildingModules.Count; j++)
            {
                if (Vector3.Distance(controllableUnitManager.controllableUnits[i].transform.position, areaLightBuildingModules[j].gameObject.transform.position) < areaLightBuildingModules[j].lightModule.lightSettingsSC.lightSettings.placeableRange)
                {
                    isInRange = true;
                    break;
                }
            }

            if (isInRange)
            {
                controllableUnitManager.controllableUnits[i].InLight(true);
            }
            else if (!isInRange)
            {
                controllableUnitManager.controllableUnits[i].InLight(false);
            }
        }
    }

    public void CheckResourceRanges()
    {
        // OrderBy is stable and puts false before true. The Move loop then rearranges the shared
        // collection itself into that order, so later passes and other methods visit
        // non-functional lights first. Each Move raises the collection's change notification.
        List<BuildingModule> fullyFunctionalLast = areaLightBuildingModules.OrderBy(x => x.FullyFunctional).ToList();

        for (int i = 0; i < fullyFunctionalLast.Count(); i++)
        {
            areaLightBuildingModules.Move(areaLightBuildingModules.IndexOf(fullyFunctionalLast[i]), i);
        }

        // Because working lights now come last, a resource covered by both a broken light and a
        // working light is first unlit, then relit, and ends Lit.
        for (int i = 0; i < areaLightBuildingModules.Count; i++)
        {
            // The overlap query runs only while both cached lists are empty. A light therefore
            // scans once and keeps its lists, and objects that enter range later are not collected
            // while either list has entries.
            if (areaLightBuildingModules[i].lightModule.resourcesInRange.Count <= 0 &&
                areaLightBuildingModules[i].lightModule.habitatsInRange.Count <= 0)
            {
                // The search radius is placeableRange plus 4. With placeableRange 20, objects up
                // to 24 units away are collected.
                Collider[] hitColliders = Physics.OverlapSphere(areaLightBuildingModules[i].transform.position, areaLightBuildingModules[i].lightModule.lightSettingsSC.lightSettings.placeableRange + 4, resourceLayer);

                for (int j = 0; j < hitColliders.Length; j++)
                {
                    if (hitColliders[j].gameObject.CompareTag("Resource"))
                    {
                        areaLightBuildingModules[i].lightModule.resourcesInRange.Add(hitColliders[j].GetComponentInParent<Resource>());
                    }

                    if (hitColliders[j].gameObject.CompareTag("Habitat"))
                    {
                        areaLightBuildingModules[i].lightModule.habitatsInRange.Add(hitColliders[j].GetComponentInParent<Habitat>());
                    }
                }
            }

            if (areaLightBuildingModules[i].FullyFunctional)
            {
                for (int j = 0; j < areaLightBuildingModules[i].lightModule.resourcesInRange.Count; j++)
                {
                    // Checking Lit before setting it keeps repeat entries out of litResources when
                    // several working lights share a resource. The null checks skip destroyed
                    // objects.
                    if (areaLightBuildingModules[i].lightModule.resourcesInRange[j] != null &&
                        areaLightBuildingModules[i].lightModule.resourcesInRange[j].Lit == false)
                    {
                        areaLightBuildingModules[i].lightModule.resourcesInRange[j].highlightOnHover = true;
                        areaLightBuildingModules[i].lightModule.resourcesInRange[j].Lit = true;
                        resourceManager.litResources.Add(areaLightBuildingModules[i].lightModule.resourcesInRange[j]);
                    }
                }

                for (int j = 0; j < areaLightBuildingModules[i].lightModule.habitatsInRange.Count; j++)
                {
                    if (areaLightBuildingModules[i].lightModule.habitatsInRange[j] != null &&
                        areaLightBuildingModules[i].lightModule.habitatsInRange[j].Lit == false)
                    {
                        areaLightBuildingModules[i].lightModule.habitatsInRange[j].highlightOnHover = true;
                        areaLightBuildingModules[i].lightModule.habitatsInRange[j].Lit = true;
                    }
                }

            }
            else
            {
                for (int j = 0; j < areaLightBuildingModules[i].lightModule.resourcesInRange.Count; j++)
                {
                    // Only resources that are currently Lit are switched off and removed from
                    // litResources, which mirrors the add path above.
                    if (areaLightBuildingModules[i].lightModule.resourcesInRange[j] != null && areaLightBuildingModules[i].lightModule.resourcesInRange[j].Lit)
                    {
                        areaLightBuildingModules[i].lightModule.resourcesInRange[j].highlightOnHover = false;
                        areaLightBuildingModules[i].lightModule.resourcesInRange[j].Lit = false;
                        resourceManager.litResources.Remove(areaLightBuildingModules[i].lightModule.resourcesInRange[j]);
                    }
                }

                for (int j = 0; j < areaLightBuildingModules[i].lightModule.habitatsInRange.Count; j++)
                {
                    if (areaLightBuildingModules[i].lightModule.habitatsInRange[j] != null && areaLightBuildingModules[i].lightModule.habitatsInRange[j].Lit)
                    {
                        areaLightBuildingModules[i].lightModule.habitatsInRange[j].highlightOnHover = false;
                        areaLightBuildingModules[i].lightModule.habitatsInRange[j].Lit = false;
                    }
                }
            }
        }

        // Active lenses are redrawn with -1 so they reflect the new lit set. Inactive lenses are
        // left alone.
        if (lensController.resourceLensActive)
        {
            lensController.SetResourceLens(-1);
        }

        if (lensController.fuelLensActive)
        {
            lensController.SetFuelLens(-1);
        }
    }

    public void CheckPointsOfInterestRanges()
    {
        for (int i = 0; i < pointOfInterestController.pointsOfInterest.Count; i++)
        {
            bool isInRange = false;

            for (int j = 0; j < areaLightBuildingModules.Count; j++)
            {
                if (areaLightBuildingModules[j].FullyFunctional)
                {
                    float dist = Vector3.Distance(pointOfInterestController.pointsOfInterest[i].transform.position, areaLightBuildingModules[j].gameObject.transform.position);

                    // A trench is tested by its snap points rather than its centre, and is lit
                    // when any snap point lies within placeableRange. The break below leaves only
                    // the snap-point loop, but isInRange then stays true for the remaining lights.
                    if (pointOfInterestController.pointsOfInterest[i].pointOfInterestType == PointOfInterestTypes.Trench)
                    {
                        for (int k = 0; k < pointOfInterestController.pointsOfInterest[i].snapPointsObjects.Length; k++)
                        {
                            if (Vector3.Distance(pointOfInterestController.pointsOfInterest[i].snapPointsObjects[k].transform.position, areaLightBuildingModules[j].gameObject.transform.position) < areaLightBuildingModules[j].lightModule.lightSettingsSC.lightSettings.placeableRange)
                            {
                                isInRange = true;
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (dist < (areaLightBuildingModules[j].lightModule.lightSettingsSC.lightSettings.placeableRange))
                        {
                            isInRange = true;
                            break;
                        }
                    }
                }
            }

            // Every point of interest has both flags rewritten on each call, not only those whose
            // state changed.
            if (isInRange)
            {
                pointOfInterestController.pointsOfInterest[i].highlightOnHover = true;
                pointOfInterestController.pointsOfInterest[i].Lit = true;
            }
            else if (!isInRange)
            {
                pointOfInterestController.pointsOfInterest[i].highlightOnHover = false;
                pointOfInterestController.pointsOfInterest[i].Lit = false;
            }
        }
    }

    public void CheckEnvironmentObjectRanges()
    {
        // This uses the same reordering as CheckResourceRanges, so fully functional lights come
        // last.
        List<BuildingModule> fullyFunctionalLast = areaLightBuildingModules.OrderBy(x => x.FullyFunctional).ToList();

        for (int i = 0; i < fullyFunctionalLast.Count(); i++)
        {
            areaLightBuildingModules.Move(areaLightBuildingModules.IndexOf(fullyFunctionalLast[i]), i);
        }

        for (int i = 0; i < areaLightBuildingModules.Count; i++)
        {
            // Environment objects are searched within a fixed 500-unit radius of each light,
            // whatever its light settings.
            Collider[] hitColliders = Physics.OverlapSphere(areaLightBuildingModules[i].transform.position, 500, environmentLayer);

            for (int j = 0; j < hitColliders.Length; j++)
            {
                LODGroupSwapper lodGroupSwapper = hitColliders[j].GetComponentInParent<LODGroupSwapper>();

                if (lodGroupSwapper != null)
                {
                    // For the first light in the reordered list, each swapper it finds receives
                    // int.MinValue through both AddLASV and AddLAFV before its +1 or -1.
                    if (i == 0)
                    {
                        lodGroupSwapper.AddLASV(int.MinValue);
                        lodGroupSwapper.AddLAFV(int.MinValue);
                    }

                    // The distance is compared with outerAngle plus 10. With outerAngle 30, a
                    // swapper 45 units away gets AddLASV and one 35 units away gets AddLAFV. Fully
                    // functional lights add 1 and the others add -1.
                    if (Vector3.Distance(areaLightBuildingModules[i].transform.position, lodGroupSwapper.transform.position) > (areaLightBuildingModules[i].lightModule.lightSettingsSC.lightSettings.outerAngle + 10))
                    {
                        if (areaLightBuildingModules[i].FullyFunctional)
                        {
                            lodGroupSwapper.AddLASV(1);
                        }
                        else
                        {
                            lodGroupSwapper.AddLASV(-1);
                        }
                    }
                    else
                    {
                        if (areaLightBuildingModules[i].FullyFunctional)
                        {
                            lodGroupSwapper.AddLAFV(1);
                        }
                        else
                        {
                            lodGroupSwapper.AddLAFV(-1);
                        }
                    }

                    // SetLODs runs after each value is added, so a swapper reached by several
                    // lights is updated once per light.
                    lodGroupSwapper.SetLODs(true);
                }
            }
        }
    }

    public void CheckCameraRange()
    {
        // Camera.main is null when no camera is tagged MainCamera. In that case the distance
        // update is skipped for this pass.
        if (Camera.main != null)
        {
            for (int i = 0; i < areaLightBuildingModules.Count; i++)
            {
                float dist = Vector3.Distance(Camera.main.transform.position, areaLightBuildingModules[i].transform.position);
                areaLightBuildingModules[i].lightModule.DistanceFromCameraCheck(dist);
            }
        }
    }

    public bool IsLitPosition(Vector3 position)
    {
        // Any registered light counts, functional or not. The result is false when no lights exist
        // or when the position is at or beyond every placeableRange.
        bool isInRange = false;

        for (int j = 0; j < areaLightBuildingModules.Count; j++)
        {
            if (Vector3.Distance(position, areaLightBuildingModules[j].gameObject.transform.position) < areaLightBuildingModules[j].lightModule.lightSettingsSC.lightSettings.placeableRange)
            {
                isInRange = true;
                break;
            }
        }

        return isInRange;
    }

    // Emergency mode ON
    public void EmergencyModeEnter()
    {
        // This runs only while UV mode is off. isOn is then false, so the fade runs from 1 to 0.
        // The final colour is Emergency if the resource controller reports emergency mode, and
        // Default otherwise.
        if (!SceneReferenceController.SR.threatManager.UVMode)
        {
            StartCoroutine(UVModeTransition(SceneReferenceController.SR.threatManager.UVMode, 1));
        }
    }

    // Emergency mode OFF
    public void EmergencyModeExit()
    {

        for (int i = 0; i < areaLightBuildingModules.Count; i++)
        {
            // Every light, beacons included, leaves emergency mode before the colour fade, which
            // itself skips beacons.
            areaLightBuildingModules[i].lightModule.EmergencyModeExit();
        }

        if (!SceneReferenceController.SR.threatManager.UVMode)
        {
            StartCoroutine(UVModeTransition(SceneReferenceController.SR.threatManager.UVMode, 1));
        }
    }

    /// <summary>
    /// Returns the closest light's BuildingModule with no range or state filter. Mathf.Infinity as
    /// the start lets any distance qualify, so null comes back only for an empty collection.
    /// </summary>
    public BuildingModule GetNearestLight(Vector3 position)
    {
        float nearestLightDist = Mathf.Infinity;
        BuildingModule nearestLight = null;

        for (int i = 0; i < areaLightBuildingModules.Count; i++)
        {
            float tempDist = Vector3.Distance(position, areaLightBuildingModules[i].gameObject.transform.position);

            if (tempDist < nearestLightDist)
            {
                nearestLightDist = tempDist;
                nearestLight = areaLightBuildingModules[i];
            }
        }

        return nearestLight;
    }

    public void SetUVMode(bool isOn, System.Action callback = null)
    {
        StartCoroutine(UVModeTransition(isOn, 1, true, callback));
    }

    private IEnumerator UVModeTransition(bool isOn, float duration, bool affectAmbientVolume = false, System.Action callback = null)
    {
        // The level starts at the far end from its target: 0 when turning UV on and 1 when turning
        // it off.
        float transitionLevel = (isOn) ? 0 : 1;
        float currentTime = 0.0f;

        for (int i = 0; i < areaLightBuildingModules.Count; i++)
        {
            // Beacons are left out of the flicker, the colour lerp and the final colour set.
            if (areaLightBuildingModules[i].buildingType != BuildingTypesEnum.Beacon)
            {
                areaLightBuildingModules[i].lightModule.LightFlickerOn();
            }
        }

        while (currentTime < duration)
        {
            currentTime += Time.deltaTime;
            // MoveTowards steps by deltaTime divided by duration, so the level covers the full 0
            // to 1 span in duration seconds. For example, with duration 1 and 0.02-second frames,
            // each frame moves it 0.02 and the loop ends after about 50 frames.
            transitionLevel = Mathf.MoveTowards(transitionLevel, (isOn) ? 1 : 0, (Time.deltaTime / duration));

            for (int i = 0; i < areaLightBuildingModules.Count; i++)
            {
                if (areaLightBuildingModules[i].buildingType != BuildingTypesEnum.Beacon)
                {
                    areaLightBuildingModules[i].lightModule.LerpUVColour(transitionLevel);
                }
            }

            yield return null;
        }

        // The callback fires before the lights stop flickering and receive their final colour.
        callback?.Invoke();

        for (int i = 0; i < areaLightBuildingModules.Count; i++)
        {
            if (areaLightBuildingModules[i].buildingType != BuildingTypesEnum.Beacon)
            {
                areaLightBuildingModules[i].lightModule.LightFlickerOff();

                // The final colour is UV when turning on. When turning off, it is Emergency while
                // the resource controller is in emergency mode, and Default otherwise.
                areaLightBuildingModules[i].lightModule.SetBiomeLightColor((isOn) ? LightType.UV : ((SceneReferenceController.SR.resourceController.IsEmergencyMode) ? LightType.Emergency : LightType.Default));
            }
        }
    }

    public void ToggleLightsOnMode()
    {
        // The map light object is shown exactly while the developer placeInDarkness flag is true
        // after the flip.
        DeveloperMode.DM.placeInDarkness = !DeveloperMode.DM.placeInDarkness;

        mapLightGameObject.SetActive(DeveloperMode.DM.placeInDarkness);
    }
}
