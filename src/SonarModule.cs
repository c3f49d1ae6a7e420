/*
 * Drives a sonar beacon that tags one undiscovered habitat, point of interest or resource per
 * scan. While the beacon is being placed, it subscribes a filter for its scan type to an
 * area-of-effect event, which refills an observable in-range list, and it pings louder as
 * candidates increase. OnPlacementComplete stops the ping, registers the beacon with its parent
 * tower and records the candidate count. A scan of a fully functional beacon tags the head of that
 * list into the tower manager's shared scanned list, or reports and destroys the beacon when
 * nothing is tagged. Either way it plays an expanding ring. A once-a-second tick runs the cooldown
 * and the powered animation flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;
using System.Collections.ObjectModel;
using System;

public class SonarModule : MonoBehaviour, ISaveable, IBuildingFunctions
{
    #region VARIABLES

    [HideInInspector] public ResourceManager resourceManager;
    [HideInInspector] public SonarTowerManager sonarTowerManager;

    /// <summary>
    /// Half the target ring width: IncreaseRadius stops at scanRange * 2 plus the tower manager's
    /// scanRangeIncrease.
    /// </summary>
    public int scanRange = 100;

    [SerializeField] private BuildingModule sonarBeaconBuildingModule;
    [HideInInspector] public SonarTowerModule parentSonarTowerModule;

    [Header("Sonar Beacon Variables")]
    [HideInInspector] public SonarScanType sonarScanType;
    /// <summary>
    /// Number of matching objects in range when placement completed. It is reported in the alert
    /// when a scan finds nothing new to tag.
    /// </summary>
    private int thisBeaconsFoundObjects;
    /// <summary>
    /// Loop flag of IncreaseRadius. It is cleared when the ring reaches full size and set back
    /// afterwards so the next scan animates again.
    /// </summary>
    private bool increasing = true;

    [SerializeField] private bool isCoolingDown;
    [SerializeField] private float coolDownTime = 60;
    /// <summary>
    /// Counts down by checkSonarScanDelayTime on each tick while isCoolingDown is set.
    /// </summary>
    private float coolDownTimeRemaining;

    [Header("In Range Objects Lists")]
    public ObservableCollection<Resource> inRangeResources = new ObservableCollection<Resource>();
    public ObservableCollection<Habitat> inRangeHabitats = new ObservableCollection<Habitat>();
    public ObservableCollection<PointOfInterest> inRangePOIs = new ObservableCollection<PointOfInterest>();

    //Effects
    [Header("Effects")]
    [SerializeField] private GameObject areaOfEffectCylinder;
    [SerializeField] private AreaOfEffectModule areaOfEffectModule;
    [SerializeField] private AudioSource sonarPingAudio;
    [SerializeField] private AudioSource sonarPrePlacementPingAudio;

    //Unity Actions
    [Header("Unity Actions")]
    private UnityAction<List<PointOfInterest>> checkPOIsAction;
    private UnityAction<List<Habitat>> checkHabitatsAction;
    private UnityAction<List<Resource>> checkResourcesAction;

    //Coroutine Hookups and Waits
    private static float checkSonarScanDelayTime = 1f;
    /// <summary>
    /// Cached waits are reused rather than allocating a new WaitForSeconds on every tick. The
    /// cooldown wait and the cooldown decrement both use checkSonarScanDelayTime, so they stay in
    /// step.
    /// </summary>
    WaitForSeconds checkSonarScanDelay = new WaitForSeconds(checkSonarScanDelayTime);
    WaitForSeconds increaseRadiusDelay = new WaitForSeconds(0.04f);
    /// <summary>
    /// Handle of the placement ping loop, stopped in OnPlacementComplete.
    /// </summary>
    Coroutine lastRoutine;
    #endregion



    #region SONAR SCANS

    public void Start()
    {
        // Starts the once-a-second tick that runs the cooldown and refreshes the animator's power
        // flag.
        StartCoroutine(SonarTowerCoolDownTick());
    }

    #region CHECK SONAR COOLDOWN TICK
    IEnumerator SonarTowerCoolDownTick()
    {
        if (isCoolingDown)
        {
            // Example: with 2 seconds left, the ticks give 1 and then 0. The third tick clears
            // isCoolingDown and reloads coolDownTimeRemaining with coolDownTime, so the next
            // cooldown starts full.
            if (coolDownTimeRemaining > 0)
            {
                coolDownTimeRemaining -= checkSonarScanDelayTime;
            }
            else
            {
                coolDownTimeRemaining = 0;
                isCoolingDown = false;

                coolDownTimeRemaining = coolDownTime;
            }
        }

        UpdateAnimator();

        yield return checkSonarScanDelay;

        // The tick restarts itself as a new coroutine instead of looping.
        StartCoroutine(SonarTowerCoolDownTick());
    }
    #endregion

    #region SONAR SCANS
    public void InitiateSonarScan()
    {
        // A beacon that is not fully functional ignores the scan request.
        if (sonarBeaconBuildingModule.FullyFunctional == true)
        {
            SonarScan();
        }
    }

    public void SonarScan()
    {
        List<string> msgParams = new List<string>(2);

        bool doTagNewObject = false; 

        // The upper-cased scan type is the first alert parameter; the found count is added only
        // for the beacon alert.
        msgParams.Add(sonarScanType.ToString().ToUpper());

        //Check and Detect Whole Room or Biome for which item is Desired, then tag it
        switch (sonarScanType)
        {
            case SonarScanType.Habitat:
                //Tag Habitat
                doTagNewObject = CheckAndTagInRangeHabitats();
                break;
            case SonarScanType.PointOfInterest:
                //Tag Point of Interest
                doTagNewObject = CheckAndTagInRangePointsOfInterest();
                break;
            // Fuel and Ore share the resource check, because GetInRangeResources has already
            // filtered the list by type.
            case SonarScanType.Fuel:
                //Tag Fuel
                doTagNewObject = CheckAndTagInRangeResources();
                break;
            case SonarScanType.Ore:
                //Tag Ore
                doTagNewObject = CheckAndTagInRangeResources();
                break;
            default:
                break;
        }

        // When nothing new could be tagged, the beacon reports its placement count, or an invalid
        // alert if it found none, then switches off and is destroyed. The ping flag, sound and
        // ring below run in both cases.
        if(doTagNewObject == false)
        {
            if(thisBeaconsFoundObjects > 0)
            {
                msgParams.Add(thisBeaconsFoundObjects.ToString());
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(msgParams, OutcomePanels.Beacon);
            }
            else
            {
                SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_UnableToFindResourceText", OutcomePanels.Invalid);
            }

            //Modify Building State
            //Shut Down Building
            sonarBeaconBuildingModule.ToggleActivity(false);

            //Call to Destroy Building Instance
            SceneReferenceController.SR.buildingManager.DestroyBuilding(sonarBeaconBuildingModule);
        }

        sonarTowerManager.pingedArea = true;

        sonarPingAudio.Play();

        StartCoroutine(IncreaseRadius());
    }

    /// <summary>
    /// Grows the ring cylinder by 5 on x and z every 0.04 seconds. Example: scanRange 100 with no
    /// range increase gives a target of 200. Starting from width 1, the ring reaches 201 after 40
    /// steps, about 1.6 seconds, and then hides.
    /// </summary>
    IEnumerator IncreaseRadius()
    {
        while (increasing == true)
        {
            if (areaOfEffectCylinder.gameObject.activeSelf == false)
            {
                areaOfEffectCylinder.gameObject.SetActive(true);
                // A hidden ring is first reset to width 1 and a fixed height of 70.
                areaOfEffectCylinder.transform.localScale = new Vector3(1f, 70f, 1f);
            }

            areaOfEffectCylinder.transform.localScale += new Vector3(5f, 0f, 5f);

            if (areaOfEffectCylinder.transform.localScale.x >= scanRange * 2 + sonarTowerManager.scanRangeIncrease)
            {
                areaOfEffectCylinder.gameObject.SetActive(false);
                increasing = false;
            }

            yield return increaseRadiusDelay;
        }

        // Collapsing the scale and setting increasing back to true leave the ring ready for the
        // next scan.
        areaOfEffectCylinder.transform.localScale = new Vector3(0f, 0f, 0f);
        increasing = true;
    }
    #endregion

    #region UPDATE ANIMATOR PARAMS

    public void UpdateAnimator()
    {
        // Example: CurrentPower 5 against RequiredPower 5 counts as powered.
        if (sonarBeaconBuildingModule.CurrentPower >= sonarBeaconBuildingModule.RequiredPower)
        {
            sonarBeaconBuildingModule.childBuildingPrefab.animationController.SetBoolParam("isPowered", true);
        }
        else
        {
            sonarBeaconBuildingModule.childBuildingPrefab.animationController.SetBoolParam("isPowered", false);
        }
    }

    #endregion

    #region GET IN RANGE OBJECTS
    private void GetInRangeResources(List<Resource> resources)
    {
        // Clearing from the back keeps indices valid while each Remove raises the collection's
        // change notification.
        for (int i = inRangeResources.Count - 1; i >= 0; i--)
        {
            inRangeResources.Remove(inRangeResources[i]);
        }

        for (int i = 0; i < resources.Count; ++i)
        {
            // Keeps only objects not yet tagged, lit or discovered. Fuel keeps Coal and Oil and
            // Ore keeps the listed material types; other scan types add nothing here.
            if (resources[i].IsTaggedBySonar == false && resources[i].Lit == false && resources[i].isDiscovered == false)
            {
                if (sonarScanType == SonarScanType.Fuel)
                {
                    if (resources[i].resourceType == ResourceType.Coal || resources[i].resourceType == ResourceType.Oil)
                    {
                        inRangeResources.Add(resources[i]);
                    }
                }
                else if (sonarScanType == SonarScanType.Ore)
                {
                    if (resources[i].resourceType == ResourceType.Aluminium ||
                        resources[i].resourceType == ResourceType.QuartzGlass ||
                        resources[i].resourceType == ResourceType.Concrete ||
                        resources[i].resourceType == ResourceType.Iron ||
                        resources[i].resourceType == ResourceType.Steel ||
                        resources[i].resourceType == ResourceType.Copper ||
                        resources[i].resourceType == ResourceType.Lead
                        )
                    {
                        inRangeResources.Add(resources[i]);
                    }
                }
            }
        }
    }

    private void GetInRangeHabitats(List<Habitat> habitats)
    {
        // Same back-to-front clear as the resource list, followed by the same tagged, lit and
        // discovered filter with no type check.
        for (int i = inRangeHabitats.Count - 1; i >= 0; i--)
        {
            inRangeHabitats.Remove(inRangeHabitats[i]);
        }

        for (int i = 0; i < habitats.Count; ++i)
        {
            if (habitats[i].IsTaggedBySonar == false && habitats[i].Lit == false && habitats[i].isDiscovered == false)
            {
                inRangeHabitats.Add(habitats[i]);
            }
        }
    }

    private void GetInRangePointsOfInterest(List<PointOfInterest> poi)
    {
        for (int i = inRangePOIs.Count - 1; i >= 0; i--)
        {
            inRangePOIs.Remove(inRangePOIs[i]);
        }

        for (int i = 0; i < poi.Count; ++i)
        {
            // Points of interest are filtered on tagging and completion only, with no lit or
            // discovered check.
            if (poi[i].IsTaggedBySonar == false && poi[i].poiCompleted == false)
            {
                inRangePOIs.Add(poi[i]);
            }
        }
    }

    #endregion

    #region CHECK AND TAG IN RANGE OBJECTS

    /// <summary>
    /// Only the head of the list is examined. It is tagged when it is still untagged, unlit,
    /// undiscovered and absent from the tower manager's shared scannedResources, then removed so
    /// the next scan examines the next entry. The shared list keeps other beacons from tagging it
    /// again. A head that fails these checks makes the scan return false even if later entries
    /// would qualify.
    /// </summary>
    private bool CheckAndTagInRangeResources()
    {
        if (inRangeResources.Count > 0)
        {
            if (inRangeResources[0].IsTaggedBySonar == false && inRangeResources[0].Lit == false && inRangeResources[0].isDiscovered == false && SceneReferenceController.SR.sonarTowerManager.scannedResources.Contains(inRangeResources[0]) == false)
            {
                inRangeResources[0].IsTaggedBySonar = true;
                SceneReferenceController.SR.sonarTowerManager.scannedResources.Add(inRangeResources[0]);

                inRangeResources.RemoveAt(0);

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Same head-of-list rule as the resource check, against the shared scannedPointsOfInterest
    /// list and without the lit or discovered checks.
    /// </summary>
    private bool CheckAndTagInRangePointsOfInterest()
    {
        if (inRangePOIs.Count > 0)
        {
            if (inRangePOIs[0].IsTaggedBySonar == false && inRangePOIs[0].poiCompleted == false && SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.Contains(inRangePOIs[0]) == false)
            {
                inRangePOIs[0].IsTaggedBySonar = true;
                SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.Add(inRangePOIs[0]);

                inRangePOIs.RemoveAt(0);

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Same head-of-list rule as the resource check, against the shared scannedHabitats list.
    /// </summary>
    private bool CheckAndTagInRangeHabitats()
    {
        if (inRangeHabitats.Count > 0)
        {
            if (inRangeHabitats[0].IsTaggedBySonar == false && inRangeHabitats[0].Lit == false && inRangeHabitats[0].isDiscovered == false && SceneReferenceController.SR.sonarTowerManager.scannedHabitats.Contains(inRangeHabitats[0]) == false)
            {
                inRangeHabitats[0].IsTaggedBySonar = true;
                SceneReferenceController.SR.sonarTowerManager.scannedHabitats.Add(inRangeHabitats[0]);

                inRangeHabitats.RemoveAt(0);

                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }

    #endregion

    #endregion


    #region BUILDING FUNCTIONS
    public void OnPrePlacement()
    {
        // Each scan type subscribes its filter to the matching area-of-effect event, so only that
        // type's in-range list is refreshed during placement, and then starts the ping loop. Fuel
        // and Ore both use the resource event.
        switch (sonarScanType)
        {
            case SonarScanType.Habitat:
                checkHabitatsAction = new UnityAction<List<Habitat>>(GetInRangeHabitats);
                areaOfEffectModule.AOEHabitatEvent.SYLALIAAddListener(checkHabitatsAction);

                lastRoutine = StartCoroutine(SonarPrePlacementAudio());
                break;
            case SonarScanType.PointOfInterest:
                checkPOIsAction = new UnityAction<List<PointOfInterest>>(GetInRangePointsOfInterest);
                areaOfEffectModule.AOEPOIEvent.SYLALIAAddListener(checkPOIsAction);

                lastRoutine = StartCoroutine(SonarPrePlacementAudio());
                break;
            case SonarScanType.Fuel:
                checkResourcesAction = new UnityAction<List<Resource>>(GetInRangeResources);
                areaOfEffectModule.AOEResourceEvent.SYLALIAAddListener(checkResourcesAction);

                lastRoutine = StartCoroutine(SonarPrePlacementAudio());
                break;
            case SonarScanType.Ore:
                checkResourcesAction = new UnityAction<List<Resource>>(GetInRangeResources);
                areaOfEffectModule.AOEResourceEvent.SYLALIAAddListener(checkResourcesAction);

                lastRoutine = StartCoroutine(SonarPrePlacementAudio());
                break;
            default:
                break;
        }
    }

    private IEnumerator SonarPrePlacementAudio()
    {
        while (true)
        {
            // Sums all three lists, including entries restored by LoadData.
            int resourceCount = inRangeResources.Count() + inRangePOIs.Count() + inRangeHabitats.Count();

            // Volume grows by 0.075 per counted object; 4 objects give 0.3.
            sonarPrePlacementPingAudio.volume = 0.075f * resourceCount;

            sonarPrePlacementPingAudio.Play();

            yield return new WaitForSeconds(2);
        }
    }

    public void OnCancelPrePlacement() { }

    public void OnPlacementComplete() 
    {
        areaOfEffectCylinder.transform.localScale = new Vector3(0f, 0f, 0f);
        areaOfEffectCylinder.gameObject.SetActive(false);

        // lastRoutine was set in OnPrePlacement for each named scan type.
        StopCoroutine(lastRoutine);

        sonarPrePlacementPingAudio.Stop();
        // The parent tower counts this beacon once its placement completes.
        parentSonarTowerModule.IncreaseNumberOfSonarBeacons();

        // Snapshots the size of the matching list into thisBeaconsFoundObjects for the scan alert.
        switch (sonarScanType)
        {
            case SonarScanType.Habitat:
                thisBeaconsFoundObjects = inRangeHabitats.Count();
                break;
            case SonarScanType.PointOfInterest:
                thisBeaconsFoundObjects = inRangePOIs.Count();
                break;
            case SonarScanType.Fuel:
                thisBeaconsFoundObjects = inRangeResources.Count();
                break;
            case SonarScanType.Ore:
                thisBeaconsFoundObjects = inRangeResources.Count();
                break;
            default:
                break;
        }
    }

    public void OnConstructionComplete() {}

    public void OnFunctional() {}

    public void OnNonFunctional() {}

    public void OnSelect() { }

    public void OnDeselect() { }

    public void OnDestroyBuilding()
    {
        // Closes the building panel if it is open for this beacon.
        SceneReferenceController.SR.menuController.menuControllerClickableObject.CloseOpenBuildingPanel(sonarBeaconBuildingModule);
    }

    public void OnConnectionCompleteMale(BuildingModule buildingModule) { }

    public void OnConnectionCompleteFemale(BuildingModule buildingModule) { }

    public ValidityResponse OnValidityCheck()
    {
        // Placement validity is decided entirely by the parent tower; the message is fetched even
        // when placement is allowed.
        string message = parentSonarTowerModule.CanPlaceBeaconMessage();

        return new ValidityResponse(parentSonarTowerModule.CanPlaceBeacon(), message);
    }

    #endregion



    #region SAVE/LOAD DATA

    public object SaveData()
    {
        // Objects are stored by unique ID; entries without a savable entity are skipped and so are
        // not restored.
        List<string> uniqueResourceIDs = new List<string>();

        for (int i = 0; i < inRangeResources.Count; i++)
        {
            if (inRangeResources[i].savableEntity != null)
            {
                uniqueResourceIDs.Add(inRangeResources[i].savableEntity.uniqueId);
            }
        }

        List<string> uniqueHabIDs = new List<string>();

        for (int i = 0; i < inRangeHabitats.Count; i++)
        {
            // Habitats look up SavableEntity as a component, while resources and points of
            // interest use their savableEntity field.
            if (inRangeHabitats[i].GetComponent<SavableEntity>() != null)
            {
                uniqueHabIDs.Add(inRangeHabitats[i].GetComponent<SavableEntity>().uniqueId);
            }
        }

        List<string> uniquePOIIDs = new List<string>();

        for (int i = 0; i < inRangePOIs.Count; i++)
        {
            if (inRangePOIs[i].savableEntity != null)
            {
                uniquePOIIDs.Add(inRangePOIs[i].savableEntity.uniqueId);
            }
        }

        var data = new SavableEntityData
        {
            increasing = increasing,
            sonarScanType = (int)sonarScanType,
            thisBeaconFoundObjects = thisBeaconsFoundObjects,
            coolDownTime = coolDownTime,
            coolDownTimeRemaining = coolDownTimeRemaining,
            isCoolingDown = isCoolingDown,
            inRangeResourceIDs = uniqueResourceIDs,
            inRangeHabitatIDs = uniqueHabIDs,
            inRangePOIIDs = uniquePOIIDs
        };
        // Every list is saved regardless of scan type, though placement fills only the list
        // matching sonarScanType.
        return data;
    }

    public void LoadData(object loadData)
    {
        SavableEntityData data = (SavableEntityData)loadData;

        // Manager references are read again from the scene controller; SonarScan and
        // IncreaseRadius both use sonarTowerManager.
        resourceManager = SceneReferenceController.SR.resourceManager;
        sonarTowerManager = SceneReferenceController.SR.sonarTowerManager;

        // The scan type is stored as its integer value and cast back here.
        sonarScanType = (SonarScanType)data.sonarScanType;
        increasing = data.increasing;
        thisBeaconsFoundObjects = data.thisBeaconFoundObjects;

        coolDownTime = data.coolDownTime;
        coolDownTimeRemaining = data.coolDownTimeRemaining;
        isCoolingDown = data.isCoolingDown;

        // IDs are turned back into scene objects through the prefab manager and appended in their
        // saved order, so later scans start from the same head entries.
        for (int i = 0; i < data.inRangeResourceIDs.Count; i++)
        {
            inRangeResources.Add(SceneReferenceController.SR.prefabManager.GetUniqueResource(data.inRangeResourceIDs[i]));
        }

        for (int i = 0; i < data.inRangeHabitatIDs.Count; i++)
        {
            inRangeHabitats.Add(SceneReferenceController.SR.prefabManager.GetUniqueHabitat(data.inRangeHabitatIDs[i]));
        }

        for (int i = 0; i < data.inRangePOIIDs.Count; i++)
        {
            inRangePOIs.Add(SceneReferenceController.SR.prefabManager.GetUniquePointOfInterest(data.inRangePOIIDs[i]));
        }

        // After a load the ring starts hidden and collapsed.
        areaOfEffectCylinder.transform.localScale = new Vector3(0f, 0f, 0f);
        areaOfEffectCylinder.gameObject.SetActive(false);
    }

    [Serializable]
    public struct SavableEntityData
    {
        public bool increasing;
        public bool pingedArea;
        public int sonarScanType;
        public int thisBeaconFoundObjects;
        public float coolDownTime;
        public float coolDownTimeRemaining;
        public bool isCoolingDown;
        public List<string> inRangeResourceIDs;
        public List<string> inRangeHabitatIDs;
        public List<string> inRangePOIIDs;
    }
    #endregion
}
