/*
 * Lets a sonar tower launch a limited number of sonar beacons and frees each slot again after a
 * cooldown. LaunchSonarBeacon checks CanPlaceBeacon, records the tower and the chosen scan type,
 * and hands a sonar beacon prefab to the object placement controller. When the check fails,
 * CanPlaceBeaconMessage supplies the alert text. IncreaseNumberOfSonarBeacons counts a launched
 * beacon and restarts the cooldown, and a once-a-second countdown coroutine frees the slots until
 * none remain. Of the building callbacks, only the one before placement (which shows the launch
 * range) and the one on destruction (which leaves the tower manager's list) do anything.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class SonarTowerModule : MonoBehaviour, IBuildingFunctions
{
    [SerializeField] public BuildingModule buildingModule;
    public float maxSonarBeaconLaunchRange = 300;
    public int maxNumberOfSonarBeacons = 3;
    /// <summary>
    /// Beacons counted against maxNumberOfSonarBeacons; IncreaseNumberOfSonarBeacons raises it and
    /// the countdown coroutine lowers it one at a time.
    /// </summary>
    [HideInInspector] public int currentNumberOfSonarBeacons;
    int currentBeaconCooldown;
    /// <summary>
    /// Seconds the countdown waits before freeing one beacon slot; every launch restarts the
    /// countdown from this value.
    /// </summary>
    public int launchBeaconCooldown = 60;
    public SonarScanType sonarScanType;

    /// <summary>
    /// One instance is reused by every tick of the countdown coroutine.
    /// </summary>
    WaitForSeconds secondDelay = new WaitForSeconds(1);

    public event System.EventHandler<BuildingModule> OnCooldownChange;

    [HideInInspector]
    public int CurrentBeaconCooldown
    {
        get { return currentBeaconCooldown; }
        set
        {
            currentBeaconCooldown = value;
        }
    }

    public void LaunchSonarBeacon(SonarScanType sonarBeaconScanType)
    {

        // If this check fails, the alert text comes from CanPlaceBeaconMessage, which tests the
        // same two conditions.
        if (CanPlaceBeacon())
        {
            SceneReferenceController.SR.objectPlacement.currentSelectedSonarTowerModule = this;
            sonarScanType = sonarBeaconScanType;
            // First() throws if the building prefab list holds no building of type SonarBeacon.
            SceneReferenceController.SR.objectPlacement.SpawnGameObject(SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.buildings.Where(x => x.buildingModule.buildingType == BuildingTypesEnum.SonarBeacon).First().gameObject);
        }
        else
        {
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(CanPlaceBeaconMessage(), OutcomePanels.Invalid);
        }
    }

    public bool CanPlaceBeacon()
    {
        // E.g. with the default maximum of 3, counts 0 to 2 pass and 3 fails; a tower that isn't
        // fully functional fails at any count.
        if (buildingModule.FullyFunctional && currentNumberOfSonarBeacons < maxNumberOfSonarBeacons)
        {
            return true;
        }
        return false;
    }

    public string CanPlaceBeaconMessage()
    {
        // Functionality is checked first, so a non-functional tower at the beacon limit gets the
        // functionality alert.
        if (!buildingModule.FullyFunctional)
        {
            return Assets.SimpleLocalization.LocalizationManager.Localize("_AlertSonarTowerNotFullyFunctional");
        }
        if (currentNumberOfSonarBeacons >= maxNumberOfSonarBeacons)
        {
            return Assets.SimpleLocalization.LocalizationManager.Localize("_AlertPlacementInvalidSonarCooldown");
        }
        return "";
    }

    public void IncreaseNumberOfSonarBeacons()
    {
        currentNumberOfSonarBeacons += 1;
        // Resets the countdown even part-way through, so slots free a full launchBeaconCooldown
        // after the latest launch: with 60, beacons launched at 0 s and 30 s free their slots at
        // 90 s and 150 s.
        CurrentBeaconCooldown = launchBeaconCooldown;
        // One countdown chain runs while any beacon is out; a later launch only resets it.
        if (currentNumberOfSonarBeacons == 1)
        {
            StartCoroutine(DecreaseCurrentNumberOfSonarBeacons());
        }
    }

    /// <summary>
    /// Ticks once a second; at zero one beacon slot is freed and the cooldown is reset, and the
    /// chain goes on while beacons remain.
    /// </summary>
    IEnumerator DecreaseCurrentNumberOfSonarBeacons()
    {
        yield return secondDelay;

        CurrentBeaconCooldown--;

        if (CurrentBeaconCooldown == 0)
        {
            // The count check keeps the slot count from going below zero.
            if (currentNumberOfSonarBeacons >= 1)
            {
                currentNumberOfSonarBeacons--;
                CurrentBeaconCooldown = launchBeaconCooldown;
            }

        }
        // Each tick starts its successor and then ends; once the count reaches zero no successor
        // starts, and the next launch begins a new chain.
        if (currentNumberOfSonarBeacons > 0)
        {
            StartCoroutine(DecreaseCurrentNumberOfSonarBeacons());
        }
    }

    public void OnPrePlacement()
    {
        var laungRangeDoubled = maxSonarBeaconLaunchRange * 2;
        // Scale is twice the launch range on each axis, e.g. 300 becomes 600.
        buildingModule.objectAreaOfEffect.gameObject.transform.localScale = new Vector3(laungRangeDoubled, laungRangeDoubled, laungRangeDoubled);
        buildingModule.objectAreaOfEffect.gameObject.SetActive(true);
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
        // Removes the tower's BuildingModule, not this component, from the sonar tower manager's
        // list.
        SceneReferenceController.SR.sonarTowerManager.sonarTowers.Remove(buildingModule);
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
