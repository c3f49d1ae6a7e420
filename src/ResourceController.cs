/*
 * Keeps the colony's stock and storage cap for every resource in two observable float lists
 * indexed by the ResourceType value, and pushes changes to the HUD, menus and per-resource events.
 * On a new game Initialise sizes both lists to the enum, sets the caps, zeroes the stock and adds
 * the starting list; on a loaded game LoadData restores them instead. Update runs the per-frame
 * food and coal checks only once gameReady is set. Additions pass through
 * AddResourceToGlobalStockPile, which marks the type discovered, and then AddResourceByIndex,
 * which adds, refreshes the UI and clamps HUD-tracked types to their cap. Emergency mode is a flag
 * whose effects follow a buffer delay run by coroutines, and leaving it starts a cool-down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

public class ResourceController : MonoBehaviour, IInitialise, ISaveable
{
    [Header("General References")]
    public PersistantController mainController;

    [Header("Resources")]
    public ObservableCollection<float> allResources;
    /// <summary>
    /// Storage cap per resource, with the same indexing; AddResourceByIndex clamps stock to it only
    /// for types that have a HUD stat item.
    /// </summary>
    public ObservableCollection<float> allResourcesMaxStorage = new ObservableCollection<float>();
    public event EventHandler<float> OnFoodCriticalThreshold;

    [Header("Resource Categories")]
    public List<ResourceType> primaryResources;
    public List<ResourceType> secondaryResources;
    public List<ResourceType> tertiaryResources;
    public List<ResourceType> foodResources;

    public BuildingManager buildingManager;
    private bool devModeOn;

    [Header("Daily Consumption Amounts")]
    public float foodPerCrewDailyConsumption;

    [Header("With&WithoutTutorialResourceLists")]
    public List<ResourceCapacity> nonTutorialResources;

    private bool coalAlertTriggered;

    /// <summary>
    /// Gates Update; Initialise sets it on a new game and LoadData restores it from the save.
    /// </summary>
    private bool gameReady;

    [Header("Objective Variables & Events")]
    public bool startingResourcesCalculated;
    /// <summary>
    /// Cached sum of both food types, refreshed every frame by CheckResourceCounts while gameReady
    /// is set.
    /// </summary>
    private float totalFood;
    public float TotalFood
    {
        get => totalFood;
        set
        {
            totalFood = value;
            // Below 20 the event fires on every set, and a set happens once per frame from
            // CheckResourceCounts, so handlers see it repeatedly until food rises. The sender
            // argument is the low-quality food amount.
            if (value < 20)
            {
                OnFoodCriticalThreshold?.Invoke(allResources[(int)ResourceType.LowQualityFood], value);
            }
        }
    }

    /// <summary>
    /// Seconds between a change of IsEmergencyMode and its lights, audio and event effects, for
    /// both entering and leaving.
    /// </summary>
    public float emergencyModeBufferTime = 5;
    /// <summary>
    /// Seconds after the exit effects run during which a request to enter emergency mode is
    /// ignored.
    /// </summary>
    public float emergencyModeCoolDownTime = 15;

    public Color[] categoryColours;
    public Color[] categoryColoursDark;

    /// <summary>
    /// Each handler receives the matching stock truncated to int, raised from UpdateResourcesMenu
    /// after every addition.
    /// </summary>
    public EventHandler<int> highQualityFoodEventHandler;
    public EventHandler<int> lowQualityFoodEventHandler;
    public EventHandler<int> TotalFoodEventHandler;

    public EventHandler<int> SteelEventHandler;
    public EventHandler<int> ConcreteEventHandler;
    public EventHandler<int> QuartsGlassEventHandler;
    public EventHandler<int> IronEventHandler;
    public EventHandler<int> AluminiumEventHandler;
    public EventHandler<int> CopperEventHandler;
    public EventHandler<int> LeadEventHandler;
    public EventHandler<int> CoalEventHandler;
    public EventHandler<int> OilEventHandler;
    public EventHandler<int> UraniumEventHandler;
    public EventHandler<bool> EmergencyModeActivateEventHandler;

    /// <summary>
    /// Turns a submarine's path length into one-way travel seconds in CalculateGatheringRate.
    /// </summary>
    [SerializeField] private float gatheringSpeedMultiplier = 0.15f;

    [Header("Emergency Mode")]
    private bool isEmergencyMode;
    public bool IsEmergencyMode
    {
        get { return isEmergencyMode; }
        set
        {
            //if emergency mode is off, trying to turn it on AND Not On Cool Down from Emergency
            if (isEmergencyMode == false && value && emergencyModeOnCooldown == false)
            {
                // The flag is set at once, so the getter already reports the new state during the
                // buffer while the effects wait in the coroutine. Coroutines here are started by
                // method name, so the compiler does not catch a renamed coroutine method.
                StartCoroutine("EnterEmergencyModeBuffer");
                isEmergencyMode = true;
            }
            else
            //if emergency mode is on and trying to turn it off
            if (isEmergencyMode && value == false)
            {
                StartCoroutine("ExitEmergencyModeBuffer");
                isEmergencyMode = false;
            }
        }

    }

    [Header("Stockpiles")]
    public int startingStockpileLimit;

    /// <summary>
    /// Set for emergencyModeCoolDownTime seconds after the exit buffer ends; while it is set,
    /// requests to enter emergency mode do nothing.
    /// </summary>
    private bool emergencyModeOnCooldown;
    private IEnumerator EnterEmergencyModeBuffer()
    {
        yield return new WaitForSeconds(emergencyModeBufferTime);
        SceneReferenceController.SR.areaLightManager.EmergencyModeEnter();
        SceneReferenceController.SR.gameAudioController.emergencyModeAudio.Play();
        SceneReferenceController.SR.menuController.menuControllerResources.DisplayEmergencyModePopup();
        EmergencyModeActivateEventHandler?.Invoke(this, true);
        isEmergencyMode = true;
    }

    private IEnumerator ExitEmergencyModeBuffer()
    {
        yield return new WaitForSeconds(emergencyModeBufferTime);
        SceneReferenceController.SR.areaLightManager.EmergencyModeExit();
        SceneReferenceController.SR.gameAudioController.emergencyModeAudio.Stop();
        EmergencyModeActivateEventHandler?.Invoke(this, false);
        // The cool-down starts only after the exit buffer. With the defaults of 5 and 15, entry is
        // refused from 5 to 20 seconds after turning emergency mode off.
        StartCoroutine("EmergencyModeCoolDown");
        isEmergencyMode = false;
    }
    private IEnumerator EmergencyModeCoolDown()
    {
        emergencyModeOnCooldown = true;
        yield return new WaitForSeconds(emergencyModeCoolDownTime);
        emergencyModeOnCooldown = false;
    }

    [Header("Resource Discover")]
    [SerializeField] public Dictionary<ResourceType, bool> resourceDiscovered = new Dictionary<ResourceType, bool>
    { 
        {ResourceType.Aluminium, false },
        {ResourceType.Unused2, false },
        {ResourceType.Coal, true },
        {ResourceType.Concrete, true },
        {ResourceType.Copper, false },
        {ResourceType.Unused1, false },
        {ResourceType.Unused5, false },
        {ResourceType.HighQualityFood, true },
        {ResourceType.Unused6, false },
        {ResourceType.Iron, true },
        {ResourceType.Lead, false },
        {ResourceType.Unused4, false },
        {ResourceType.LowQualityFood, true },
        {ResourceType.None, false },
        {ResourceType.Unused3, false },
        {ResourceType.Oil, false },
        {ResourceType.QuartzGlass, true },
        {ResourceType.Steel, true },
        {ResourceType.Uranium, false },

    };


    [Serializable]
    public struct SavableEntityData
    {
        public List<float> allResources;
        public List<float> allResourcesMaxStorage;
        public List<ProductionResource> outputResourceList;
        public bool devModeOn;
        public float foodPerCrewDailyConsumption;
        public List<ResourceCapacity> nonTutorialResources;
        public bool coalAlertTriggered;
        public bool gameReady;
        public bool startingResourcesCalculated;
        public float totalFood;
        public float emergencyModeBufferTime;
        public float emergencyModeCoolDownTime;
        public float totalHighQualityFood;
        public float totalLowQualityFood;
        public bool isEmergencyMode;
        public bool emergencyModeOnCooldown;
        public Dictionary<ResourceType, bool> resourceDiscovered;
    }

    /// <summary>
    /// Only a new game builds state here. For a loaded game LoadData supplies the lists and
    /// gameReady, so this method leaves them alone.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        if (isLoaded == false)
        {
            // Sized by the number of enum names, so every (int)ResourceType is a valid index as
            // long as the enum values run from 0 without gaps.
            int resourcesCount = Enum.GetNames(typeof(ResourceType)).Length;
            allResources = new ObservableCollection<float>(new float[resourcesCount]);
            allResourcesMaxStorage = new ObservableCollection<float>(new float[resourcesCount]);

            // Caps are set before stock is added because AddResourceByIndex clamps HUD-tracked
            // types to their cap. With startingStockpileLimit 100 and a starting entry of 150,
            // that type ends at 100; with caps still at 0 it would end at 0.
            InitGlobalStockPileMaxStorage();

            InitGlobalStockPile();

            AddStartingResources();

            // Enables the per-frame checks in Update.
            gameReady = true;
        }
    }

    void Update()
    {
        if (gameReady)
        {
            CheckResourceCounts();
        }
    }

    /// <summary>
    /// Starting stock goes through the discovery-aware path, so each listed type is also marked
    /// discovered.
    /// </summary>
    public void AddStartingResources()
    {
        if (SceneReferenceController.SR.persistantController.isTutorialSelected == true)
        {
            AddResources(nonTutorialResources);
        }
        else
            AddResources(nonTutorialResources);
    }

    /// <summary>
    /// Adds each entry's amount in list order through AddResourceToGlobalStockPile; an empty list
    /// adds nothing.
    /// </summary>
    public void AddResources(List<ResourceCapacity> startingResources)
    {
        for (int i = 0; i < startingResources.Count; i++)
        {
            AddResourceToGlobalStockPile(startingResources[i].amount, (int)startingResources[i].resourceType);
        }
    }

    /// <summary>
    /// Takes the index first and the amount second, the reverse of AddResourceToGlobalStockPile.
    /// </summary>
    public void AddResource(int resourceIndex, int amount)
    {
        AddResourceToGlobalStockPile(amount, resourceIndex);
    }

    public void UpdateResourcesMenu()
    {
        SceneReferenceController.SR.menuController.menuControllerResources.UpdateResources();
        SceneReferenceController.SR.menuController.menuControllerBuilding.UpdateBuildingCost();

        // The menus are refreshed even before allResources exists; only the per-resource events
        // need it.
        if (allResources != null)
        {
            highQualityFoodEventHandler?.Invoke(this, (int)allResources[(int)ResourceType.HighQualityFood]);
            lowQualityFoodEventHandler?.Invoke(this, (int)allResources[(int)ResourceType.LowQualityFood]);
            SteelEventHandler?.Invoke(this, (int)allResources[(int)ResourceType.Steel]);
            ConcreteEventHandler?.Invoke(this, (int)allResources[(int)ResourceType.Concrete]);
            QuartsGlassEventHandler?.Invoke(this, (int)allResources[(int)ResourceType.QuartzGlass]);
            IronEventHandler?.Invoke(this, (int)allResources[(int)ResourceType.Iron]);
            AluminiumEventHandler?.Invoke(this, (int)allResources[(int)ResourceType.Aluminium]);
            CopperEventHandler?.Invoke(this, (int)allResources[(int)ResourceType.Copper]);
            LeadEventHandler?.Invoke(this, (int)allResources[(int)ResourceType.Lead]);
            CoalEventHandler?.Invoke(this, (int)allResources[(int)ResourceType.Coal]);
            OilEventHandler?.Invoke(this, (int)allResources[(int)ResourceType.Oil]);
            UraniumEventHandler?.Invoke(this, (int)allResources[(int)ResourceType.Uranium]);
        }


        // While the building selection menu is open, its locks are re-evaluated against the new
        // amounts.
        if (SceneReferenceController.SR.menuController.menuControllerBuilding.buildingSelectionMenuOpen == true)
        {
            SceneReferenceController.SR.menuController.menuControllerBuilding.CompareToActivateLock();
        }
    }

    public void InitGlobalStockPileMaxStorage()
    {
        AddAllResourcesMaxStorage(startingStockpileLimit);
    }

    public void InitGlobalStockPile()
    {
        for (int i = 0; i < allResources.Count; i++)
        {
            allResources[i] = 0;
        }
    }

    /// <summary>
    /// Adds amount, which may be negative, to one resource and then updates the HUD, menus and
    /// limit flags. A stock that is already negative is reset to 0 before the addition, but the
    /// addition itself can still take it below 0, and that is only corrected on the next call.
    /// </summary>
    public void AddResourceByIndex(float amount, int resourceIndex)
    {
        if (allResources[resourceIndex] < 0)
        {
            Debug.Log("Resource has gone into negative");
            allResources[resourceIndex] = 0;
        }
        allResources[resourceIndex] += amount;
        HUDStatUIItem statUIItem = null;
        // Raw indices pick the HUD stat item and request its floating number, and both 1 and 18
        // use the food item. Any other index leaves statUIItem null, so that type is neither
        // clamped nor flagged.
        switch (resourceIndex)
        {
            case 1:
                statUIItem = SceneReferenceController.SR.menuController.menuControllerHUD.foodStatUIItem;
                SceneReferenceController.SR.menuController.menuControllerHUD.foodStatUIItem.RequestFloatingNumber(amount);
                break;
            case 18:
                statUIItem = SceneReferenceController.SR.menuController.menuControllerHUD.foodStatUIItem;
                SceneReferenceController.SR.menuController.menuControllerHUD.foodStatUIItem.RequestFloatingNumber(amount);
                break;
            case 3:
                statUIItem = SceneReferenceController.SR.menuController.menuControllerHUD.coalStatUIItem;
                SceneReferenceController.SR.menuController.menuControllerHUD.coalStatUIItem.RequestFloatingNumber(amount);
                break;
            case 2:
                statUIItem = SceneReferenceController.SR.menuController.menuControllerHUD.concreteStatUIItem;
                SceneReferenceController.SR.menuController.menuControllerHUD.concreteStatUIItem.RequestFloatingNumber(amount);
                break;
            case 15:
                statUIItem = SceneReferenceController.SR.menuController.menuControllerHUD.steelStatUIItem;
                SceneReferenceController.SR.menuController.menuControllerHUD.steelStatUIItem.RequestFloatingNumber(amount);
                break;
            case 8:
                statUIItem = SceneReferenceController.SR.menuController.menuControllerHUD.quartzGlassStatUIItem;
                SceneReferenceController.SR.menuController.menuControllerHUD.quartzGlassStatUIItem.RequestFloatingNumber(amount);
                break;
            case 12:
                statUIItem = SceneReferenceController.SR.menuController.menuControllerHUD.ironStatUIItem;
                SceneReferenceController.SR.menuController.menuControllerHUD.ironStatUIItem.RequestFloatingNumber(amount);
                break;
            case 11:
                statUIItem = SceneReferenceController.SR.menuController.menuControllerHUD.aluminiumStatUIItem;
                SceneReferenceController.SR.menuController.menuControllerHUD.aluminiumStatUIItem.RequestFloatingNumber(amount);
                break;
            case 10:
                statUIItem = SceneReferenceController.SR.menuController.menuControllerHUD.copperStatUIItem;
                SceneReferenceController.SR.menuController.menuControllerHUD.copperStatUIItem.RequestFloatingNumber(amount);
                break;
            case 13:
                statUIItem = SceneReferenceController.SR.menuController.menuControllerHUD.leadStatUIItem;
                SceneReferenceController.SR.menuController.menuControllerHUD.leadStatUIItem.RequestFloatingNumber(amount);
                break;
            case 9:
                statUIItem = SceneReferenceController.SR.menuController.menuControllerHUD.uraniumStatUIItem;
                SceneReferenceController.SR.menuController.menuControllerHUD.uraniumStatUIItem.RequestFloatingNumber(amount);
                break;
            case 17:
                statUIItem = SceneReferenceController.SR.menuController.menuControllerHUD.oilStatUIItem;
                SceneReferenceController.SR.menuController.menuControllerHUD.oilStatUIItem.RequestFloatingNumber(amount);
                break;
        }

        // Menus and events are refreshed before the clamp below, so they see the unclamped value.
        // With a cap of 100, a stock of 90 and an amount of 30, handlers receive 120 and the stock
        // is then set to 100.
        UpdateResourcesMenu();
        if (statUIItem != null)
        {
            if (allResources[resourceIndex] >= allResourcesMaxStorage[resourceIndex])
            {
                allResources[resourceIndex] = allResourcesMaxStorage[resourceIndex];
                statUIItem.stockpileLimitAnimator.SetBoolParam("isStockpileLimitReached", value: true);
            }
            else
            {
                statUIItem.stockpileLimitAnimator.SetBoolParam("isStockpileLimitReached", value: false);
            }
        }
        // Runs for every index and sets the food item's limit flag from both food types together,
        // replacing what the block above set for 1 or 18.
        CheckIfFoodIsFull();
    }

    public void CheckIfFoodIsFull()
    {
        HUDStatUIItem foodAnimator = SceneReferenceController.SR.menuController.menuControllerHUD.foodStatUIItem;
        // Food counts as full only when both types sit exactly at their caps; one full type alone
        // clears the flag.
        if (allResources[(int)ResourceType.LowQualityFood] == allResourcesMaxStorage[(int)ResourceType.LowQualityFood] && allResources[(int)ResourceType.HighQualityFood] == allResourcesMaxStorage[(int)ResourceType.HighQualityFood])
        {
            foodAnimator.stockpileLimitAnimator.SetBoolParam("isStockpileLimitReached", value: true);
        }
        else
        {
            foodAnimator.stockpileLimitAnimator.SetBoolParam("isStockpileLimitReached", value: false);
        }
    }

    /// <summary>
    /// Adds the same amount to every type except None and Unused3 through the discovery path, so
    /// each of those types also becomes discovered. The loop casts each position to a type, so it
    /// expects enum values that run from 0 without gaps.
    /// </summary>
    public void AddAllResources(int amount)
    {
        int resourcesCount = System.Enum.GetValues(typeof(ResourceType)).Length;

        for (int i = 0; i < resourcesCount; i++)
        {
            switch (i)
            {
                case (int)ResourceType.None:
                    continue;
                case (int)ResourceType.Unused3:
                    continue;
            }
            AddResource(i, amount);
        }
    }

    /// <summary>
    /// Follows the same path as AddResourceToGlobalStockPile: discovery first, then the addition.
    /// </summary>
    public void ConsoleAddResourceToStockpile(int amount, int resourceIndex)
    {
        AddResourceToGlobalStockPile(amount, resourceIndex);
    }

    public BuildingModule GetNearestStockpile(Vector3 origin)
    {
        // Among completed buildings with a stockpile module, the closest by straight-line distance
        // to origin wins, and a tie keeps the earlier building. At least one must exist, because
        // an empty list makes allStockpiles[0] throw ArgumentOutOfRangeException.
        List<BuildingModule> allStockpiles = buildingManager.buildingModules.Where(x => x.stockpileModule != null && x.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete).ToList();

        BuildingModule closestStockpile = allStockpiles[0];
        float distance = Vector3.Distance(origin, allStockpiles[0].transform.position);

        for (int i = 0; i < allStockpiles.Count; i++)
        {
            float stockpileDistance = Vector3.Distance(origin, allStockpiles[i].transform.position);
            if (stockpileDistance < distance)
            {
                closestStockpile = allStockpiles[i];
                distance = stockpileDistance;
            }
        }

        return closestStockpile;
    }

    /// <summary>
    /// Returns true when every required amount is covered; an empty list returns true, and the
    /// first shortfall returns false at once. Stock is compared as a float, so 9.5 does not cover
    /// 10.
    /// </summary>
    public bool HasRequiredResources(List<ResourceCapacity> resourcesRequired)
    {
        for (int i = 0; i < resourcesRequired.Count; i++)
        {
            if (allResources[(int)resourcesRequired[i].resourceType] < resourcesRequired[i].amount)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Returns the required entries themselves, with their full required amounts rather than the
    /// shortfall, in input order; the list is empty when everything is covered.
    /// </summary>
    public List<ResourceCapacity> GetMissingResources(List<ResourceCapacity> resourcesRequired)
    {
        List<ResourceCapacity> missingResources = new List<ResourceCapacity>();

        for (int i = 0; i < resourcesRequired.Count; i++)
        {
            if (allResources[(int)resourcesRequired[i].resourceType] < resourcesRequired[i].amount)
            {
                missingResources.Add(resourcesRequired[i]);
            }
        }

        return missingResources;
    }

    public int CalculateDailyFoodConsumption()
    {
        VitalInstance vitalInstance;
        // Estimates the food units the whole crew eats per day. foodTicks is a quarter of the day
        // length divided by hungryThreshold, so a 240 s day with a threshold of 2 gives 30.
        float foodTicks = (float)SceneReferenceController.SR.dayCycleController.lengthOfDayInSeconds / 4f / SceneReferenceController.SR.crewManager.hungryThreshold;
        float dailyFoodConsumption = 0f;
        for (int i = 0; i < SceneReferenceController.SR.crewManager.allCrew.Count; i++)
        {
            // Reads the vital stored under key 2; if that key is missing, vitalInstance keeps its
            // default value.
            SceneReferenceController.SR.crewManager.allCrew[i].vitalValues.TryGetValue(2, out vitalInstance);

            float decreaseMultiplier = vitalInstance.decreaseMultiplier;
            // Below hungerSlowdownThreshold the depletion multiplier is scaled by
            // hungerDropPercentage.
            if (vitalInstance.currentValue < SceneReferenceController.SR.crewManager.hungerSlowdownThreshold)
            {
                decreaseMultiplier *= SceneReferenceController.SR.crewManager.hungerDropPercentage;
            }

            float hungerDecreasePerTick = decreaseMultiplier * SceneReferenceController.SR.crewManager.hungerDepleteBaseAmount;

            // These are the units needed to refill to max; a crew member who is full, or whose
            // units round to 0, still counts as 1.
            int foodUnits = Mathf.RoundToInt((vitalInstance.maxValue - vitalInstance.currentValue) / SceneReferenceController.SR.crewManager.foodEatenHungerBaseAmount);

            // For example, 30 ticks with multiplier 1 and base 0.5 give 0.5 per tick. With max
            // 100, current 60 and 20 per unit, the member needs 2 units, so they add 30 * 0.5 * 2
            // = 30.
            dailyFoodConsumption += (foodTicks * hungerDecreasePerTick) * (foodUnits > 0 ? foodUnits : 1f);
        }

        return Mathf.RoundToInt(dailyFoodConsumption);
    }

    public void CheckResourceCounts()
    {
        // The field is set and then passed to the setter, so the below-20 event is checked against
        // the fresh total.
        totalFood = TotalFoodCount();
        TotalFood = totalFood;
        TotalFoodEventHandler?.Invoke(this, (int)TotalFood);

        // The flag blocks a new alert until CoalCheck clears it, so while coal stays at or below 0
        // the alert repeats every 150 seconds rather than every frame.
        if (allResources[(int)ResourceType.Coal] <= 0 && coalAlertTriggered == false)
        {
            StartCoroutine(CoalCheck(150));
        }
    }

    /// <summary>
    /// Shows the localized empty-coal alert, then holds coalAlertTriggered for t seconds.
    /// </summary>
    IEnumerator CoalCheck(int t)
    {
        SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(Assets.SimpleLocalization.LocalizationManager.Localize("_CoalReservesEmptyText"), OutcomePanels.Negative);
        coalAlertTriggered = true;
        yield return new WaitForSeconds(t);
        coalAlertTriggered = false;
    }

    public int TotalFoodCount()
    {
        // Sums both food stocks and truncates the result, so 12.7 and 6.6 give 19.
        return (int)(allResources[(int)ResourceType.LowQualityFood] + allResources[(int)ResourceType.HighQualityFood]);
    }

    /// <summary>
    /// Removes food, taking low-quality food first and the rest from high-quality food. It compares
    /// against the cached TotalFood, and if the amount exceeds it both types are set to 0. It works
    /// on the scene's registered controller through SceneReferenceController.SR and raises only the
    /// two food events, not UpdateResourcesMenu.
    /// </summary>
    public void DeductFood(int amount)
    {
        if (TotalFood < amount)
        {
            SceneReferenceController.SR.resourceController.allResources[(int)ResourceType.HighQualityFood] = 0;
            SceneReferenceController.SR.resourceController.allResources[(int)ResourceType.LowQualityFood] = 0;
        }
        else
        {
            if (SceneReferenceController.SR.resourceController.allResources[(int)ResourceType.LowQualityFood] >= amount)
            {
                SceneReferenceController.SR.resourceController.allResources[(int)ResourceType.LowQualityFood] -= amount;
            }
            else
            {
                // The low-quality stock is truncated before it is subtracted: with 5.5 low and 20
                // high, deducting 10 leaves an amount of 5, low at 0 and high at 15.
                amount -= (int)SceneReferenceController.SR.resourceController.allResources[(int)ResourceType.LowQualityFood];
                SceneReferenceController.SR.resourceController.allResources[(int)ResourceType.LowQualityFood] = 0;
                SceneReferenceController.SR.resourceController.allResources[(int)ResourceType.HighQualityFood] -= amount;
            }
        }
        CheckIfFoodIsFull();
        SceneReferenceController.SR.resourceController.highQualityFoodEventHandler?.Invoke(this, (int)SceneReferenceController.SR.resourceController.allResources[(int)ResourceType.HighQualityFood]);
        SceneReferenceController.SR.resourceController.lowQualityFoodEventHandler?.Invoke(this, (int)SceneReferenceController.SR.resourceController.allResources[(int)ResourceType.LowQualityFood]);
    }

    //*****************
    // Global Resources
    //*****************

    public void AddResourceToGlobalStockPile(int amount, int resourceIndex)
    {
        // The first addition of an undiscovered type marks it discovered and notifies the
        // resources menu before the amount is added.
        if (resourceDiscovered[(ResourceType)resourceIndex] == false)
        {
            SetResourceDiscovered(resourceIndex);
        }

        // The addition goes to the scene's registered controller, not necessarily this instance.
        SceneReferenceController.SR.resourceController.AddResourceByIndex(amount, resourceIndex);
    }

    /// <summary>
    /// Sets the flag and tells the resources menu; calling it again for a discovered type repeats
    /// the menu call.
    /// </summary>
    public void SetResourceDiscovered(int resourceIndex)
    {
        resourceDiscovered[(ResourceType)resourceIndex] = true;
        SceneReferenceController.SR.menuController.menuControllerResources.DiscoverResource(resourceIndex);
    }

    public void AddResourceTypeMaxStorage(StockpileTypeEnum stockpileType, int amount)
    {

        // Raises the cap of every resource in the stockpile category's group by amount; other
        // categories change nothing.
        switch (stockpileType)
        {
            case StockpileTypeEnum.BuildingMaterial:
                AddResourceMaxStorage((int)ResourceType.Steel, amount);
                AddResourceMaxStorage((int)ResourceType.Concrete, amount);
                AddResourceMaxStorage((int)ResourceType.Iron, amount);
                AddResourceMaxStorage((int)ResourceType.QuartzGlass, amount);
                AddResourceMaxStorage((int)ResourceType.Lead, amount);
                AddResourceMaxStorage((int)ResourceType.Aluminium, amount);
                AddResourceMaxStorage((int)ResourceType.Copper, amount);
                break;
            case StockpileTypeEnum.Food:
                AddResourceMaxStorage((int)ResourceType.HighQualityFood, amount);
                AddResourceMaxStorage((int)ResourceType.LowQualityFood, amount);
                break;
            case StockpileTypeEnum.Fuel:
                AddResourceMaxStorage((int)ResourceType.Coal, amount);
                AddResourceMaxStorage((int)ResourceType.Oil, amount);
                break;
            default:
                break;
        }
    }

    public void AddAllResourcesMaxStorage(int amount)
    {
        // Applies the same increase to every index, including None and the unused types, and
        // refreshes the HUD once per index.
        for (int i = 0; i < allResourcesMaxStorage.Count; i++)
        {
            AddResourceMaxStorage(i, amount);
        }
    }

    public void AddResourceMaxStorage(int index, int amount)
    {
        // Does nothing before the cap collection has entries. After the cap changes, adding 0
        // reruns the clamp and the limit flags: lowering a cap of 200 by 50 with 180 stored leaves
        // 150 stored for a HUD-tracked type.
        if (allResourcesMaxStorage.Count > 0)
        {
            allResourcesMaxStorage[index] += amount;
            AddResourceByIndex(0, index);
        }
    }

    public bool isResourceStockpileLimitReached(int index)
    {
        // Full means at or above the cap, so a type whose cap is 0 always counts as full.
        if (allResources[index] >= allResourcesMaxStorage[index])
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Estimates units per day of one resource from mining submarines aimed at it plus producing
    /// buildings making it, and returns 0 once its stockpile is full.
    /// </summary>
    public float CalculateGatheringRate(ResourceType resourceType)
    {
        float gatherRate = 0f;

        if (SceneReferenceController.SR.resourceController.isResourceStockpileLimitReached((int)resourceType))
        {
            return 0f;
        }

        List<ControllableUnit> allGatheringSubmarines = SceneReferenceController.SR.controllableUnitManager.controllableUnits.Where(x => x.miningSubmarineModule != null).ToList();
        // The second filter can read targetResourceToMine safely only because the first pass
        // already dropped units without a mining module.
        allGatheringSubmarines = allGatheringSubmarines.Where(x => x.miningSubmarineModule.targetResourceToMine != null && x.miningSubmarineModule.targetResourceToMine.resourceType == resourceType).ToList();

        for (int i = 0; i < allGatheringSubmarines.Count; i++)
        {

            // One cycle is the round trip (pathLength * gatheringSpeedMultiplier * 2) plus the
            // mine time. Day length divided by that gives trips per day, and each trip yields
            // resourcePerTick. Path 100 and multiplier 0.15 give 30 s of travel, plus 10 s of
            // mining makes 40 s; a 600 s day allows 15 trips, so 4 per tick adds 60.
            float gatherResourceCycleTimeSeconds = 0f;

            //Travel To
            gatherResourceCycleTimeSeconds = allGatheringSubmarines[i].pathLength * gatheringSpeedMultiplier * 2;

            //Mine
            gatherResourceCycleTimeSeconds += allGatheringSubmarines[i].miningSubmarineModule.targetResourceToMine.resourceMineTime;

            //Convert to per day
            gatherResourceCycleTimeSeconds = ((float)SceneReferenceController.SR.dayCycleController.lengthOfDayInSeconds / gatherResourceCycleTimeSeconds);

            //Adjust for multiple trips per day
            gatherRate += gatherResourceCycleTimeSeconds * allGatheringSubmarines[i].miningSubmarineModule.targetResourceToMine.resourcePerTick;

        }

        //production
        List<BuildingModule> mineBuildings = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.productionModule != null && x.productionModule.currentState == ProductionModuleState.Producing && x.productionModule.resource == resourceType).ToList();

        for (int i = 0; i < mineBuildings.Count; i++)
        {

            float gatherResourceCycleTimeSeconds = 0f;

            // Each producing building adds day length over its estimated cycle time, times its
            // production rate: 600 s over 60 s at rate 2 adds 20.
            gatherResourceCycleTimeSeconds = (float)SceneReferenceController.SR.dayCycleController.lengthOfDayInSeconds / mineBuildings[i].productionModule.estimatedTime.estimatedTime;

            gatherRate += gatherResourceCycleTimeSeconds * mineBuildings[i].productionModule.productionRate;

        }

        return gatherRate;

    }

    public List<ResourceCapacity> GetLowestResourcesList()
    {
        List<ResourceCapacity> stockpileList = new List<ResourceCapacity>();

        // Builds one entry per index, including None and the unused types, with amounts truncated.
        for (int i = 0; i < allResources.Count; i++)
        {
            stockpileList.Add(new ResourceCapacity
            {
                resourceType = (ResourceType)i,
                amount = (int)allResources[i],
                maxAmount = (int)allResourcesMaxStorage[i]
            });
        }

        // Sorted ascending by amount; OrderBy is stable, so equal amounts keep index order.
        return stockpileList.OrderBy(x => x.amount).ToList();
    }

    public object SaveData()
    {
        // The observable collections are copied into new lists, while nonTutorialResources and
        // resourceDiscovered are stored as the same objects, so later changes to them also show in
        // the returned snapshot.
        SavableEntityData entitySaveData = new SavableEntityData
        {
            allResources = allResources.ToList(),
            allResourcesMaxStorage = allResourcesMaxStorage.ToList(),
            devModeOn = devModeOn,
            foodPerCrewDailyConsumption = foodPerCrewDailyConsumption,
            nonTutorialResources = nonTutorialResources,
            coalAlertTriggered = coalAlertTriggered,
            gameReady = gameReady,
            startingResourcesCalculated = startingResourcesCalculated,
            totalFood = totalFood,
            emergencyModeBufferTime = emergencyModeBufferTime,
            emergencyModeCoolDownTime = emergencyModeCoolDownTime,
            isEmergencyMode = IsEmergencyMode,
            emergencyModeOnCooldown = emergencyModeOnCooldown,
            resourceDiscovered = resourceDiscovered,
        };

        return entitySaveData;
    }

    public void LoadData(object loadData)
    {
        SavableEntityData savableEntityData = (SavableEntityData)loadData;
        // New observable collections replace the old ones, so handlers attached to the previous
        // instances stop receiving changes. Stock and caps are taken as saved, with no clamping or
        // HUD refresh.
        allResources = new ObservableCollection<float>(savableEntityData.allResources);
        allResourcesMaxStorage = new ObservableCollection<float>(savableEntityData.allResourcesMaxStorage);
        devModeOn = savableEntityData.devModeOn;
        foodPerCrewDailyConsumption = savableEntityData.foodPerCrewDailyConsumption;
        nonTutorialResources = savableEntityData.nonTutorialResources;
        coalAlertTriggered = savableEntityData.coalAlertTriggered;
        gameReady = savableEntityData.gameReady;
        startingResourcesCalculated = savableEntityData.startingResourcesCalculated;
        totalFood = savableEntityData.totalFood;
        emergencyModeBufferTime = savableEntityData.emergencyModeBufferTime;
        emergencyModeCoolDownTime = savableEntityData.emergencyModeCoolDownTime;
        // Only the flag is restored. Buffer coroutines are not restarted, and a saved cool-down
        // starts again for its full length after loading.
        isEmergencyMode = savableEntityData.isEmergencyMode;
        emergencyModeOnCooldown = savableEntityData.emergencyModeOnCooldown;
        if (emergencyModeOnCooldown)
        {
            StartCoroutine("EmergencyModeCoolDown");
        }
        // The loaded dictionary becomes the live one, so it needs an entry for every type that
        // will be added.
        resourceDiscovered = savableEntityData.resourceDiscovered;

        // Indexes by position cast to ResourceType, so the keys must be the values 0 to Count-1;
        // each discovered type is pushed to the resources menu again.
        for (int discoveredResources = 0; discoveredResources < resourceDiscovered.Count; discoveredResources++)
        {
            if (resourceDiscovered[(ResourceType)discoveredResources] == true)
            {
                SetResourceDiscovered(discoveredResources);
            }
        }
    }
}

/// <summary>
/// Holds an amount of one resource type, used for costs and starting stock, and in
/// GetLowestResourcesList as a stock snapshot whose maxAmount is that type's cap.
/// </summary>
[System.Serializable]
public class ResourceCapacity
{
    public ResourceType resourceType;
    public ResourceCategory resourceCategory;
    public int amount;
    public int maxAmount;
}
