/*
 * Tracks the power balance and fuel use of the building network and switches power line visuals
 * between powered and unpowered materials. GetTotalRemainingBurnTime turns generator burn times
 * and the day length into per-day coal, oil and uranium consumption. It stores them through
 * properties that raise a change event on every set, and PowerPriorityManager divides stock by
 * those totals to get days of fuel left. GetPowerDeficit weighs functional generator output
 * against the demand of completed consumers that already receive power, then passes the balance to
 * CheckPowerCount, which may start a timed low-power alert. The PowerLinesOn/Off overloads
 * recolour either every line and grid connector or those of one grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class PowerManager : MonoBehaviour
{
    [Header("General references")]
    public BuildingManager buildingManager;

    [Header("Parent GameObjects")]
    [SerializeField] private GameObject powerLineParentGameObject;

    [Header("Power Information")]
    public float totalPowerOutput;
    public float totalPowerDemand;

    /// <summary>
    /// Total coal being consumed in Kg
    /// </summary>
    private float totalCoalConsumedPerDay;
    private float totalOilConsumedPerDay;
    private float totalUraniumConsumedPerDay;
    private float totalFuelConsumedPerDay;

    /// <summary>
    /// True while a low-power alert cooldown is running; CheckPowerCount starts no further alert
    /// until PowerCheck clears it.
    /// </summary>
    private bool powerAlertTriggered;

    /// <summary>
    /// Each consumption event carries the new per-day total truncated to int, so 26.7 is sent as
    /// 26.
    /// </summary>
    public event EventHandler<int> OnFuelConsumptionChange;
    public event EventHandler<int> OnCoalConsumptionChange;
    public event EventHandler<int> OnOilConsumptionChange;
    public event EventHandler<int> OnUraniumConsumptionChange;
    

    [Header("Power Generators")]
    public List<PowerGeneratorModule> allPowerGenerators = new List<PowerGeneratorModule>();
    /// <summary>
    /// GetTotalRemainingBurnTime reads this list: whether it is empty decides if consumption is
    /// computed at all, and how many entries share a resource type scales that fuel's per-day use.
    /// </summary>
    public List<PowerGeneratorModule> allActiveCombustionGenerators = new List<PowerGeneratorModule>();
    public List<PowerGeneratorModule> allActiveRenewableGenerators = new List<PowerGeneratorModule>();

    /// <summary>
    /// Power line buildings recoloured by the parameterless PowerLinesOn and PowerLinesOff; each
    /// entry must have a powerLineModule, which is dereferenced directly.
    /// </summary>
    public List<BuildingModule> powerLineBuildingModules = new List<BuildingModule>();

    /// <summary>
    /// Total coal consumed per day; notifies listeners whenever it is set.
    /// </summary>
    public float TotalCoalConsumedPerDay
    {
        get
        {
            return totalCoalConsumedPerDay;
        }
        set
        {
            totalCoalConsumedPerDay = value;
            // The event fires on every assignment, even when the value is unchanged, so each
            // GetTotalRemainingBurnTime call raises it.
            OnCoalConsumptionChange?.Invoke(this, (int)value);
        }
    }

    public float TotalOilConsumedPerDay
    {
        get
        {
            return totalOilConsumedPerDay;
        }
        set
        {
            totalOilConsumedPerDay = value;
            // Like the coal total, every assignment raises the oil event with the value truncated
            // to int.
            OnOilConsumptionChange?.Invoke(this, (int)value);
        }
    }

    public float TotalUraniumConsumedPerDay
    {
        get
        {
            return totalUraniumConsumedPerDay;
        }
        set
        {
            totalUraniumConsumedPerDay = value;
            OnUraniumConsumptionChange?.Invoke(this, (int)value);
        }
    }

    public float TotalFuelConsumedPerDay
    {
        get
        {
            return totalFuelConsumedPerDay;
        }
        set
        {
            // Set by GetTotalRemainingBurnTime to the sum of the three per-fuel totals, after
            // their own events have fired.
            totalFuelConsumedPerDay = value;
            OnFuelConsumptionChange?.Invoke(this, (int)value);
        }
    }




    /// <summary>
    /// Get the total number of powered buildings;
    /// Gets the Building modules that either require power or have power generation modules
    /// Only counts those whose current power >= required power
    /// </summary>
    public int GetPoweredBuildings()
    {
        List<BuildingModule> powerBuildingModules = new List<BuildingModule>(0);

        // Generators are included even when they do not require power, so a generator whose
        // RequiredPower is 0 counts as powered with CurrentPower 0. The list comes from the
        // scene-wide reference, not the buildingManager field.
        var buildingModulesWithPowerNeeds = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.requiresPower || x.powerGeneratorModule != null).ToList();

        for (int i = 0; i < buildingModulesWithPowerNeeds.Count; i++)
        {
            // Equality counts as powered: CurrentPower 5 against RequiredPower 5 is included.
            if(buildingModulesWithPowerNeeds[i].CurrentPower >= buildingModulesWithPowerNeeds[i].RequiredPower)
            {
                powerBuildingModules.Add(buildingModulesWithPowerNeeds[i]);
            }
        }

        return powerBuildingModules.Count;
    }

    /// <summary>
    /// Add the number of unpowered buildings
    /// ie: CurrentPower < RequiredPower
    /// </summary>
    public int GetUnpoweredBuildings()
    {
        List<BuildingModule> unpoweredBuildingModule = new List<BuildingModule>(0);
        // Filter our nation building count only for buildings that require power

        var allBuildings = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.requiresPower).ToList();

        // Only buildings that require power are checked, so generators needing none never count as
        // unpowered; CurrentPower 3 with RequiredPower 5 is counted, 5 with 5 is not.
        for (int i = 0; i < allBuildings.Count; i++)
        {
            if(allBuildings[i].CurrentPower < allBuildings[i].RequiredPower)
            {
                unpoweredBuildingModule.Add(allBuildings[i]);
            }
        }
        return unpoweredBuildingModule.Count;
    }

    /// <summary>
    /// Recalculates the per-day fuel consumption of all active combustion generators and returns the rounded total.
    /// </summary>
    public float GetTotalRemainingBurnTime()
    {
        float totalBurnTime = 0.0f;

        // With no active combustion generator the else branch zeroes all four totals, which still
        // raises their change events, and 0 is returned.
        if (allActiveCombustionGenerators.Count > 0)
        {
            // Averages are taken over every generator building of a fuel type, active or not,
            // while only the active count scales consumption further down.
            var allPowerGenModules = buildingManager.buildingModules.Where(x => x.powerGeneratorModule != null).ToList();

            var allCoalPowerGenModules = allPowerGenModules.Where(x => x.powerGeneratorModule.resourceType == ResourceType.Coal).ToList();
            var allOilPowerGenModules = allPowerGenModules.Where(x => x.powerGeneratorModule.resourceType == ResourceType.Oil).ToList();
            var allUraniumPowerGenModules = allPowerGenModules.Where(x => x.powerGeneratorModule.resourceType == ResourceType.Uranium).ToList();

            // Get the average burn time of all coal power gens, oil power gens, and uranium power gens

            // Coal
            float avgBurnCoalTime = 0.0f;
            for(int i = 0; i < allCoalPowerGenModules.Count; i++)
            {
                // Each generator contributes its burn time divided by its consumption multiplier,
                // so a multiplier of 2 halves it; burn times 30 and 30 with multipliers 1 and 2
                // give 30 and 15, averaging 22.5.
                avgBurnCoalTime += allCoalPowerGenModules[i].powerGeneratorModule.FuelBurnTime / allCoalPowerGenModules[i].powerGeneratorModule.fuelConsumptionMultiplier;               
            }

            if(allCoalPowerGenModules.Count > 0)
            {
                // Dividing only for a non-empty list avoids 0/0; a fuel type with no generator
                // buildings keeps an average of 0.
                avgBurnCoalTime /= allCoalPowerGenModules.Count;
            }
            else
            {
                avgBurnCoalTime = 0.0f;
            }

            // Oil
            float avgBurnOilTime = 0.0f;
            for (int i = 0; i < allOilPowerGenModules.Count; i++)
            {
                avgBurnOilTime += allOilPowerGenModules[i].powerGeneratorModule.FuelBurnTime / allOilPowerGenModules[i].powerGeneratorModule.fuelConsumptionMultiplier;
            }

            if (allOilPowerGenModules.Count > 0)
            {
                avgBurnOilTime /= allOilPowerGenModules.Count;
            }
            else
            {
                avgBurnOilTime = 0.0f;
            }

            // Uranium
            float avgBurnUraniumTime = 0.0f;
            for (int i = 0; i < allUraniumPowerGenModules.Count; i++)
            {
                avgBurnUraniumTime += allUraniumPowerGenModules[i].powerGeneratorModule.FuelBurnTime / allUraniumPowerGenModules[i].powerGeneratorModule.fuelConsumptionMultiplier;
            }

            if (allUraniumPowerGenModules.Count > 0)
            {
                avgBurnUraniumTime /= allUraniumPowerGenModules.Count;
            }
            else
            {
                avgBurnUraniumTime = 0.0f;
            }

            // A. Total Coal Day Consumption

            var allActiveCoalModules = allActiveCombustionGenerators.Where(x => x.resourceType == ResourceType.Coal).ToList();
            if (allActiveCoalModules.Count == 0)
            {
                TotalCoalConsumedPerDay = 0.0f;
            }
            else
            {
                // Per-day use is the day length times the active coal generator count divided by
                // the average burn time: a 600 second day, average 22.5 and one active generator
                // give 600 × 1 / 22.5 ≈ 26.7.
                TotalCoalConsumedPerDay = ((float)SceneReferenceController.SR.dayCycleController.lengthOfDayInSeconds * allActiveCoalModules.Count) / avgBurnCoalTime;
            }

            var allActiveOilModules = allActiveCombustionGenerators.Where(x => x.resourceType == ResourceType.Oil).ToList();
            if(allActiveOilModules.Count == 0)
            {
                TotalOilConsumedPerDay = 0.0f;
            }
            else
            {
                TotalOilConsumedPerDay = ((float)SceneReferenceController.SR.dayCycleController.lengthOfDayInSeconds * allActiveOilModules.Count) / avgBurnOilTime;
            }

            var allActiveUraniumModules = allActiveCombustionGenerators.Where(x => x.resourceType == ResourceType.Uranium).ToList();
            if(allActiveUraniumModules.Count == 0)
            {
                TotalUraniumConsumedPerDay = 0.0f;
            }
            else
            {
                TotalUraniumConsumedPerDay = ((float)SceneReferenceController.SR.dayCycleController.lengthOfDayInSeconds * allActiveUraniumModules.Count) / avgBurnUraniumTime;
            }

            TotalFuelConsumedPerDay = TotalCoalConsumedPerDay + TotalOilConsumedPerDay + TotalUraniumConsumedPerDay;

            // Reads the backing field that the property setter has just assigned.
            totalBurnTime = totalFuelConsumedPerDay;         
        }
        else
        {
            TotalCoalConsumedPerDay = 0.0f;
            TotalOilConsumedPerDay = 0.0f;
            TotalUraniumConsumedPerDay = 0.0f;
            TotalFuelConsumedPerDay = 0.0f;
        }

        // Returns the per-day total rounded to the nearest whole number, so 26.7 becomes 27, while
        // the stored totals keep their fractions.
        return Mathf.Round(totalBurnTime);
    }

    /// <summary>
    /// Get the remaining power balance
    /// Totals the power of all power generators - subtracts from the total power of all buildings (WILL only count UNPAUSED)
    /// </summary>
    public float GetPowerDeficit()
    {
        // Generators count only when buildingManager.isBuildingFunctional accepts them,
        // contributing the PowerOutput last assigned by PowerPriorityManager.UpdatePowerSystem.
        var allGenerators = buildingManager.buildingModules.Where(x => x.powerGeneratorModule != null).ToList();
        // Consumers count only if they already receive power (CurrentPower > 0), and the loop
        // further requires requiresPower and a finished build, so a building left unpowered adds
        // nothing to demand.
        var allRequires = buildingManager.buildingModules.Where(x => x.powerGeneratorModule == null && x.CurrentPower > 0.0f).ToList();

        float totalPowerGenerated = 0.0f;
        float totalPowerRequired = 0.0f;

        for (int i = 0; i < allGenerators.Count; i++)
        {
            if (buildingManager.isBuildingFunctional(allGenerators[i]))
            {
                totalPowerGenerated += allGenerators[i].powerGeneratorModule.PowerOutput;
            }
        }
        for (int i = 0; i < allRequires.Count; i++)
        {
            if (allRequires[i].requiresPower && allRequires[i].BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
            {
                totalPowerRequired += allRequires[i].RequiredPower;
            }          
        }

        // A positive result is a surplus; 20 generated and 18 required give 2, which lies inside
        // CheckPowerCount's alert range.
        CheckPowerCount(totalPowerGenerated - totalPowerRequired);

        return totalPowerGenerated - totalPowerRequired;
    }

    /// <summary>
    /// Used to check remaining power capacity for a particular power generator & also consumer
    /// </summary>
    /// <param name="powerGeneratorModule">The power generator being checked against</param>
    /// <param name="connectedBuildingModule">The building being powered</param>
    public bool HasEnoughRemainingPower(PowerGeneratorModule powerGeneratorModule, BuildingModule connectedBuildingModule)
    {
        // Equal values pass: a remaining output of 5 covers a requirement of 5, while 4.9 does
        // not.
        if(powerGeneratorModule.remainingPowerOutput < connectedBuildingModule.RequiredPower)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Set all power lines to POWERED
    /// </summary>
    public void PowerLinesOn()
    {
        for (int i = 0; i < powerLineBuildingModules.Count; i++)
        {
            for (int k = 0; k < powerLineBuildingModules[i].powerLineModule.powerLineMeshRenderers.Count; k++)
            {
                // Renderer.sharedMaterials is replaced as a whole array, so a new array of the
                // same length is filled with the powered material in every slot; setting the
                // shared material avoids per-renderer material instances.
                Material[] materials = new Material[powerLineBuildingModules[i].powerLineModule.powerLineMeshRenderers[k].sharedMaterials.Length];

                for (int j = 0; j < powerLineBuildingModules[i].powerLineModule.powerLineMeshRenderers[k].sharedMaterials.Length; j++)
                {
                    materials[j] = SceneReferenceController.SR.buildingManager.powerLinePoweredMaterial;
                }
                powerLineBuildingModules[i].powerLineModule.powerLineMeshRenderers[k].sharedMaterials = materials;
            }
        }

        // Pylon Power Grid Materials
        for (int i = 0; i < SceneReferenceController.SR.powerGridManager.allPowerGrids.Count; i++)
        {
            for (int j = 0; j < SceneReferenceController.SR.powerGridManager.allPowerGrids[i].buildingModules.Count; j++)
            {
                var bModule = SceneReferenceController.SR.powerGridManager.allPowerGrids[i].buildingModules[j];

                // Grid buildings without a connector renderer are skipped; a connector only has
                // its single sharedMaterial slot changed.
                if (bModule.powerLineConnectorMeshRenderer != null)
                {
                    bModule.powerLineConnectorMeshRenderer.sharedMaterial = SceneReferenceController.SR.buildingManager.powerLinePoweredMaterial;
                }
            }
        }
    }

    /// <summary>
    /// Recolours one grid's lines and connectors; when the grid has no power line modules nothing
    /// changes, connectors included.
    /// </summary>
    public void PowerLinesOn(PowerGrid powerGrid)
    {
        if (powerGrid.powerLineModules.Count > 0)
        {
            for (int i = 0; i < powerGrid.powerLineModules.Count; i++)
            {
                for (int k = 0; k < powerGrid.powerLineModules[i].powerLineMeshRenderers.Count; k++)
                {
                    Material[] materials = new Material[powerGrid.powerLineModules[i].powerLineMeshRenderers[k].sharedMaterials.Length];
                    for (int j = 0; j < powerGrid.powerLineModules[i].powerLineMeshRenderers[k].sharedMaterials.Length; j++)
                    {
                        materials[j] = SceneReferenceController.SR.buildingManager.powerLinePoweredMaterial;
                    }
                    powerGrid.powerLineModules[i].powerLineMeshRenderers[k].sharedMaterials = materials;
                }

            }
            for (int j = 0; j < powerGrid.buildingModules.Count; j++)
            {
                var bModule = powerGrid.buildingModules[j];

                if (bModule.powerLineConnectorMeshRenderer != null)
                {
                    bModule.powerLineConnectorMeshRenderer.sharedMaterial = SceneReferenceController.SR.buildingManager.powerLinePoweredMaterial;
                }
            }
        }

    }

    /// <summary>
    /// Set all power lines to UNPOWERED - when power generators are not generating
    /// </summary>
    public void PowerLinesOff()
    {
        // Mirrors the parameterless PowerLinesOn using the unpowered material, for every listed
        // power line and every grid connector.
        for (int i = 0; i < powerLineBuildingModules.Count; i++)
        {
            for (int k = 0; k < powerLineBuildingModules[i].powerLineModule.powerLineMeshRenderers.Count; k++)
            {
                Material[] materials = new Material[powerLineBuildingModules[i].powerLineModule.powerLineMeshRenderers[k].sharedMaterials.Length];
                for (int j = 0; j < powerLineBuildingModules[i].powerLineModule.powerLineMeshRenderers[k].sharedMaterials.Length; j++)
                {
                    materials[j] = SceneReferenceController.SR.buildingManager.powerLineUnpoweredMaterial;
                }
                powerLineBuildingModules[i].powerLineModule.powerLineMeshRenderers[k].sharedMaterials = materials;
            }
        }

        // Pylon Power Grid Materials
        for (int i = 0; i < SceneReferenceController.SR.powerGridManager.allPowerGrids.Count; i++)
        {
            for (int j = 0; j < SceneReferenceController.SR.powerGridManager.allPowerGrids[i].buildingModules.Count; j++)
            {
                var bModule = SceneReferenceController.SR.powerGridManager.allPowerGrids[i].buildingModules[j];

                if (bModule.powerLineConnectorMeshRenderer != null)
                {
                    bModule.powerLineConnectorMeshRenderer.sharedMaterial = SceneReferenceController.SR.buildingManager.powerLineUnpoweredMaterial;
                }
            }
        }
    }

    /// <summary>
    /// Here the connector pass sits outside the line-count check, so a grid with no power lines
    /// still has its connectors set to the unpowered material.
    /// </summary>
    public void PowerLinesOff(PowerGrid powerGrid)
    {
        if (powerGrid.powerLineModules.Count > 0)
        {
            for (int i = 0; i < powerGrid.powerLineModules.Count; i++)
            {
                for (int k = 0; k < powerGrid.powerLineModules[i].powerLineMeshRenderers.Count; k++)
                {
                    Material[] materials = new Material[powerGrid.powerLineModules[i].powerLineMeshRenderers[k].sharedMaterials.Length];
                    for (int j = 0; j < powerGrid.powerLineModules[i].powerLineMeshRenderers[k].sharedMaterials.Length; j++)
                    {
                        materials[j] = SceneReferenceController.SR.buildingManager.powerLineUnpoweredMaterial;
                    }
                    powerGrid.powerLineModules[i].powerLineMeshRenderers[k].sharedMaterials = materials;
                }

            }
        }
        // Pylon Power Grid Materials
        for (int j = 0; j < powerGrid.buildingModules.Count; j++)
        {
            var bModule = powerGrid.buildingModules[j];

            if (bModule.powerLineConnectorMeshRenderer != null)
            {
                bModule.powerLineConnectorMeshRenderer.sharedMaterial = SceneReferenceController.SR.buildingManager.powerLineUnpoweredMaterial;
            }
        }
    }


    /// <summary>
    ///  power deficit check
    /// </summary>
    public void CheckPowerCount(float deficit)
    {
        // Alerts only on a small positive balance: 0.5 or 3 trigger, while 0, negative values and
        // 3.1 do not; the flag stops a second coroutine from starting while one is waiting.
        if (deficit > 0 && deficit <= 3 && !powerAlertTriggered)
        {
            StartCoroutine(PowerCheck(1000));
        }
    }

    /// <summary>
    /// Triggers an alert with an added delay
    /// </summary>
    private IEnumerator PowerCheck(int t)
    {
        // The alert is shown at once, before the flag is set and the wait begins; WaitForSeconds
        // uses scaled game time, so with t = 1000 the cooldown lasts 1000 scaled seconds and
        // stalls while the time scale is 0.
        SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(Assets.SimpleLocalization.LocalizationManager.Localize("_LowPowerMessageHeaderText"), OutcomePanels.Negative);
        powerAlertTriggered = true;
        yield return new WaitForSeconds(t);
        powerAlertTriggered = false;
    }
}
