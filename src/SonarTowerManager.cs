using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// Keeps what the sonar has found (resources, points of interest and habitats), the placed sonar
/// towers and beacons, and the tower upgrades. After a beacon pings an area the scan cools down for
/// scanIntervalInSeconds.
/// </summary>
public class SonarTowerManager : MonoBehaviour
{
    public ObservableCollection<Resource> scannedResources = new ObservableCollection<Resource>();
    public ObservableCollection<PointOfInterest> scannedPointsOfInterest = new ObservableCollection<PointOfInterest>();
    public ObservableCollection<Habitat> scannedHabitats = new ObservableCollection<Habitat>();

    public List<BuildingModule> sonarBeacons = new List<BuildingModule>();
    public List<BuildingModule> sonarTowers = new List<BuildingModule>();

    /// <summary>
    /// 0 before any sonar upgrade; each upgrade raises it to its level.
    /// </summary>
    [Header("Upgrades")]
    public int unlockLevel;
    public float scanRangeIncrease;

    [Header("Scan Cooldown")]
    public bool pingedArea;
    public float scanIntervalInSeconds;

    public event EventHandler OnScanCooldownChange;

    private float currentScanCooldownTime;
    public float CurrentScanCooldownTime
    {
        get => currentScanCooldownTime;
        set
        {
            if (currentScanCooldownTime != value)
            {
                currentScanCooldownTime = value;
                OnScanCooldownChange?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    WaitForSeconds scanCooldownDelay = new WaitForSeconds(1f);

    private void Start()
    {
        StartCoroutine(ScanCooldownTick());
    }

    /// <summary>
    /// Once a second: while an area has been pinged the cooldown grows by one second, and when it
    /// reaches the scan interval it resets and the ping is cleared.
    /// </summary>
    IEnumerator ScanCooldownTick()
    {
        while (true)
        {
            yield return scanCooldownDelay;

            if (pingedArea)
            {
                if (CurrentScanCooldownTime + 1f >= scanIntervalInSeconds)
                {
                    CurrentScanCooldownTime = 0;
                    pingedArea = false;
                }
                else
                {
                    CurrentScanCooldownTime += 1f;
                }
            }
        }
    }

    /// <summary>
    /// Tags the first point of interest of the type that is neither lit nor already scanned, and
    /// adds it to the scanned list. Nothing happens when there is none.
    /// </summary>
    public void SonarDiscoverSpecificPOI(PointOfInterestTypes pointOfInterestType)
    {
        List<PointOfInterest> pointsOfInterest = SceneReferenceController.SR.pointOfInterestController.pointsOfInterest;

        for (int i = 0; i < pointsOfInterest.Count; i++)
        {
            if (pointsOfInterest[i] != null && pointsOfInterest[i].pointOfInterestType == pointOfInterestType
                && !pointsOfInterest[i].Lit && !scannedPointsOfInterest.Contains(pointsOfInterest[i]))
            {
                pointsOfInterest[i].IsTaggedBySonar = true;
                scannedPointsOfInterest.Add(pointsOfInterest[i]);
                return;
            }
        }
    }

    /// <summary>
    /// Widens every beacon's scan ring by rangeIncrease and raises the unlock level; a lower level
    /// never lowers it.
    /// </summary>
    public void UpgradeSonarTowers(int rangeIncrease, int level)
    {
        scanRangeIncrease += rangeIncrease;
        unlockLevel = Mathf.Max(unlockLevel, level);
    }
}
