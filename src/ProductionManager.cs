/*
 * Periodically totals food output from production building modules and publishes food figures
 * through events. Initialise starts a coroutine that waits five seconds and then, every second,
 * sums low- and high-quality food per day. It raises the per-quality, total, consumption and
 * days-remaining events and stores the total and days remaining in public fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ########################### Production Manager

public class ProductionManager : MonoBehaviour, IInitialise
{
    /// <summary>
    /// Loop condition for the production coroutine; clearing it ends the loop after its current
    /// one-second wait.
    /// </summary>
    private bool calculatingProduction = true;

    private readonly WaitForSeconds calculateProductionDelay = new(1);

    private readonly WaitForSeconds calculateProductionPerDayDelay = new(5);

    [Header("General References")]
    public ResourceController resourceController;
    public DayCycleController dayCycleController;

    public List<BuildingModule> productionModules;

    public List<ProductionResourceScriptableObject> allProductionResources;

    // ---------------------------------------

    public float foodProducedPerDay = 0;
    public int foodDaysRemaining;

    public System.EventHandler<int> highQualityFoodProducedPerDayEventHandler;
    public System.EventHandler<int> lowQualityFoodProducedPerDayEventHandler;

    public System.EventHandler<int> foodProducedPerDayEventHandler;
    public System.EventHandler<int> foodConsumedPerDayEventHandler;
    public System.EventHandler<int> foodDaysRemainingEventHandler;

    // ---------------------------------------

    public float globalExtractionMultiplier;

    public void Initialise(bool isLoaded)
    {
        ToggleCoroutines(true);
    }

    public void ToggleCoroutines(bool toggle)
    {
        calculatingProduction = toggle;

        if (calculatingProduction == true)
        {
            StartCoroutine(CalculateProductionPerDay());
        }
    }

    public IEnumerator CalculateProductionPerDay()
    {
        // This five-second wait happens once, before the loop first tests the flag.
        yield return calculateProductionPerDayDelay;

        while (calculatingProduction == true)
        {
            yield return calculateProductionDelay;

            foodProducedPerDay =
                CalculateResourceProductionPerDay(ResourceType.LowQualityFood)
                + CalculateResourceProductionPerDay(ResourceType.HighQualityFood);

            highQualityFoodProducedPerDayEventHandler?.Invoke(this,
                (int)CalculateResourceProductionPerDay(ResourceType.HighQualityFood));
            lowQualityFoodProducedPerDayEventHandler?.Invoke(this,
                (int)CalculateResourceProductionPerDay(ResourceType.LowQualityFood));

            // Total listeners hear only of positive production; a total of zero raises no event.
            if (foodProducedPerDay > 0)
            {
                foodProducedPerDayEventHandler?.Invoke(this, (int)foodProducedPerDay);
            }
            

            foodConsumedPerDayEventHandler?.Invoke(this,
                SceneReferenceController.SR.resourceController.CalculateDailyFoodConsumption());

            CalculateFoodDaysRemaining();
        }
    }

    // --------------------------------------------------

    public float CalculateResourceProductionPerDay(ResourceType resourceType)
    {
        // Sums the per-day output of one resource over the production modules that make it and
        // that the building manager reports functional.
        var produced = 0f;

        for (var i = 0; i < productionModules.Count; i++)
        {
            // Modules whose estimated time truncates to zero are skipped, which also keeps the
            // division below from dividing by zero.
            if (productionModules[i].productionModule.resource == resourceType
                && SceneReferenceController.SR.buildingManager.isBuildingFunctional(productionModules[i])
                && (int)productionModules[i].productionModule.estimatedTime.estimatedTime > 0)
            {
                // Whole cycles per day, by integer division: a 600-second day and a 45-second
                // cycle give 600 / 45 = 13 cycles, each adding productionRate units.
                var resourcesPerDay = (int)dayCycleController.lengthOfDayInSeconds /
                                      (int)productionModules[i].productionModule.estimatedTime.estimatedTime;

                // A cycle longer than the day gives zero cycles, so that module adds nothing.
                if (resourcesPerDay > 0)
                {
                    produced += resourcesPerDay * productionModules[i].productionModule.productionRate;
                }

            }
        }

        return produced;
    }

    public void CalculateFoodDaysRemaining()
    {
        // With no crew there is no division and no event, so foodDaysRemaining keeps its previous
        // value.
        if (SceneReferenceController.SR.crewManager.allCrew.Count > 0)
        {
            // Integer division truncates: 50 food among 12 crew gives 4 days.
            foodDaysRemaining = SceneReferenceController.SR.resourceController.TotalFoodCount() /
                                SceneReferenceController.SR.crewManager.allCrew.Count;

            foodDaysRemainingEventHandler?.Invoke(this, foodDaysRemaining);
        }
    }

    public int GetResourceDaysRemaining(ResourceType resourceType)
    {
        CalculateResourceProductionPerDay(resourceType);

        return 0;
    }
}
