/*
 * Runs the periodic power distribution pass: Initialise starts a coroutine that calls
 * UpdatePowerSystem every 2.5 real-time seconds. Each pass resets consumer and grid power, sets
 * generator output from efficiency, recalculates each grid and hands its output to the grid's
 * buildings in built order through PushPowerToBuildings, which fills a building's whole
 * requirement or nothing. Consumers then take their computed power, PowerManager recalculates
 * per-day fuel use, and totals, net surplus, grid count and days of fuel left are broadcast
 * through events. Days left divide stored resource amounts by PowerManager's per-day totals, and
 * two or fewer days switches emergency mode on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PowerPriorityManager : MonoBehaviour, IInitialise
{
    [Header("General References")]
    public PowerManager powerManager;
    public BuildingManager buildingManager;
    public PowerGridManager powerGridManager;

    /// <summary>
    /// Zeroed at the start of every UpdatePowerSystem pass and read by GetPowerDeficit.
    /// </summary>
    private float totalRequiredPower = 0.0f; // all buildings requiring power
    public float netPower = 0.0f; // amount of power left after consumers have consumed their energy
    private int powerGridCount = 0;

    // Tracking cities and buildings for power searches
    private List<int> searchedBuildingIDs = new List<int>();
    /// <summary>
    /// One instance is reused for every wait; WaitForSecondsRealtime uses unscaled time, so updates
    /// continue while the game time scale is 0.
    /// </summary>
    readonly WaitForSecondsRealtime calculatePowerDelay = new WaitForSecondsRealtime(2.5f);
    public float TotalPowerOutput
    {
        get
        {
            return totalPowerOutput;
        }
        set
        {
            // The setter raises no event; listeners get the grid output through
            // PowerOutputEventHandler at the end of UpdatePowerSystem.
            if(value == totalPowerOutput)
            {
                return;
            }
            else
            {
                totalPowerOutput = value;
            }
            
        }
    }


    private float totalPowerOutput = 0.0f;


    public event EventHandler<EventInfo> PowerOutputEventHandler;
    public event EventHandler<int> PowerDemandEventHandler;
    public event EventHandler<int> PowerNetSurplusEventHandler;
    public event EventHandler<int> PowerGridCountEventHandler;

    /// <summary>
    /// Days-remaining events carry -1 when a fuel is not being consumed or none is stocked; the
    /// fuel event carries the sum of the non-negative per-fuel days.
    /// </summary>
    public event EventHandler<int> OnFuelDaysRemaining;
    public event EventHandler<int> OnCoalDaysRemaining;
    public event EventHandler<int> OnOilDaysRemaining;
    public event EventHandler<int> OnUraniumDaysRemaining;

    /// <summary>
    /// Handle of the update loop, needed by ShutdownPowerSystem to stop it.
    /// </summary>
    private Coroutine powerSystem;


    public void ShutdownPowerSystem()
    {
        StopCoroutine(powerSystem);
    }





    public void Initialise(bool isLoaded)
    {
       powerSystem = StartCoroutine(DelayedUpdatePowerSystem());
    }

    /// <summary>
    /// Delayed for start up.
    /// </summary>
    IEnumerator DelayedUpdatePowerSystem()
    {
        // delayed power update start
        yield return calculatePowerDelay;

        // Runs until ShutdownPowerSystem stops the coroutine; each pass is followed by the same
        // 2.5 second real-time wait.
        while (true)
        {
            UpdatePowerSystem();

            yield return calculatePowerDelay;
        }

    }

    /// <summary>
    /// Order matters: resets run first so PushPowerToBuildings starts each pass from zero,
    /// generator PowerOutput is updated before CalculateGridPowerInformation runs, and consumers'
    /// CurrentPower is written only after every grid has pushed, so fuel totals and events reflect
    /// the finished pass.
    /// </summary>
    public void UpdatePowerSystem()
    {
        // Get all power generators & total power output
        List<BuildingModule> powerGeneratorsBuildingModules = buildingManager.buildingModules.Where(x => x.powerGeneratorModule != null && x.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete).ToList();

        // Get all power consumers - or buildings requiring power - include pylons
        List<BuildingModule> allPowerConsumers = buildingManager.buildingModules.Where(x => x.powerGeneratorModule == null && x.isDiscovered && ((x.requiresPower && x.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete) || x.powerGridModule != null)).ToList();

        totalRequiredPower = 0.0f;

        float genTotalPower = 0.0f;

        // Reset power supply for recalculations
        for (int i = 0; i < allPowerConsumers.Count(); i++)
        {
            // In god mode the whole reset is skipped, so supplies, TempPower and grid figures keep
            // the previous pass's values.
            if (DeveloperMode.DM.godMode == true)
            {
                break;
            }

            // Buildings needing power always get TempPower cleared, but powerSupplyFloat is zeroed
            // only while the building is switched on and attached to a grid; pylons take the grid
            // module branch and have temporary power and demand cleared instead.
            if (allPowerConsumers[i].requiresPower)
            {
                // Reset the power supply of all buildings that require power
                if (allPowerConsumers[i].BuildingActivityToggle && allPowerConsumers[i].powerGridRef != null)
                {                
                    allPowerConsumers[i].powerSupplyFloat = 0.0f;
                }

                allPowerConsumers[i].TempPower = 0.0f;
            }
            else if (allPowerConsumers[i].powerGridModule != null)
            {
                allPowerConsumers[i].powerGridModule.temporaryCurrentPower = 0.0f;
                allPowerConsumers[i].powerGridModule.gridCurrentDemand = 0.0f;
            }

            
        }

        // Work out total power output for all generators based on efficiency (different to grid power output)
        foreach (var powerGeneratorModules in powerGeneratorsBuildingModules)
        {
            if (powerGeneratorModules.BuildingActivityToggle == true)
            {
                // A switched-on generator's output comes from its efficiency score; a switched-off
                // one produces 0.
                powerGeneratorModules.powerGeneratorModule.PowerOutput = powerGeneratorModules.powerGeneratorModule.CalculatePowerOutputFromScore(powerGeneratorModules.buildingEfficiencyScore);
            }
            else
            {
                powerGeneratorModules.powerGeneratorModule.PowerOutput = 0.0f;
            }
                      
            // A generator's CurrentPower is its supply capped at its own requirement, so supply 7
            // with requirement 5 gives 5; it is written only when the value differs.
            if(powerGeneratorModules.CurrentPower != Mathf.Min(powerGeneratorModules.powerSupplyFloat, powerGeneratorModules.RequiredPower))
            {
                powerGeneratorModules.CurrentPower = Mathf.Min(powerGeneratorModules.powerSupplyFloat, powerGeneratorModules.RequiredPower);
            }
        }

        // Recalculate all power grids for their demand, power output, & current power.
        for (int i = 0; i < powerGridManager.allPowerGrids.Count(); i++)
        {
            SceneReferenceController.SR.powerGridManager.CalculateGridPowerInformation(powerGridManager.allPowerGrids[i]);

            // The grid's remaining power starts as its total output after recalculation.
            float powerRemaining = powerGridManager.allPowerGrids[i].totalGridPowerOutput;

            genTotalPower += powerRemaining;

            // Holds the running sum, so after the loop TotalPowerOutput equals the output of all
            // grids.
            TotalPowerOutput = genTotalPower;

            float powerUsed = 0.0f;

            // This is the grid's own list, so Sort reorders the grid's buildingModules in place; a
            // lower builtOrderID is served first.
            List<BuildingModule> orderedModules = powerGridManager.allPowerGrids[i].buildingModules;

            // Order the modules by build order, this will respect priority
            orderedModules.Sort(delegate (BuildingModule x, BuildingModule y) {
                return x.builtOrderID.CompareTo(y.builtOrderID);
            });
            
            powerUsed = PushPowerToBuildings(orderedModules, powerRemaining);

            powerRemaining -= powerUsed;

            // Easy Logic
            // if last power gen being pushed to, push remaining power to this power gen for net power statistics
            BuildingModule lastPowerGen = powerGridManager.GetFirstPowerGen(powerGridManager.allPowerGrids[i]);

            // Leftover grid power, clamped at 0, is stored on the generator returned by
            // GetFirstPowerGen for net power statistics.
            if (lastPowerGen != null)
            {
                lastPowerGen.powerGeneratorModule.remainingPowerOutput = Mathf.Max(0.0f, powerRemaining);
            }
        }


        // Consumers receive their pushed TempPower only here, after all grids; outside god mode, a
        // building that requires power but was not fully served ends the pass with CurrentPower 0.
        for (int i = 0; i < allPowerConsumers.Count(); i++)
        {
            if (allPowerConsumers[i].powerGeneratorModule == null)
            {
                // if result is lower than required power
                allPowerConsumers[i].CurrentPower = allPowerConsumers[i].TempPower;
            }
        }

        // Recomputes PowerManager's per-day fuel totals, which the days-remaining getters below
        // divide by.
        var totalBurnTime = powerManager.GetTotalRemainingBurnTime();

        float totalDemand = 0.0f;

        float totalGridPower = 0.0f;

        for (int i = 0; i < powerGridManager.allPowerGrids.Count(); i++)
        {
            totalDemand += powerGridManager.allPowerGrids[i].totalGridPowerDemand;
            totalGridPower += powerGridManager.allPowerGrids[i].totalGridPowerOutput;
        }

        // Network Statistics
        netPower = totalGridPower - totalDemand;
        powerGridCount = powerGridManager.allPowerGrids.Count;

        // Net power is total grid output minus total demand; these int events truncate, so 4.8 is
        // sent as 4 and -4.8 as -4.
        PowerGridCountEventHandler?.Invoke(this, powerGridCount);
        PowerDemandEventHandler?.Invoke(this, (int)totalDemand);
        PowerNetSurplusEventHandler?.Invoke(this, (int)netPower);

        PowerOutputEventHandler?.Invoke(this, new EventInfo() { valueFloat = totalGridPower, valueInt = (int)totalGridPower });

        // Days-remaining events and the emergency check run only while at least one finished
        // generator exists.
        if (powerGeneratorsBuildingModules.Count > 0)
        {
            OnCoalDaysRemaining?.Invoke(this, GetCoalDaysRemaining());
            OnOilDaysRemaining?.Invoke(this, GetOilDaysRemaining());
            OnUraniumDaysRemaining?.Invoke(this, GetUraniumDaysRemaining());

            EmergencyModeCheck();
        }

    }

    public void EmergencyModeCheck()
    {
        int fuelDays = GetFuelDaysRemaining();

        OnFuelDaysRemaining?.Invoke(this, fuelDays);

        // Two days or fewer of combined fuel switches emergency mode on, while -1 (no fuel in use)
        // is ignored; this method never switches it off.
        if (fuelDays <= 2 && fuelDays != -1)
        {
            SceneReferenceController.SR.resourceController.IsEmergencyMode = true;
        }
    }

    /// <summary>
    /// Serves buildings in list order and returns the amount handed out; 10 units for requirements
    /// 4, 8 and 3 serve the first (6 left), skip the second and serve the third (3 left), returning
    /// 7.
    /// </summary>
    private float PushPowerToBuildings(List<BuildingModule> buildingModules, float pushAmount)
    {
        float totalPowerUsed = 0.0f;

        for (int i = 0; i < buildingModules.Count(); i++)
        {
            // Skips switched-off buildings, generators and buildings already served this pass.
            if ((buildingModules[i].BuildingActivityToggle == false || buildingModules[i].powerGeneratorModule != null) || buildingModules[i].TempPower >= buildingModules[i].RequiredPower)
            {
                continue;
            }

            // The entire remaining amount is added to the supply, not just the requirement; a
            // negative remainder adds nothing.
            buildingModules[i].powerSupplyFloat += Mathf.Max(0.0f, pushAmount);


            if (buildingModules[i].powerSupplyFloat >= buildingModules[i].RequiredPower)
            {
                buildingModules[i].TempPower = buildingModules[i].RequiredPower;
                pushAmount -= buildingModules[i].RequiredPower;
                totalPowerUsed += buildingModules[i].RequiredPower;
            }
            else
            {
                // A building that cannot be fully covered gets no partial power and its supply is
                // reset, leaving the remainder for later buildings.
                buildingModules[i].powerSupplyFloat = 0.0f;
            }

            


            // Stops once the grid's power is used up.
            if(pushAmount <= 0)
            {
                return totalPowerUsed;
            }
        }

        return totalPowerUsed;
    }

    public int GetPowerDeficit()
    {
        // Returns an integer ratio of output to requirement, not a difference: both are truncated
        // before dividing, so 10.9 and 3.2 give 10 / 3 = 3, and either being 0 returns 0.
        if (TotalPowerOutput == 0.0f || totalRequiredPower == 0.0f)
        {
            return 0;
        }
        return ((int)TotalPowerOutput / (int)totalRequiredPower);
    }

    /// <summary>
    /// Add all 3 fuel
    /// Return number
    /// </summary>
    public int GetFuelDaysRemaining()
    {
        // Each getter returns -1 or a non-negative day count, so the sum is -3 only when all three
        // are -1; coal 5, oil -1 and uranium -1 return 5.
        if(GetCoalDaysRemaining() + GetOilDaysRemaining() + GetUraniumDaysRemaining() == -3)
        {
            return -1;
        }

        // A -1 result counts as 0 in the sum.
        int coalDays = GetCoalDaysRemaining() > 0 ? GetCoalDaysRemaining() : 0;
        int oilDays = GetOilDaysRemaining() > 0 ? GetOilDaysRemaining() : 0;
        int uraniumDays = GetUraniumDaysRemaining() > 0 ? GetUraniumDaysRemaining() : 0;
        return coalDays + oilDays + uraniumDays;
    }

    /// <summary>
    /// A corporate function for the coal days remaining until all coal is consumed
    /// We add up total coal amounts & set coal consumption per day during GetTotalRemainingBurnTime
    /// </summary>
    public int GetCoalDaysRemaining()
    {
        if(SceneReferenceController.SR.resourceController.allResources == null)
        {
            return -1;
        }

        // A zero stock or zero consumption returns -1 instead of dividing; otherwise the amount at
        // index 3 is divided by per-day coal use and truncated, so 100 over 26.7 gives 3.
        if(SceneReferenceController.SR.resourceController.allResources[3] == 0 || SceneReferenceController.SR.powerManager.TotalCoalConsumedPerDay == 0)
        {
            return -1;
        }

        return (int)(SceneReferenceController.SR.resourceController.allResources[3] / SceneReferenceController.SR.powerManager.TotalCoalConsumedPerDay);
    }

    /// <summary>
    /// A corporate function for the oil days remaining until all oil is consumed
    /// We add up total oil amounts & set oil consumption per day during GetTotalRemainingBurnTime
    /// </summary>
    public int GetOilDaysRemaining()
    {
        if (SceneReferenceController.SR.resourceController.allResources == null)
        {
            return -1;
        }

        // Same rule using the amount at index 17 and per-day oil use; 50 over 20 gives 2.
        if (SceneReferenceController.SR.resourceController.allResources[17] == 0 || SceneReferenceController.SR.powerManager.TotalOilConsumedPerDay == 0)
        {
            return -1;
        }

        return (int)(SceneReferenceController.SR.resourceController.allResources[17] / SceneReferenceController.SR.powerManager.TotalOilConsumedPerDay);
    }

    /// <summary>
    /// A corporate function for the uranium days remaining until the uranium is consumed
    /// We add up total uranium amounts & set uranium consumption per day during GetTotalRemainingBurnTime
    /// </summary>
    public int GetUraniumDaysRemaining()
    {
        if (SceneReferenceController.SR.resourceController.allResources == null)
        {
            return -1;
        }

        // Same rule using the amount at index 9 and per-day uranium use.
        if (SceneReferenceController.SR.resourceController.allResources[9] == 0 || SceneReferenceController.SR.powerManager.TotalUraniumConsumedPerDay == 0)
        {
            return -1;
        }

        return (int)(SceneReferenceController.SR.resourceController.allResources[9] / SceneReferenceController.SR.powerManager.TotalUraniumConsumedPerDay);
    }


    /// <summary>
    /// Linear scan that returns true on the first element equal to value; an empty list returns
    /// false.
    /// </summary>
    private bool SearchBuildingComp(List<int> Buildings, int value)
    {
        for(int i = 0; i < Buildings.Count; i++)
        {
            if(Buildings[i] == value)
            {
                return true;
            }
        }

        return false;
    }
}
