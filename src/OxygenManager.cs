/*
 * Every 2.5 real-time seconds after Initialise, recomputes how oxygen flows from working generator
 * buildings to finished buildings that need it. Each tick splits the building list into generators
 * and consumers, and zeroes the per-tick supply fields on consumers and tunnels. It then walks the
 * tunnel and adjacency graph from each generator to collect reachable buildings, and fills them in
 * build order, each building getting either its full requirement or nothing. TempOxygen becomes
 * CurrentOxygen only after every generator has pushed; grid air quality is then refreshed, events
 * report demand, output and grid counts, and a low-oxygen alert may start. The two traversal
 * methods share buildingsRequiringOxygen and a visited-ID list as scratch state for the current
 * generator.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OxygenManager : MonoBehaviour, IInitialise
{
    public BuildingManager buildingManager;
    public GameObject oxygenLineParentGameObject;
    public float oxygenIncreaseAmount;
    public float oxygenDecreaseAmount;

    /// <summary>
    /// Sum of RequiredOxygen over finished consumers that are neither manually powered down nor a
    /// DestroyedCentralHub, rebuilt each tick.
    /// </summary>
    public float totalRequiredOxygen;
    /// <summary>
    /// Sum of consumers' CurrentOxygen, read before this tick overwrites it, so it reflects the
    /// previous tick; each value is truncated to int before adding.
    /// </summary>
    public int totalUsedOxgen;

    private int totalOxygenOutput;
    public int TotalOxygenOutput
    {
        get => totalOxygenOutput;
        // The event fires only when the value actually changes, and carries the same number as
        // both float and int.
        set
        {
            if (value == totalOxygenOutput) return;
            totalOxygenOutput = value;
            OxygenOutputEventHandler?.Invoke(this, new EventInfo()
            {
                valueFloat = totalOxygenOutput,
                valueInt = totalOxygenOutput
            });
        }
    }

    [Header("Oxygen Quality Thresholds")]
    public int UnsafeLowerThreshold1;
    public int SafeThreshold1;

    [Header("Lens Related")]
    public int oxygenatedBuildings;
    public int unoxygenatedBuildings;
    public int buildingsWithUnsafeAir;
    public int buildingsWithDangerousAir;

    public enum AirQualityThresholds
    {
        Safe,
        Unsafe,
        Dangerous
    }

    [Header("Oxygen Generators")] 
    public List<BuildingModule> allBuildingModules = new List<BuildingModule>();
    public List<BuildingModule> oxygenGenModules = new List<BuildingModule>();
    /// <summary>
    /// Fully functional generator buildings found this tick.
    /// </summary>
    private List<BuildingModule> oxygenGenerators = new List<BuildingModule>(0);
    /// <summary>
    /// Finished non-generator buildings that require oxygen, rebuilt each tick.
    /// </summary>
    private List<BuildingModule> buildingModules = new List<BuildingModule>(0);
    /// <summary>
    /// Scratch list of buildings reached from the current generator, filled by the two traversal
    /// methods and then sorted and supplied.
    /// </summary>
    private List<BuildingModule> buildingsRequiringOxygen = new List<BuildingModule>();
    /// <summary>
    /// Instance IDs already visited in the current traversal; tunnels and buildings share one list
    /// because Unity instance IDs are unique per object.
    /// </summary>
    private List<int> searchedBuildingIDs = new List<int>();

    /// <summary>
    /// A real-time wait, so the oxygen loop keeps ticking while game time is paused or scaled.
    /// </summary>
    private readonly WaitForSecondsRealtime updateOxygenDelay = new WaitForSecondsRealtime(2.5f);
    /// <summary>
    /// True while an OxygenCheck cooldown runs, which blocks further alerts.
    /// </summary>
    private bool oxygenAlertTriggered = false;

    public event System.EventHandler<EventInfo> OxygenOutputEventHandler;
    public event System.EventHandler<int> OxygenDemandEventHandler;
    public event System.EventHandler<int> OxygenGridLowAirQualityEventHandler;
    public event System.EventHandler<int> OxygenGridPoorAirQualityEventHandler;
    public event System.EventHandler<int> OxygenGridCountEventHandler;
    
    /// <summary>
    /// Starts the update loop whatever isLoaded is; the first update runs one full delay after this
    /// call.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        StartCoroutine(DelayedUpdateOxygenSystem());
    }

    /// <summary>
    /// The explicit cast throws InvalidCastException if o is not an EventHandler&lt;EventInfo&gt;.
    /// </summary>
    public void loadTest(object o)
    {
        OxygenOutputEventHandler += (System.EventHandler<EventInfo>)o;
    }

    public IEnumerator DelayedUpdateOxygenSystem()
    {
        yield return updateOxygenDelay;
        // The loop has no exit of its own and ends only when Unity stops the coroutine.
        while (true)
        {
            UpdateOxygenSystem();
            yield return updateOxygenDelay;
        }
    }

    public void UpdateOxygenSystem()
    {
        oxygenGenerators.Clear();
        buildingModules.Clear();

        totalRequiredOxygen = 0;

        for (int i = 0; i < buildingManager.buildingModules.Count; i++)
        {
            if (buildingManager.buildingModules[i].oxygenGeneratorModule != null)
            {

                if (buildingManager.buildingModules[i].FullyFunctional)
                {
                    oxygenGenerators.Add(buildingManager.buildingModules[i]);
                } 
                else
                {
                    // A generator that is off gives its own building no air either.
                    buildingManager.buildingModules[i].CurrentOxygen = 0;
                }

            }

            // Generators are kept out of the consumer list, so a generator's own CurrentOxygen is
            // set only in the generator loop below.
            if (buildingManager.buildingModules[i].oxygenGeneratorModule == null && buildingManager.buildingModules[i].requiresOxygen 
                && buildingManager.buildingModules[i].BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
            {
                buildingModules.Add(buildingManager.buildingModules[i]);
            }
        }

        totalRequiredOxygen = 0;
        int totalOxygenGeneratedThisInterval = 0;
        totalUsedOxgen = 0;

        for (int i = 0; i < buildingModules.Count(); i++)
        {
            // Powered-down buildings and the destroyed hub stay on the list and still get their
            // fields reset, but they add nothing to demand.
            if (!buildingModules[i].buildingManuallyPoweredDown && buildingModules[i].buildingType != BuildingTypesEnum.DestroyedCentralHub)
            {
                totalRequiredOxygen += buildingModules[i].RequiredOxygen;
            }
            buildingModules[i].oxygenSupplyFloat = 0;
            buildingModules[i].TempOxygen = 0;
            totalUsedOxgen +=  (int)buildingModules[i].CurrentOxygen;
        }

        for (int i = 0; i < buildingManager.tunnels.Count(); i++)
        {
            buildingManager.tunnels[i].buildingModule.oxygenSupplyFloat = 0;
            buildingManager.tunnels[i].buildingModule.TempOxygen = 0;
        }

        OxygenDemandEventHandler?.Invoke(this, (int)totalRequiredOxygen);

        for (int x = 0; x < oxygenGenerators.Count; x++)
        {
            var eachOxygenGenerator = oxygenGenerators[x];
            int eachOxygenGenerator_InstanceID = eachOxygenGenerator.GetInstanceID();

            eachOxygenGenerator.oxygenGeneratorModule.currentOxygenOutput = eachOxygenGenerator.oxygenGeneratorModule.CalculateOxygenOutputFromScore(eachOxygenGenerator.buildingEfficiencyScore);
            eachOxygenGenerator.oxygenSupplyFloat = eachOxygenGenerator.oxygenGeneratorModule.currentOxygenOutput;

            // The generator's own CurrentOxygen is capped at its RequiredOxygen, yet oxygenSupply
            // below still takes the full output, so that share is not subtracted from what is
            // offered to the network.
            if (eachOxygenGenerator.CurrentOxygen != Mathf.Min(eachOxygenGenerator.oxygenSupplyFloat, eachOxygenGenerator.RequiredOxygen))
            {
                eachOxygenGenerator.CurrentOxygen = Mathf.Min(eachOxygenGenerator.oxygenSupplyFloat, eachOxygenGenerator.RequiredOxygen);
            }

            var oxygenSupply = eachOxygenGenerator.oxygenSupplyFloat;
            totalOxygenGeneratedThisInterval += eachOxygenGenerator.oxygenGeneratorModule.currentOxygenOutput;
            // Setting the property inside the loop fires an output event for each changed partial
            // sum; the assignment after the loop repeats the final total, or sets 0 when there are
            // no generators.
            TotalOxygenOutput = totalOxygenGeneratedThisInterval;

            float pushedOxygen = 0;

            buildingsRequiringOxygen.Clear();
            searchedBuildingIDs.Clear();
            // The generator's own ID is seeded so the traversal never collects the generator
            // itself.
            searchedBuildingIDs.Add(eachOxygenGenerator_InstanceID);

            for (int i = 0; i < eachOxygenGenerator.connectedTunnels.Count(); i++)
            {
                CheckConnectedTunnelForBuildings(eachOxygenGenerator.connectedTunnels[i], oxygenSupply, searchedBuildingIDs);
            }

            // The visited list is reset to just the generator for each adjacent building, so a
            // building also reached through tunnels or another neighbour can be collected twice;
            // PushOxygenToBuildings skips copies that are already full.
            for (int i = 0; i < eachOxygenGenerator.connectedAdjacentBuildings.Count; i++)
            {
                searchedBuildingIDs.Clear();
                searchedBuildingIDs.Add(eachOxygenGenerator_InstanceID);

                buildingsRequiringOxygen.Add(eachOxygenGenerator.connectedAdjacentBuildings[i]);
                CheckConnectedBuildingForTunnels(eachOxygenGenerator.connectedAdjacentBuildings[i], oxygenSupply, searchedBuildingIDs);
            }

            // Ascending builtOrderID means earlier-built buildings are offered oxygen first.
            buildingsRequiringOxygen.Sort((x, y) => x.builtOrderID.CompareTo(y.builtOrderID));

            pushedOxygen = PushOxygenToBuildings(buildingsRequiringOxygen, oxygenSupply);
            oxygenSupply -= pushedOxygen;

            eachOxygenGenerator.oxygenGeneratorModule.oxygenRemaining = Mathf.Max(0, oxygenSupply);
        }
        TotalOxygenOutput = totalOxygenGeneratedThisInterval;

        // The copy waits until all generators have run because TempOxygen is reset once per tick
        // and keeps fill state across generators; a building filled by one generator is skipped by
        // later ones.
        for (int i = 0; i < buildingModules.Count(); i++)
        {
            if (buildingModules[i].oxygenGeneratorModule == null)
            {
                if (buildingModules[i].CurrentOxygen != buildingModules[i].TempOxygen)
                {
                    buildingModules[i].CurrentOxygen = buildingModules[i].TempOxygen;
                }
            }
        }

        CalculateBuildingAirQuality();

        // These counts are of grids, not buildings, falling in the Unsafe and Dangerous bands.
        OxygenGridLowAirQualityEventHandler?.Invoke(this, (int)GetCountForOxygenGridAirQuality(AirQualityThresholds.Unsafe));
        OxygenGridPoorAirQualityEventHandler?.Invoke(this, (int)GetCountForOxygenGridAirQuality(AirQualityThresholds.Dangerous));
        OxygenGridCountEventHandler?.Invoke(this, SceneReferenceController.SR.oxygenGridManager.allOxygenGrids.Count);

        CheckOxygenCount();
    }
    
    /// <summary>
    /// Depth-first walk from a tunnel: finished buildings attached to it are collected and
    /// explored, then unvisited neighbouring tunnels are followed recursively.
    /// </summary>
    void CheckConnectedTunnelForBuildings(TunnelModule tunnelModule, float pushAmount, List<int> searchedBuildingIDs)
    {
        searchedBuildingIDs.Add(tunnelModule.GetInstanceID());

        for (int a = 0; a < tunnelModule.connectedBuildingModules.Count(); a++)
        {
            int building_InstanceID = tunnelModule.connectedBuildingModules[a].GetInstanceID();

            if (SearchBuildingComp(searchedBuildingIDs, building_InstanceID)) { continue; };

            // Unfinished buildings are neither marked nor collected, so oxygen is not routed
            // through them to buildings beyond.
            if (tunnelModule.connectedBuildingModules[a].BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
            {
                searchedBuildingIDs.Add(building_InstanceID);

                buildingsRequiringOxygen.Add(tunnelModule.connectedBuildingModules[a]);
                CheckConnectedBuildingForTunnels(tunnelModule.connectedBuildingModules[a], pushAmount, searchedBuildingIDs);
            }

        }
        searchedBuildingIDs.Add(tunnelModule.GetInstanceID());

        for (int a = 0; a < tunnelModule.connectedTunnelModules.Count; a++)
        {
            var nextTunnelModule = tunnelModule.connectedTunnelModules[a];
            int tunnel_InstanceID = nextTunnelModule.GetInstanceID();

            if (SearchBuildingComp(searchedBuildingIDs, tunnel_InstanceID)) { continue; };
            CheckConnectedTunnelForBuildings(nextTunnelModule, pushAmount, searchedBuildingIDs);
        }
    }

    /// <summary>
    /// Continues the walk from a building: unvisited tunnels are marked and explored, and unvisited
    /// adjacent buildings are collected and explored in turn.
    /// </summary>
    void CheckConnectedBuildingForTunnels(BuildingModule buildingModule, float pushAmount, List<int> searchedBuildingIDs)
    {
        for (int a = 0; a < buildingModule.connectedTunnels.Count(); a++)
        {
            int tunnel_InstanceID = buildingModule.connectedTunnels[a].GetInstanceID();

            if (SearchBuildingComp(searchedBuildingIDs, tunnel_InstanceID)) { continue; };

            searchedBuildingIDs.Add(tunnel_InstanceID);
            CheckConnectedTunnelForBuildings(buildingModule.connectedTunnels[a], pushAmount, searchedBuildingIDs);
        }


        // Adjacent buildings are collected without the construction-stage check that
        // tunnel-connected buildings get.
        for (int a = 0; a < buildingModule.connectedAdjacentBuildings.Count; a++)
        {
            var connectedAdjacentBuilding = buildingModule.connectedAdjacentBuildings[a];
            int connectedAdjacentBulding_instanceID = connectedAdjacentBuilding.GetInstanceID();

            if (SearchBuildingComp(searchedBuildingIDs, connectedAdjacentBulding_instanceID)) { continue; };

            searchedBuildingIDs.Add(connectedAdjacentBulding_instanceID);
            buildingsRequiringOxygen.Add(connectedAdjacentBuilding);
            CheckConnectedBuildingForTunnels(buildingModule.connectedAdjacentBuildings[a], pushAmount, searchedBuildingIDs);
        }
    }

    /// <summary>
    /// Lens counts use every managed building that requires oxygen except the destroyed hub,
    /// whatever its construction stage, comparing CurrentOxygen with RequiredOxygen.
    /// </summary>
    public void UpdateOxygenLensRelatedInformation()
    {
        buildingsWithUnsafeAir = 0;
        buildingsWithDangerousAir = 0;

        List<BuildingModule> modules = SceneReferenceController.SR.buildingManager.buildingModules
            .Where(x => x.requiresOxygen && x.CurrentOxygen >= x.RequiredOxygen && x.buildingType != BuildingTypesEnum.DestroyedCentralHub)
            .ToList();
        oxygenatedBuildings = modules.Count;

        unoxygenatedBuildings = SceneReferenceController.SR.buildingManager.buildingModules
            .Where(x => x.requiresOxygen && x.CurrentOxygen < x.RequiredOxygen && x.buildingType != BuildingTypesEnum.DestroyedCentralHub)
            .ToList().Count;

        // Only oxygenated buildings are sorted into air-quality bands; unoxygenated ones add to
        // neither count.
        for (int i = 0; i < modules.Count; i++)
        {
            switch (CalculateAirQualityThreshold(modules[i].CurrentAirQuality))
            {
                case AirQualityThresholds.Safe:
                    break;
                case AirQualityThresholds.Unsafe:
                    buildingsWithUnsafeAir++;
                    break;
                case AirQualityThresholds.Dangerous:
                    buildingsWithDangerousAir++;
                    break;
            }
        }
    }

    /// <summary>
    /// Offers the whole remaining amount to each active building that is not yet full, in list
    /// order, and returns the total handed out. With 10 offered and requirements 4, 4 and 5, the
    /// first two are filled, which leaves 2. The third gets nothing because 2 &lt; 5, so the method
    /// returns 8.
    /// </summary>
    private float PushOxygenToBuildings(List<BuildingModule> buildingModules, float pushAmount)
    {
        float pushedOxygen = 0;

        for (int i = 0; i < buildingModules.Count(); i++)
        {
            if (buildingModules[i].BuildingActivityToggle && buildingModules[i].TempOxygen < buildingModules[i].RequiredOxygen)
            {
                buildingModules[i].oxygenSupplyFloat += Mathf.Max(0f, pushAmount);
                if(buildingModules[i].oxygenSupplyFloat >= buildingModules[i].RequiredOxygen)
                {
                    buildingModules[i].TempOxygen = buildingModules[i].RequiredOxygen;
                    pushAmount -= buildingModules[i].RequiredOxygen;
                    pushedOxygen += buildingModules[i].RequiredOxygen;
                }
                else
                {
                    // A shortfall resets the offer, so a building never keeps a partial amount,
                    // and for the consumers reset above, offers from different generators never
                    // add up.
                    buildingModules[i].oxygenSupplyFloat = 0;
                }
    
                if (pushAmount <= 0)
                {
                    return pushedOxygen;
                }
            }
        }
        return pushedOxygen;
    }

    /// <summary>
    /// Each building takes its grid's AirQuality as it stands before CalculateGridOxygenInformation
    /// runs; that call repeats once per building, and an empty grid gets none.
    /// </summary>
    void CalculateBuildingAirQuality()
    {
        for (int a = 0; a < SceneReferenceController.SR.oxygenGridManager.allOxygenGrids.Count(); a++)
        {
            var oxygenGrid = SceneReferenceController.SR.oxygenGridManager.allOxygenGrids[a];

            for (int i = 0; i < oxygenGrid.BuildingModules.Count(); i++)
            {
                oxygenGrid.BuildingModules[i].CurrentAirQuality = oxygenGrid.AirQuality;
                SceneReferenceController.SR.oxygenGridManager.CalculateGridOxygenInformation(oxygenGrid);
            }
        }
    }

    /// <summary>
    /// The result is a whole number held in a float; callers cast it to int.
    /// </summary>
    public float GetCountForOxygenGridAirQuality(OxygenManager.AirQualityThresholds threshold)
    {
        float count = 0;

        for (int a = 0; a < SceneReferenceController.SR.oxygenGridManager.allOxygenGrids.Count; a++)
        {
            var oxygenGrid = SceneReferenceController.SR.oxygenGridManager.allOxygenGrids[a];

            if (SceneReferenceController.SR.oxygenManager.CalculateAirQualityThreshold(oxygenGrid.AirQuality) == threshold)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Positive values mean surplus. With output 12 and demand 9.5, the demand truncates to 9 and
    /// the result is 3, which is low enough to raise the alert.
    /// </summary>
    public float GetOxygenDeficit()
    {
        return TotalOxygenOutput - (int)totalRequiredOxygen;

    }

    public void CheckOxygenCount()
    {
        if (!SceneReferenceController.SR.gameController.isGameLoopReady)
            return;

        // Alerts need the game loop ready, a day number above 2, a margin of at most 3, and no
        // cooldown already running.
        if(GetOxygenDeficit() <= 3 && SceneReferenceController.SR.dayCycleController.CurrentNumberedDay > 2 && oxygenAlertTriggered == false)
        {
            StartCoroutine(OxygenCheck(1000));
        }
    }

    /// <summary>
    /// Shows the alert, then blocks repeats for t scaled-time seconds; pausing the game stretches
    /// the cooldown.
    /// </summary>
    IEnumerator OxygenCheck(int t) 
    {
        SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(Assets.SimpleLocalization.LocalizationManager.Localize("_LowOxygenMessageHeaderText"), OutcomePanels.Negative);
        oxygenAlertTriggered = true;
        yield return new WaitForSeconds(t);
        oxygenAlertTriggered = false;
    }

    /// <summary>
    /// Linear scan, so each lookup costs the length of the visited list.
    /// </summary>
    bool SearchBuildingComp(List<int> Buildings, int value)
    {
        for (int s = 0; s < Buildings.Count; s++)
        {
            if (Buildings[s] == value)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// With SafeThreshold1 70 and UnsafeLowerThreshold1 40, a quality of 55 is Unsafe, 70 is Safe
    /// and 39 is Dangerous.
    /// </summary>
    public AirQualityThresholds CalculateAirQualityThreshold(int airQuality)
    {
        if (airQuality >= SafeThreshold1)
        {
            return AirQualityThresholds.Safe;
        }
        else if (airQuality >= UnsafeLowerThreshold1)
        {
            return AirQualityThresholds.Unsafe;
        }
        else
        {
            return AirQualityThresholds.Dangerous;
        }
    }
}
