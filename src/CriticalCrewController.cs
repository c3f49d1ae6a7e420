/*
 * Gathers colony-wide problem counts for the critical alerts panel. Start launches one coroutine
 * that waits updateIntervalSeconds and then runs four passes from the scene's managers: recent
 * deaths, crew conditions, building conditions and idle mining subs. After the passes it asks the
 * panel to redraw. Each pass tallies into locals and overwrites its counters with the new totals,
 * so counts never accumulate across ticks. Deaths are the only pushed-in data: AddRecentCrewDeath
 * records a timestamp, and every count ages old ones out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts the colony's critical conditions (hungry, starving, suffocating, homeless crew, damaged
/// buildings, idle mining subs and so on) on a fixed interval and refreshes the critical alerts
/// panel with them. The rules match the lists the panel cycles through when a row is clicked.
/// </summary>
public class CriticalCrewController : MonoBehaviour
{
    [SerializeField] private MenuControllerCriticalCrew menuControllerCriticalCrew;

    [Header("Settings")]
    [SerializeField] private float updateIntervalSeconds = 1f;
    [Tooltip("Crew at or below this oxygen count as low on oxygen.")]
    [SerializeField] private float lowOxygenThreshold = 75f;
    [Tooltip("Crew with a lifespan of this many days or fewer count as old.")]
    [SerializeField] private int oldCrewLifespanThreshold = 5;
    [Tooltip("How many days a death counts as recent.")]
    [SerializeField] private float recentDeathDays = 1f;

    /// <summary>
    /// Time.time stamps of deaths in the order they were added. CountRecentDeaths trims this list,
    /// and its length is the recent-death count.
    /// </summary>
    private readonly List<float> recentDeathTimes = new List<float>();

    /// <summary>
    /// Panel-facing totals. These are read-only from outside, while the lower-case counters further
    /// down are public fields with three read-only property wrappers.
    /// </summary>
    public int NumberOfRecentDeaths { get; private set; }
    public int NumberOfHungryCrew { get; private set; }
    public int NumberOfStarvingCrew { get; private set; }
    public int NumberOfLowOxygenCrew { get; private set; }
    public int NumberOfHomelessCrew { get; private set; }
    public int NumberOfInDarknessCrew { get; private set; }
    public int NumberOfDestroyedBuildings { get; private set; }
    public int NumberOfGeneratorsNotOnGrid { get; private set; }

    public int numberOfMalnourishedCrew;
    public int NumberOfMalnourishedCrew => numberOfMalnourishedCrew;
    public int numberOfRespiratoryProblemsCrew;
    public int NumberOfRespiratoryProblemsCrew => numberOfRespiratoryProblemsCrew;
    public int numberOfInsomniaCrew;
    public int NumberOfInsomniaCrew => numberOfInsomniaCrew;

    public int numberOfUnemployedCrew;
    public int numberOfInjuredCrew;
    public int numberOfOldCrew;
    public int numberOfIdleMiningSubs;
    public int numberOfDangerousAirQualityBuildings;
    public int numberOfUnsafeAirQualityBuildings;
    public int numberOfDamagedBuildings;

    private void Start()
    {
        // Started once. The loop inside never exits on its own, so the counts refresh for as long
        // as the coroutine keeps running.
        StartCoroutine(UpdateCriticalCounts());
    }

    /// <summary>
    /// A death stays recent for recentDeathDays game days; the type of death is not kept.
    /// </summary>
    public void AddRecentCrewDeath(CrewDeathType crewDeathType)
    {
        // Counting right away updates NumberOfRecentDeaths without waiting for the next tick. The
        // crewDeathType argument is not used.
        recentDeathTimes.Add(Time.time);
        CountRecentDeaths();
    }

    void CountRecentDeaths()
    {
        // Window in seconds: recentDeathDays 1 with a 600-second day gives 600. A death stamped at
        // 100 is then dropped once Time.time passes 700.
        float recentSeconds = recentDeathDays * (float)SceneReferenceController.SR.dayCycleController.lengthOfDayInSeconds;
        // Time.time is scaled game time, so deaths do not age while the time scale is 0, and they
        // age faster at higher speeds.
        recentDeathTimes.RemoveAll(x => Time.time - x > recentSeconds);
        NumberOfRecentDeaths = recentDeathTimes.Count;
    }

    IEnumerator UpdateCriticalCounts()
    {
        // The WaitForSeconds is built once and reused. Changing updateIntervalSeconds later does
        // not affect this running loop.
        WaitForSeconds updateDelay = new WaitForSeconds(updateIntervalSeconds);

        while (true)
        {
            // The wait comes before the first count, so every counter reads zero during the first
            // interval after Start.
            yield return updateDelay;

            CountRecentDeaths();
            CountCrew();
            CountBuildings();
            CountMiningSubs();

            // The null check lets the counts run in a scene without the panel assigned.
            if (menuControllerCriticalCrew != null)
            {
                menuControllerCriticalCrew.UpdateCriticalDisplay();
            }
        }
    }

    void CountCrew()
    {
        int hungry = 0, starving = 0, lowOxygen = 0, homeless = 0, inDarkness = 0;
        int malnourished = 0, respiratory = 0, insomnia = 0, unemployed = 0, injured = 0, old = 0;

        CrewManager crewManager = SceneReferenceController.SR.crewManager;

        for (int i = 0; i < crewManager.allCrew.Count; i++)
        {
            Crew crew = crewManager.allCrew[i];

            // Starving and hungry never overlap. With hungryThreshold 30, a hunger value of 20 is
            // hungry, 0 or below is starving, and 30 is neither. A missing or null hunger vital
            // counts as neither.
            if (crew.vitalValues.TryGetValue(CrewManager.HUNGER, out VitalInstance hunger) && hunger != null)
            {
                if (hunger.currentValue <= 0)
                {
                    starving++;
                }
                else if (hunger.currentValue < crewManager.hungryThreshold)
                {
                    hungry++;
                }
            }

            // The threshold itself counts as low: with the default of 75, oxygen at exactly 75 is
            // included.
            if (crew.vitalValues.TryGetValue(CrewManager.OXYGEN, out VitalInstance oxygen) && oxygen != null && oxygen.currentValue <= lowOxygenThreshold)
            {
                lowOxygen++;
            }

            if (crew.crewResidentialRole == null)
            {
                homeless++;
            }

            // Crew outside any building are never counted as in darkness.
            if (crew.currentBuildingModule != null && !crew.currentBuildingModule.Lit)
            {
                inDarkness++;
            }

            if (crew.LowQualityFoodHealthAffector > 0)
            {
                malnourished++;
            }

            if (crew.LowQualityAirHealthAffector > 0)
            {
                respiratory++;
            }

            if (crew.InsomniaHealthAffector > 0)
            {
                insomnia++;
            }

            // Incapacitated crew are excluded from unemployed and counted as injured below, so no
            // member is ever in both counts.
            if (crew.crewWorkplaceRole == null && crew.crewSubmarineRole == null && !crew.IsCrewMemberIncapacitated)
            {
                unemployed++;
            }

            if (crew.IsCrewMemberIncapacitated)
            {
                injured++;
            }

            // Only crew with a lifespan are considered. With the threshold at 5, a lifespan of 5
            // counts as old and 6 does not.
            if (crew.hasLifespan && crew.crewLifespan <= oldCrewLifespanThreshold)
            {
                old++;
            }
        }

        NumberOfHungryCrew = hungry;
        NumberOfStarvingCrew = starving;
        NumberOfLowOxygenCrew = lowOxygen;
        NumberOfHomelessCrew = homeless;
        NumberOfInDarknessCrew = inDarkness;
        numberOfMalnourishedCrew = malnourished;
        numberOfRespiratoryProblemsCrew = respiratory;
        numberOfInsomniaCrew = insomnia;
        numberOfUnemployedCrew = unemployed;
        numberOfInjuredCrew = injured;
        numberOfOldCrew = old;
    }

    void CountBuildings()
    {
        int destroyed = 0, damaged = 0, generatorsNotOnGrid = 0, dangerousAir = 0, unsafeAir = 0;

        OxygenManager oxygenManager = SceneReferenceController.SR.oxygenManager;

        for (int i = 0; i < SceneReferenceController.SR.buildingManager.buildingModules.Count; i++)
        {
            BuildingModule buildingModule = SceneReferenceController.SR.buildingManager.buildingModules[i];

            // Destroyed buildings are below full integrity too, so they also count as damaged.
            if (buildingModule.BuildingIntegrity <= 0)
            {
                destroyed++;
            }
            // Any integrity under 100 counts as damaged; an integrity of exactly 100 does not.
            if (buildingModule.BuildingIntegrity < 100)
            {
                damaged++;
            }

            // Only finished buildings with a power generator module and no power lines count, so a
            // generator still under construction is never reported.
            if (buildingModule.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete
                && buildingModule.powerGeneratorModule != null && buildingModule.allPowerlines.Count == 0)
            {
                generatorsNotOnGrid++;
            }

            // Only the Dangerous and Unsafe bands are counted; every other result of the threshold
            // check falls through the switch.
            switch (oxygenManager.CalculateAirQualityThreshold(buildingModule.CurrentAirQuality))
            {
                case OxygenManager.AirQualityThresholds.Dangerous:
                    dangerousAir++;
                    break;
                case OxygenManager.AirQualityThresholds.Unsafe:
                    unsafeAir++;
                    break;
            }
        }

        NumberOfDestroyedBuildings = destroyed;
        numberOfDamagedBuildings = damaged;
        NumberOfGeneratorsNotOnGrid = generatorsNotOnGrid;
        numberOfDangerousAirQualityBuildings = dangerousAir;
        numberOfUnsafeAirQualityBuildings = unsafeAir;
    }

    /// <summary>
    /// A mining sub is idle when it has no relay or cannot mine its target.
    /// </summary>
    void CountMiningSubs()
    {
        int idle = 0;

        for (int i = 0; i < SceneReferenceController.SR.controllableUnitManager.controllableUnits.Count; i++)
        {
            ControllableUnit controllableUnit = SceneReferenceController.SR.controllableUnitManager.controllableUnits[i];
            // Units without a mining module never count, and a miner with both conditions true is
            // still counted once.
            if (controllableUnit.miningSubmarineModule != null
                && (controllableUnit.miningSubmarineModule.targetMiningRelayModule == null || !controllableUnit.miningSubmarineModule.ableToMineTargetResource))
            {
                idle++;
            }
        }

        numberOfIdleMiningSubs = idle;
    }
}
