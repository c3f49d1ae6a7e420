/*
 * Tracks every placed building module and drives its life cycle. Initialise builds the cost table
 * and starts three coroutines that each run one pass every 0.1 seconds and then restart
 * themselves: one sends the nearest construction sub to placed or repair-marked buildings once the
 * stockpile covers the cost, one advances construction timers and the fill shader, and one raises
 * integrity during repair. DestroyBuilding checks CanDestroyBuilding, then removes a building or
 * tunnel from the lists kept by power, oxygen, crew, lighting, tunnel and terrain-grid code, and
 * finally refreshes power and oxygen. Cost helpers turn the integer table buildingCostList into
 * ResourceCapacity lists scaled for repair, refund and power-line length.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;
using Assets.SimpleLocalization;
using Pathfinding;
using SYLALIA.Buildings;
public class BuildingManager : MonoBehaviour, IInitialise
{
    /// BUILDINGS

    [SerializeField] private AreaLightManager areaLightManager;
    [SerializeField] private ClickController clickController;
    [SerializeField] private CrewManager crewManager;
    [SerializeField] private CloningManager cloningManager;
    [SerializeField] private SonarTowerManager sonarTowerManager;

    /// <summary>
    /// Every tunnel known to the manager. DestroyTunnel removes a tunnel from here and also removes
    /// its building module from buildingModules.
    /// </summary>
    public List<TunnelModule> tunnels;

    /// <summary>
    /// The main registry that every coroutine walks by index on each tick. Both destroy paths
    /// remove entries from it, and a removed building is no longer built, repaired or degraded.
    /// </summary>
    public ObservableCollection<BuildingModule> buildingModules = new ObservableCollection<BuildingModule>();

    public LayerMask tunnelConnectionBlockingLayer;

    [HideInInspector] public List<BuildingModule> buildingsAwaitingConstruction = new List<BuildingModule>();

    [HideInInspector] public BuildingModule centralHubModule;
    /// <summary>
    /// Holds buildings that have a habitationModule. DestroyNormalBuilding removes a building from
    /// here and clears its residents.
    /// </summary>
    [HideInInspector] public List<BuildingModule> livingQuartersModules;
    /// <summary>
    /// Tunnel connection point buildings. DestroyTunnel removes the module of each connection
    /// prefab on the tunnel it destroys.
    /// </summary>
    public List<BuildingModule> tunnelConnectionPointModules;

    [Header("Power Line Materials")]
    public Material powerLinePoweredMaterial;
    public Material powerLineConnectorConfirmationMaterial;
    public Material powerLineUnpoweredMaterial;
    public Material powerLineInvalidMaterial;

    /// DESTROY BUILDING
    [Header("Options")]
    [SerializeField] private bool giveDestroyBuildingResourcesBack = true;
    /// <summary>
    /// Divisor for refunds of completed buildings. The division is done in float and then
    /// truncated, so a cost of 15 with a divisor of 2 returns 7.
    /// </summary>
    public float resourceReturnDivision;
    /// <summary>
    /// Divisor that turns build cost into repair cost, truncated per resource. A cost of 30 with a
    /// divisor of 4 gives 7, and a cost of 3 gives 0.
    /// </summary>
    public float resourceRepairDivision;
    /// <summary>
    /// Raised at the start of DestroyNormalBuilding, before any teardown, so handlers still see the
    /// building registered everywhere. The tunnel path through DestroyTunnel raises neither event.
    /// </summary>
    public EventHandler<BuildingTypesEnum> buildingDestroyedEventHandler; 
    public EventHandler<BuildingModule> buildingModuleDestroyedEventHandler; 

    /// RESOURCE COST 
    [Header("Building Cost")]
    public BuildingResourceCostCSVImporter buildingResourceCostCSVImporter;
    /// <summary>
    /// Outer index is (int)BuildingTypesEnum and inner index is (int)ResourceType. Each value is
    /// the amount needed, and zero or negative entries mean that resource is not part of the cost.
    /// </summary>
    public List<List<int>> buildingCostList;

    public GameObject damageParticleSystem;

    /// DAMAGE
  
    [Header("Building Integrity")]
    public int buildingIntegrityWarningThreshold = 40;

    public int buildingIntegrityDamagedThreshold = 20;

    /// <summary>
    /// A single cached yield instruction, reused for each 30-second wait instead of allocating a
    /// new one every cycle.
    /// </summary>
    WaitForSeconds checkHullIntegrityDelay = new WaitForSeconds(30);


    /// <summary>
    /// Waits 30 seconds, then loops forever, lowering integrity once per cycle. A building loses
    /// biomeEffectStrength, for example 60 to 55 at a strength of 5, only when it is marked to
    /// degrade or lacks crew or power, and only when it has a parent biome and Lit is true.
    /// </summary>
    private IEnumerator UpdateBuildingHullIntegrity()
    {
        yield return checkHullIntegrityDelay;
        for (; ; )
        {
            // Adjust building integrity based on lack of crew and power
            for (int i = 0; i < buildingModules.Count; i++)
            {
                if (buildingModules[i].buildingType == BuildingTypesEnum.CentralHub)
                    continue;

                // Skips buildings that do not require construction at all, as well as those still
                // Placed or UnderConstruction, so only finished constructed buildings degrade.
                if (!buildingModules[i].buildingRequiresConstruction || buildingModules[i].BuildingStage == BuildingModule.BuildingConstructionStage.Placed || buildingModules[i].BuildingStage == BuildingModule.BuildingConstructionStage.UnderConstruction)
                {
                    continue;
                }
                // alwaysDegradeIntegrity bypasses the crew and power checks entirely.
                bool shouldDegrade = buildingModules[i].alwaysDegradeIntegrity;
                if (!shouldDegrade)
                {
                    // A staffed role with no workplace crew counts as neglect, unless the building
                    // is a habitat.
                    if (buildingModules[i].buildingRoles.Count > 0)
                    {
                        if (buildingModules[i].allWorkplaceCrew.Count == 0)
                        {
                            if (buildingModules[i].habitationModule == null)
                            {
                                shouldDegrade = true;
                            }
                        }
                    }
                    if (buildingModules[i].requiresPower)
                    {
                        if (buildingModules[i].CurrentPower < buildingModules[i].RequiredPower)
                        {
                            shouldDegrade = true;
                        }
                    }
                }
                // Both tests must pass before integrity drops, so a degrading building outside a
                // biome, or one that is not lit, keeps its integrity.
                if (shouldDegrade && buildingModules[i].buildingParentBiome && buildingModules[i].Lit) {
                    buildingModules[i].BuildingIntegrity -= buildingModules[i].buildingParentBiome.biomeEffect.biomeEffectStrength;
                }
            }

            yield return checkHullIntegrityDelay;
        }
    }

    /// BUILDING CONSTRUCTION/REPAIR

    [Header("Building Construction")]
    WaitForSeconds treatCrewDelay = new WaitForSeconds(0.1f);

    /// <summary>
    /// Runs once per 0.1-second tick. A Placed building with no construction unit gets the nearest
    /// construction sub, but only while the stockpile holds its full build cost. A building marked
    /// for repair, with no repair unit and integrity below 100, gets a sub on the same terms, using
    /// the repair cost. Resources are only checked here, never deducted. If no sub is found, the
    /// building is simply tried again on the next tick.
    /// </summary>
    private IEnumerator CheckAllBuildings()
    {
        for (int i = 0; i < buildingModules.Count; i++)
        {
            if (buildingModules[i].BuildingStage == BuildingModule.BuildingConstructionStage.Placed && buildingModules[i].constructionUnits.Count == 0)
            {
                List<ResourceCapacity> resourceCapacityList = SceneReferenceController.SR.buildingManager.GetBuildingCostList(buildingModules[i].buildingType);
                if (SceneReferenceController.SR.controllableUnitManager.resourceController.HasRequiredResources(resourceCapacityList))
                {
                    ControllableUnit foundSub = SceneReferenceController.SR.controllableUnitManager.GetNearestConstructionSub(buildingModules[i].gameObject.transform.position);
                    if (foundSub != null)
                    {
                        // The assignment is recorded on both sides, on the unit manager and on the
                        // building. constructionUnits then becomes non-empty, which stops this
                        // building being matched again.
                        SceneReferenceController.SR.controllableUnitManager.AssignSubToConstruction(foundSub, buildingModules[i]);
                        buildingModules[i].AssignUnitToConstruction(foundSub);
                    }
                }
            }
            else if (buildingModules[i].currentBuildingIntegrityState == BuildingModule.BuildingIntegrityState.MarkedForRepair && buildingModules[i].repairUnits.Count == 0 && buildingModules[i].BuildingIntegrity < 100)
            {
                List<ResourceCapacity> resourceCapacityList = SceneReferenceController.SR.buildingManager.GetBuildingRepairCostList(buildingModules[i].buildingType);
                if (SceneReferenceController.SR.controllableUnitManager.resourceController.HasRequiredResources(resourceCapacityList))
                {
                    ControllableUnit foundSub = SceneReferenceController.SR.controllableUnitManager.GetNearestConstructionSub(buildingModules[i].gameObject.transform.position);
                    if (foundSub != null)
                    {
                        SceneReferenceController.SR.controllableUnitManager.AssignSubToRepairBuilding(foundSub, buildingModules[i]);
                        buildingModules[i].AssignUnitToRepair(foundSub);
                    }
                }
            }
        }
        // The pass ends by starting a fresh copy of itself rather than looping, so exactly one
        // instance is live at a time as long as nothing else starts another.
        yield return treatCrewDelay;
        StartCoroutine(CheckAllBuildings());
    }

    /// <summary>
    /// Advances every building that is UnderConstruction and has at least one construction unit by
    /// 0.1 seconds per tick, whatever the number of units. A building without units keeps its
    /// remaining time unchanged.
    /// </summary>
    private IEnumerator UpdateBuildingConstruction()
    {
        for (int i = 0; i < buildingModules.Count; i++)
        {
            if (buildingModules[i].BuildingStage == BuildingModule.BuildingConstructionStage.UnderConstruction)
            {
                if (buildingModules[i].constructionUnits.Count > 0)
                {
                    // The fill grows from 0 to the prefab height as the remaining time falls. With
                    // timeToConstruct 10, 4 seconds remaining and a height of 5, the fill is (1 -
                    // 0.4) * 5 = 3. The fill is set before the decrement, so the shader trails the
                    // timer by one tick.
                    buildingModules[i].buildingConstructionShaderFillAmount = ((1 - (buildingModules[i].RemainingTimeToConstruct / buildingModules[i].timeToConstruct)) * buildingModules[i].childBuildingPrefab.height);
                    buildingModules[i].constructionMaterialInstance.SetFloat("_Fill", buildingModules[i].buildingConstructionShaderFillAmount);
                    // This step matches the 0.1-second treatCrewDelay wait, which makes
                    // timeToConstruct a count of seconds. Changing either one alone changes the
                    // build speed.
                    buildingModules[i].RemainingTimeToConstruct -= 0.1f;
                    if (buildingModules[i].RemainingTimeToConstruct <= 0f)
                    {
                        buildingModules[i].CompleteConstruction(null, false);
                    }
                }
            }
        }
        yield return treatCrewDelay;
        StartCoroutine(UpdateBuildingConstruction());
    }

    /// <summary>
    /// Raises integrity for buildings in the Repairing state that have a repair unit. The time
    /// remaining is not kept between ticks; it is rebuilt from the current integrity on every pass.
    /// </summary>
    private IEnumerator UpdateBuildingRepair()
    {
        for (int i = 0; i < buildingModules.Count; i++)
        {
            if (buildingModules[i].currentBuildingIntegrityState == BuildingModule.BuildingIntegrityState.Repairing)
            {
                if (buildingModules[i].repairUnits.Count > 0)
                {
                    // Remaining time is the share of timeToRepair still missing. With timeToRepair
                    // 20 and integrity 75, it is 5. Since both the gap and the remaining time
                    // scale with 100 - integrity, their ratio is always 100 / timeToRepair. A
                    // timeToRepair of 10 therefore adds 10 integrity per tick, and a timeToRepair
                    // of 0 completes the repair at once.
                    buildingModules[i].RemainingTimeToRepair = buildingModules[i].timeToRepair - ((buildingModules[i].buildingIntegrity / 100f) * buildingModules[i].timeToRepair);
                    if (buildingModules[i].RemainingTimeToRepair <= 0f)
                    {
                        // Completion happens once integrity reaches 100. continue skips the
                        // increment, so a finished building is not pushed past that point by this
                        // loop.
                        buildingModules[i].BuildingRepairComplete();
                        continue;
                    }
                    // The gap to 100 divided by the time left is cast to int before being added.
                    // For example, a gap of 25 over 5 adds 5; a gap of 3 over 5 still adds the
                    // minimum of 1.
                    float integrityRepairDif = 100f - buildingModules[i].buildingIntegrity;
                    float secondsToRepair = integrityRepairDif / buildingModules[i].RemainingTimeToRepair;
                    buildingModules[i].BuildingIntegrity += Mathf.Max(1, (int)secondsToRepair);
                }
            }
        }
        yield return treatCrewDelay;
        StartCoroutine(UpdateBuildingRepair());
    }

    /// <summary>
    /// The cost table must be generated before CheckAllBuildings runs its first pass, because that
    /// pass reads build and repair costs straight away.
    /// </summary>
    public void Initialise(bool isLoaded)
    {
        buildingResourceCostCSVImporter.GenerateCSVResourceCost();
        StartCoroutine(UpdateBuildingConstruction());
        StartCoroutine(UpdateBuildingRepair());
        StartCoroutine(CheckAllBuildings());
    }

    public void AddBuildingForDOT(BuildingModule bm, int dps, int integrityLimit)
    {
    }

    /// <summary>
    /// Returns false without changing anything when CanDestroyBuilding refuses. Both teardown
    /// methods always return true, so the oxygen-grid removal and the power and oxygen refresh run
    /// whenever the checks pass. Callers that invoke DestroyNormalBuilding directly skip both of
    /// these steps.
    /// </summary>
    public bool DestroyBuilding(BuildingModule buildingToDestroy, bool playAudio = false)
    {
        bool bSuccessfulDestroy = false;        
        if (!CanDestroyBuilding(buildingToDestroy))
        {
            return bSuccessfulDestroy;
        }


        if (buildingToDestroy.buildingType == BuildingTypesEnum.ConnectingTunnel)
        {
            // The position is captured before teardown so the nearest light can be found and its
            // shadow map refreshed once the tunnel is gone.
            Vector3 nodePos = new Vector3(buildingToDestroy.gameObject.transform.position.x, buildingToDestroy.gameObject.transform.position.y, buildingToDestroy.gameObject.transform.position.z);
            bSuccessfulDestroy = DestroyTunnel(buildingToDestroy.tunnelModule, buildingToDestroy, true);

            LightModule tunnelLight = SceneReferenceController.SR.areaLightManager.FindNearestLight(nodePos);
            if (tunnelLight != null) {
                tunnelLight.UpdateShadowMap();
            }
        } 
        else
        {
            bSuccessfulDestroy = DestroyNormalBuilding(buildingToDestroy, playAudio);
        }

        if (bSuccessfulDestroy && buildingToDestroy.oxygenGridRef != null) { 
            SceneReferenceController.SR.oxygenGridManager.RemoveBuildingFromGrid(buildingToDestroy.oxygenGridRef, buildingToDestroy);
        }
        UpdatePowerOxygenSystems();
        return bSuccessfulDestroy;
    }

    public bool CanDestroyBuilding(BuildingModule buildingToDestroy)
    {
        // Status tags are keyed by the pair (object, tag type), so this looks up whether the
        // building carries an object tag.
        System.Tuple<System.Object, TagType> keyTuple = new System.Tuple<System.Object, TagType>(buildingToDestroy, TagType.ObjectTag);
        // buildings carrying an object status tag (other than beacons) cannot be destroyed
        if (buildingToDestroy.buildingType != BuildingTypesEnum.Beacon && SceneReferenceController.SR.statusTagController.tagDictionary.ContainsKey(keyTuple))
        {
            return false;
        }

        // Beacons skip the tag check but not this one. A building under damage-over-time attack is
        // refused, and the player is shown an alert.
        if (SceneReferenceController.SR.threatManager.buildingsToReceiveDOT.Contains(buildingToDestroy))
        {
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(Assets.SimpleLocalization.LocalizationManager.Localize("_CannotDestroyBuildingBeingAttacked"), OutcomePanels.Invalid);
            return false;
        }

        return true;
    }

    /// <summary>
    /// No-op while a repair is in progress. Otherwise the building is always marked for repair,
    /// even when the stockpile falls short. The alert only informs the player, and
    /// CheckAllBuildings dispatches a sub once the repair cost can be met.
    /// </summary>
    public void SetBuildingForRepair(BuildingModule buildingModule)
    {
        if (buildingModule.currentBuildingIntegrityState == BuildingModule.BuildingIntegrityState.Repairing)
        {
            return;
        }

        List<ResourceCapacity> repairCostList = GetBuildingRepairCostList(buildingModule.buildingType);
        if (!SceneReferenceController.SR.resourceController.HasRequiredResources(repairCostList))
        {
            SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel("_InsufficientRepairResources", OutcomePanels.Invalid);
        }
        buildingModule.currentBuildingIntegrityState = BuildingModule.BuildingIntegrityState.MarkedForRepair;
    }

    /// <summary>
    /// Completed buildings return each amount divided by resourceReturnDivision and truncated.
    /// Unfinished ones return the full amount.
    /// </summary>
    public void ReturnResources(List<ResourceCapacity> resources, bool isConstructionFinished)
    {
        for (int i = 0; i < resources.Count; i++)
        {
            if (isConstructionFinished)
                SceneReferenceController.SR.resourceController.AddResourceToGlobalStockPile((int)(resources[i].amount / resourceReturnDivision), (int)resources[i].resourceType);
            else
                SceneReferenceController.SR.resourceController.AddResourceToGlobalStockPile(resources[i].amount, (int)resources[i].resourceType);
        }
    }

    /// <summary>
    /// Full teardown for any non-tunnel building. It raises the destroy events, refunds resources,
    /// then unregisters the building from every list that tracks it. The GameObject itself is
    /// destroyed inside the terrain-grid callback, so it remains in the scene until that callback
    /// runs.
    /// </summary>
    public bool DestroyNormalBuilding(BuildingModule buildingToDestroy, bool playAudio)
    {
        buildingDestroyedEventHandler?.Invoke(this, buildingToDestroy.buildingType);
        buildingModuleDestroyedEventHandler?.Invoke(this, buildingToDestroy);

        if (giveDestroyBuildingResourcesBack)
        {
            // A completed building refunds its cost reduced by the return divisor. An unfinished
            // one refunds in full, but only when its first construction unit is holding resources.
            // That unit's holdings are cleared afterwards so they are not returned again.
            if (buildingToDestroy.BuildingStage == BuildingModule.BuildingConstructionStage.ConstructionComplete)
            {
                List<ResourceCapacity> refoundResources = SceneReferenceController.SR.buildingManager.GetBuildingRefundCost(buildingToDestroy);
                ReturnResources(refoundResources, true);
            }
            else if (buildingToDestroy.BuildingStage != BuildingModule.BuildingConstructionStage.ConstructionComplete && buildingToDestroy.constructionUnits.Count > 0
                && buildingToDestroy.constructionUnits[0].allHoldingResources.Count > 0)
            {
                List<ResourceCapacity> refoundResources = SceneReferenceController.SR.buildingManager.GetBuildingRefundCost(buildingToDestroy);
                ReturnResources(refoundResources, false);
                buildingToDestroy.constructionUnits[0].allHoldingResources.Clear();
            }
        }

        if (buildingToDestroy.constructionUnits.Count > 0)
        {
            buildingToDestroy.DeassignAllUnitsFromConstruction();
        }
        if (buildingToDestroy.repairUnits.Count > 0)
        {
            buildingToDestroy.DeassignUnitFromRepair(buildingToDestroy.repairUnits[0]);
        }

        // Removing the building here keeps the coroutines from treating it on their next pass.
        buildingModules.Remove(buildingToDestroy);
        buildingToDestroy.ToggleActivity(false, false);

        crewManager.crewAssignmentManager.DequeueBuilding(null, buildingToDestroy);
        crewManager.crewAssignmentManager.RemoveAllCrewFromBuilding(buildingToDestroy, true);
        if (buildingToDestroy.BuildingStage == BuildingModule.BuildingConstructionStage.Placed || buildingToDestroy.BuildingStage == BuildingModule.BuildingConstructionStage.UnderConstruction)
        {
            buildingToDestroy.DeassignAllUnitsFromConstruction();
        }

        if (buildingToDestroy.damagedParticleSystem != null)
        {
            Destroy(buildingToDestroy.damagedParticleSystem);
        }

        if (buildingToDestroy.habitationModule != null)
        {
            livingQuartersModules.Remove(buildingToDestroy);
            buildingToDestroy.allResidentialCrew.Clear();
        }
        else if (buildingToDestroy.timedBuildingModule != null)
        {
            SceneReferenceController.SR.temporaryBuildingsManager.RemoveBuildingAndStatusTagFromLists(buildingToDestroy);
        }


        // A power line is removed from the allPowerlines list of every building within its range.
        if (buildingToDestroy.powerLineModule != null)
        {
            for (int i = 0; i < buildingToDestroy.powerLineModule.inRangeBuildingModules.Count; i++)
            {
                for (int j = 0; j < buildingToDestroy.powerLineModule.inRangeBuildingModules[i].allPowerlines.Count; j++)
                {
                    buildingToDestroy.powerLineModule.inRangeBuildingModules[i].allPowerlines.Remove(buildingToDestroy.powerLineModule);
                }
            }
        }

        // Every registered power line forgets the destroyed building. A line is removed from the
        // other lines' powerLineModules lists, and any other building from their
        // inRangeBuildingModules lists.
        for (int i = 0; i < SceneReferenceController.SR.powerManager.powerLineBuildingModules.Count; i++)
        {
            if (buildingToDestroy.powerLineModule != null)
            {
                SceneReferenceController.SR.powerManager.powerLineBuildingModules[i].powerLineModule.powerLineModules.Remove(buildingToDestroy.powerLineModule);
            }
            else
            {
                SceneReferenceController.SR.powerManager.powerLineBuildingModules[i].powerLineModule.inRangeBuildingModules.Remove(buildingToDestroy);
            }
        }

        // Generators in range drop this line before the line itself leaves the power manager's
        // list.
        if (buildingToDestroy.powerLineModule != null)
        {
            for (int i = buildingToDestroy.powerLineModule.inRangeBuildingModules.Count - 1; i >= 0; i--)
            {
                if (buildingToDestroy.powerLineModule.inRangeBuildingModules[i].powerGeneratorModule != null)
                {
                    buildingToDestroy.powerLineModule.inRangeBuildingModules[i].powerGeneratorModule.RemovePowerLineModule(buildingToDestroy.powerLineModule);
                }
            }
            SceneReferenceController.SR.powerManager.powerLineBuildingModules.Remove(buildingToDestroy);
        }

        // Power lines are taken off the power grid through the steps above, so only other
        // buildings are removed from their grid reference here.
        if (buildingToDestroy.powerGridRef != null && buildingToDestroy.powerLineModule == null)
        {
            SceneReferenceController.SR.powerGridManager.RemoveBuildingFromGrid(buildingToDestroy.powerGridRef, buildingToDestroy);
        }

        // Clears beingExtracted on the resource this building was extracting, then unregisters the
        // building from production.
        if (buildingToDestroy.productionModule)
        {
            if (buildingToDestroy.productionModule.resourceExtracting)
            {
                buildingToDestroy.productionModule.resourceExtracting.beingExtracted = false;
            }
            SceneReferenceController.SR.productionManager.productionModules.Remove(buildingToDestroy);        
        }

        if (buildingToDestroy.powerGeneratorModule)
        {    
            SceneReferenceController.SR.powerManager.allPowerGenerators.Remove(buildingToDestroy.powerGeneratorModule);
        }

        // Access to cloning is re-evaluated once the lab has left the list.
        if (buildingToDestroy.cloningLabModule != null)
        {
            cloningManager.listOfCloningLabs.Remove(buildingToDestroy);
            cloningManager.CanAccessCloningLab();
        }

        // The central hub keeps its entry in the exploration manager's command modules even when
        // its building is destroyed.
        if (buildingToDestroy.submarineCommandModule != null && buildingToDestroy.buildingType != BuildingTypesEnum.CentralHub)
        {
            SceneReferenceController.SR.explorationManager.submarineCommandModules.Remove(buildingToDestroy);
        }

        if (buildingToDestroy.researchModule != null)
        {
            SceneReferenceController.SR.techTreeController.allResearchAndDevelopmentBuildingModules.Remove(buildingToDestroy);
        }

        if (buildingToDestroy.dockModule != null)
        {
            SceneReferenceController.SR.controllableUnitManager.ResetDockingPointOnDocksDestroyed(buildingToDestroy);
        }

        // Each attached tunnel is destroyed without recalculating navigation. When the building
        // has an interior, one recalculation is started later, from the terrain-grid callback.
        for (int i = buildingToDestroy.connectedTunnels.Count - 1; i >= 0; i--)
        {
            TunnelModule tunnelModule = buildingToDestroy.connectedTunnels[i];
            DestroyTunnel(tunnelModule, buildingToDestroy, false);
        }
        

        for (int i = 0; i < buildingToDestroy.tunnelConnections.Count; i++)
        {
            buildingToDestroy.tunnelConnections[i].RemoveConnection();
        }

        // The adjacency link is one-sided on each building, so the neighbours' lists are cleaned
        // by hand.
        for(int i = 0; i < buildingToDestroy.connectedAdjacentBuildings.Count; i++)
        {
            buildingToDestroy.connectedAdjacentBuildings[i].connectedAdjacentBuildings.Remove(buildingToDestroy);
        }

        if(buildingToDestroy.sonarModule != null)
        {
            sonarTowerManager.sonarBeacons.Remove(buildingToDestroy);
        }

        // The range checks run first, and the building's area light is removed afterwards.
        if (buildingToDestroy.lightModule != null)
        {
            SceneReferenceController.SR.areaLightManager.CheckBuildingRanges();
            SceneReferenceController.SR.areaLightManager.CheckSubmarineRanges();
            SceneReferenceController.SR.areaLightManager.CheckPointsOfInterestRanges();
            SceneReferenceController.SR.areaLightManager.CheckResourceRanges();
            SceneReferenceController.SR.areaLightManager.RemoveAreaLight(buildingToDestroy);
               }

        if (buildingToDestroy.dockModule != null)
        {
            buildingToDestroy.dockModule.DeactivateRoutesLineRenderer();
        }

        // Each function component gets its OnDestroyBuilding hook before the GameObject goes.
        for(int i = 0; i < buildingToDestroy.FunctionComponents.Length; i++)
        {
            buildingToDestroy.FunctionComponents[i].OnDestroyBuilding();
        }

        // Resets the footprint squares to the default colour and seeker tag. The lambda runs as
        // the completion callback and removes status tags, destroys the GameObject and refreshes
        // the nearest light's shadows. For buildings with an interior, it also rebuilds
        // connections and recalculates navigation. PathCompleteCallback is assigned, not added to,
        // so it replaces any earlier callback.
        SceneReferenceController.SR.objectPlacement.terrainGridHandler.SetTerrainGridSquares(buildingToDestroy.buildingAssets, buildingToDestroy.buildingFootprintCollider.bounds, SceneReferenceController.SR.objectPlacement.terrainGridHandler.validMainGridColour, SeekerTag.Default, true, 0, () => {
            buildingToDestroy.RemoveAllStatusTags();
            Vector3 nodePos = new Vector3(buildingToDestroy.gameObject.transform.position.x, buildingToDestroy.gameObject.transform.position.y, buildingToDestroy.gameObject.transform.position.z);
            Destroy(buildingToDestroy.gameObject);
            LightModule tunnelLight = SceneReferenceController.SR.areaLightManager.FindNearestLight(nodePos);
            if (tunnelLight != null)
            {
                tunnelLight.UpdateShadowMap();
            }

            if (buildingToDestroy.childBuildingPrefab.buildingInterior) {
                buildingToDestroy.UpdateSurroundingBMConnections();
                buildingToDestroy.DestroyAdditionalTunnelPieces();
                StartCoroutine(SceneReferenceController.SR.tunnelBuilder.DelayedCalculateNav());
                SceneReferenceController.SR.tunnelBuilder.PathCompleteCallback = () => {
                    ResetCrewPathing();
                };
            }
        }, buildingToDestroy.footprint);


        // A building snapped to a resource or habitat hands its ground back. The squares under the
        // habitat, or under the extracted resource, are recoloured as resource squares with a
        // heavy path penalty. Without a Footprint, an 8-unit cube around the transform is used.
        if (buildingToDestroy.snapToResource) {
            Transform footprintTransform = null;
            Footprint footprint = null;
            if (buildingToDestroy.snappedHabitat != null) {
                footprintTransform = buildingToDestroy.snappedHabitat.transform;
                footprint = footprintTransform.GetComponentInChildren<Footprint>();
            } else if (buildingToDestroy.productionModule != null && buildingToDestroy.productionModule.resourceExtracting) {
                footprintTransform = buildingToDestroy.productionModule.resourceExtracting.transform;
                footprint = footprintTransform.GetComponent<Footprint>();
            }
            
            SceneReferenceController.SR.objectPlacement.terrainGridHandler.SetTerrainGridSquares(footprintTransform.gameObject, footprint != null ? footprint.footprintPlaneMeshCollider.bounds : new Bounds(footprintTransform.position, Vector3.one * 8f), SceneReferenceController.SR.objectPlacement.terrainGridHandler.resourceColour, SeekerTag.HeavyPenalty, false, 0, null, footprint);
        }
        
        if (playAudio)
        {
            SceneReferenceController.SR.gameAudioController.destroyBuildingAudio.Play();
        }

        return true;
    }

    /// <summary>
    /// Power is updated before oxygen.
    /// </summary>
    public void UpdatePowerOxygenSystems() {
        SceneReferenceController.SR.powerPriorityManager.UpdatePowerSystem();
        SceneReferenceController.SR.oxygenManager.UpdateOxygenSystem();
    }

    /// <summary>
    /// Rechecks crew who are walking to a building once navigation changes. When no path to the
    /// destination remains, the crew member's current building is set to that destination and the
    /// agent is warped to the stored destination position. Moving crew with no destination building
    /// are reassigned to the central hub.
    /// </summary>
    private void ResetCrewPathing() {
        CrewManager cm = SceneReferenceController.SR.crewManager;
        for (int i = 0; i < cm.allCrew.Count; i++) {
            if (cm.allCrew[i].navMeshPath != null && cm.allCrew[i].iCurrentState == SceneReferenceController.SR.crewManager.crewStateManager.crewMovingToBuilding) {
                if (cm.allCrew[i].crewNavMeshPathDetails.endDestinationBuildingModule != null) {
                    if (crewManager.crewNavigationManager.CheckPath(cm.allCrew[i], cm.allCrew[i].crewNavMeshPathDetails.endDestinationBuildingModule, true) == null) {
                        cm.allCrew[i].crewLastViewedPosition = cm.allCrew[i].crewNavMeshPathDetails.destinationPosition;
                        cm.allCrew[i].hasLastViewPosition = true;
                        cm.allCrew[i].currentBuildingModule = cm.allCrew[i].crewNavMeshPathDetails.endDestinationBuildingModule;
                        Vector3 lastViewedPosition = cm.allCrew[i].crewObject.crew.crewLastViewedPosition;
                        cm.allCrew[i].crewObject.crewClickableObject.navMeshAgent.Warp(new Vector3(lastViewedPosition.x, lastViewedPosition.y, lastViewedPosition.z));
                    }
                } else {
                    cm.crewAssignmentManager.AssignCrewToCentralHub(cm.allCrew[i], true);
                }
            }
        }
    }

    /// <summary>
    /// A tunnel connection building is redirected to its parent tunnel, so the whole tunnel is
    /// removed. The positions of the connection prefabs are copied into a value array first,
    /// because the grid callback uses them and the tunnel object is destroyed further down.
    /// </summary>
    public bool DestroyTunnel(TunnelModule currentTunnel, BuildingModule currentBuildingModule, bool recalculateNav)
    {
        if (currentBuildingModule.tunnelConnectionModule)
        {
            currentTunnel = currentBuildingModule.tunnelConnectionModule.parentTunnelModule;
        }
        tunnels.Remove(currentTunnel);

        buildingModules.Remove(currentTunnel.buildingModule);

        Vector3[] prefabPositions = new Vector3[currentTunnel.tunnelConnectionPrefabs.Count];
        for (int i = 0; i < currentTunnel.tunnelConnectionPrefabs.Count; i++) {
            prefabPositions[i] = new Vector3(currentTunnel.tunnelConnectionPrefabs[i].transform.position.x, currentTunnel.tunnelConnectionPrefabs[i].transform.position.y, currentTunnel.tunnelConnectionPrefabs[i].transform.position.z);
        }

        SceneReferenceController.SR.objectPlacement.terrainGridHandler.SetTerrainGridSquares(currentTunnel.nodesToSave, SeekerTag.Default, true, () => {
            currentTunnel.UpdateSurroundingBMConnections(prefabPositions);
        });

        if (currentTunnel.connectedStartConnection != null) {
            currentTunnel.connectedStartConnection.RemoveConnection();
        }

        if (currentTunnel.connectedEndConnection != null)
        {
            currentTunnel.connectedEndConnection.RemoveConnection();
        }

        for (int i = 0; i < currentTunnel.tunnelConnectionPrefabs.Count; i++)
        {
            for (int j = 0; j < currentTunnel.tunnelConnectionPrefabs[i].tunnelConnectionBuildingModule.tunnelConnections.Count; j++)
            {
                currentTunnel.tunnelConnectionPrefabs[i].tunnelConnectionBuildingModule.tunnelConnections[j].RemoveConnection();
            }

            // tunnelConnectionPrefabs and tunnelConnectionBuildingModules are indexed together, so
            // both lists must keep the same length and order.
            tunnelConnectionPointModules.Remove(currentTunnel.tunnelConnectionPrefabs[i].tunnelConnectionBuildingModule);

            currentTunnel.tunnelConnectionBuildingModules[i].DestroyAdditionalTunnelPieces();
        }

        // Runs while neighbouring tunnels still list this tunnel as connected. The unlinking
        // follows.
        SafeDestroyTunnel(currentTunnel);

        // The caller's own building is skipped. In DestroyNormalBuilding, that building is being
        // torn down anyway.
        for (int i = 0; i < currentTunnel.connectedBuildingModules.Count; i++)
        {
            if (currentTunnel.connectedBuildingModules[i] != currentBuildingModule)
            {
                currentTunnel.connectedBuildingModules[i].connectedTunnels.Remove(currentTunnel);
            }
        }

        for (int i = 0; i < currentTunnel.connectedTunnelModules.Count; i++)
        {
            currentTunnel.connectedTunnelModules[i].connectedTunnelModules.Remove(currentTunnel);
            for (int j = 0; j < currentTunnel.connectedTunnelModules[i].tunnelConnectionBuildingModules.Count; j++)
            {
                currentTunnel.connectedTunnelModules[i].tunnelConnectionBuildingModules[j].connectedTunnels.Remove(currentTunnel);
            }
        }
        
        Destroy(currentTunnel.gameObject);
        // The callback is set before the delayed recalculation starts, and it replaces any earlier
        // callback.
        if (recalculateNav) {
            SceneReferenceController.SR.tunnelBuilder.PathCompleteCallback = () => {
                ResetCrewPathing();
            };
            StartCoroutine(SceneReferenceController.SR.tunnelBuilder.DelayedCalculateNav());
        }
        return true;
    }

    /// <summary>
    /// Asks the tunnel builder to update every connection module of each tunnel attached to the one
    /// being removed.
    /// </summary>
    private void SafeDestroyTunnel(TunnelModule parentTunnel) {
        for (int i = 0; i < parentTunnel.connectedTunnelModules.Count; i++) {
            for (int j = 0; j < parentTunnel.connectedTunnelModules[i].tunnelConnectionBuildingModules.Count; j++) {
                SceneReferenceController.SR.pathController.objectPlacement.tunnelBuilder.UpdateTunnelBasedOnConnections(parentTunnel.connectedTunnelModules[i].tunnelConnectionBuildingModules[j]);
            }
        }
    }

    /// <summary>
    /// The central hub always counts as functional. Other buildings fail with no workplace crew
    /// when RequiresCrew is set, or when current power is below required power. The crew test here
    /// differs from the integrity loop, which checks buildingRoles and habitationModule instead.
    /// </summary>
    public bool isBuildingFunctional(BuildingModule buildingModule)
    {
        if (buildingModule.buildingType == BuildingTypesEnum.CentralHub)
            return true;

        if (buildingModule.RequiresCrew)
        {
            if (buildingModule.allWorkplaceCrew.Count <= 0)
            {
                return false;
            }
        }

        if (buildingModule.requiresPower)
        {
            if (buildingModule.CurrentPower < buildingModule.RequiredPower)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Gives a 1-based position among buildings of the same type, in buildingModules order, matched
    /// by instance ID. Of three labs, the second one is number 2. Destroying an earlier lab
    /// renumbers the later ones. A building not in the list gets 1, and timed buildings are
    /// numbered by the temporary buildings manager.
    /// </summary>
    public int GetBuildingNumber(BuildingModule buildingModule)
    {
        int buildingNumber = 0;

        int targetID = buildingModule.gameObject.GetInstanceID();
        if (buildingModule.timedBuildingModule != null)
        {
            return SceneReferenceController.SR.temporaryBuildingsManager.GetBuildingNumber(targetID);
        }

        for (int i = 0; i < buildingModules.Count; i++)
        {
            if (targetID == buildingModules[i].gameObject.GetInstanceID())
            {
                buildingNumber = buildingModules.Where(x => x.buildingType.Equals(buildingModules[i].buildingType)).ToList().IndexOf(buildingModules[i]);
            }
        }

        return buildingNumber + 1;
    }

    /// <summary>
    /// Returns the stored row itself rather than a copy, so changes a caller makes to it alter the
    /// cost table.
    /// </summary>
    public List<int> GetBuildingCostList(int buildingType)
    {
        List<int> buildingCost = new List<int>(0);
        buildingCost = buildingCostList[buildingType];
        
        return buildingCost;
    }

    /// <summary>
    /// Builds fresh ResourceCapacity objects on each call, keeping only positive amounts, with the
    /// column index as the resource type. A row of [0, 30, 0, 5] gives resource 1 × 30 and resource
    /// 3 × 5. A missing table gives an empty list.
    /// </summary>
    public List<ResourceCapacity> GetBuildingCostList(BuildingTypesEnum buildingType)
    {
        if (this.buildingCostList == null)
            return new List<ResourceCapacity>(0);

        List<int> buildingCost = buildingCostList[(int)buildingType];
        List<ResourceCapacity> buildingCostCapacityList = new List<ResourceCapacity>(0);

        for (int i = 0; i < buildingCost.Count; i++)
        {
            if (buildingCost[i] > 0)
            {
                ResourceCapacity resourceCapacity = new ResourceCapacity();
                resourceCapacity.resourceType = (ResourceType)i;
                resourceCapacity.amount = buildingCost[i];
                buildingCostCapacityList.Add(resourceCapacity);
            }
        }

        return buildingCostCapacityList;
    }

    /// <summary>
    /// Relies on GetBuildingCostList returning new objects, so the amounts can be divided in place
    /// without touching the table. Costs below the divisor become 0 but stay in the list.
    /// </summary>
    public List<ResourceCapacity> GetBuildingRepairCostList(BuildingTypesEnum buildingType)
    {
        List<ResourceCapacity> buildingCostCapacityList = GetBuildingCostList(buildingType);

        for (int i = 0; i < buildingCostCapacityList.Count; i++)
        {
            buildingCostCapacityList[i].amount = (int)(buildingCostCapacityList[i].amount / SceneReferenceController.SR.buildingManager.resourceRepairDivision);
        }

        return buildingCostCapacityList;
    }

    /// <summary>
    /// Power lines are refunded by length. Every other type is refunded its plain build cost, which
    /// ReturnResources may then divide.
    /// </summary>
    public List<ResourceCapacity> GetBuildingRefundCost(BuildingModule buildingModule)
    {
        if(buildingModule.buildingType == BuildingTypesEnum.PowerLine)
        {
            return GetPowerLineCostList(buildingModule);
        }
        return GetBuildingCostList(buildingModule.buildingType);
    }

    /// <summary>
    /// Multiplies each positive amount by the number of node pairs, using integer division. Seven
    /// saved nodes give 3 pairs, so a cost of 10 becomes 30. Fewer than two nodes make every amount
    /// 0.
    /// </summary>
    public List<ResourceCapacity> GetPowerLineCostList(BuildingModule buildingModule)
    {
        if (buildingModule.powerLineModule == null)
            return new List<ResourceCapacity>(0);

        if (this.buildingCostList == null)
            return new List<ResourceCapacity>(0);

        List<int> buildingCost = buildingCostList[(int)BuildingTypesEnum.PowerLine];
        List<ResourceCapacity> buildingCostCapacityList = new List<ResourceCapacity>(0);

        for (int i = 0; i < buildingCost.Count; i++)
        {
            if (buildingCost[i] > 0)
            {
                ResourceCapacity resourceCapacity = new ResourceCapacity();
                resourceCapacity.resourceType = (ResourceType)i;
                resourceCapacity.amount = buildingCost[i] * (buildingModule.powerLineModule.nodesToSave.Count() / 2);
                buildingCostCapacityList.Add(resourceCapacity);
            }
        }

        return buildingCostCapacityList;
    }

    /// <summary>
    /// Removes the habitat from the area of effect of each building that has a stabiliser module.
    /// </summary>
    public void RemoveDepletedHabitatFromStabiliser(Habitat targetHabitat) {
        List<BuildingModule> stabilisers = SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.stabiliserModule).ToList();
        if (stabilisers.Count > 0) {
            for (int i = 0; i < stabilisers.Count; i++) {
                stabilisers[i].stabiliserModule.RemoveAOEHabitat(targetHabitat);
            }
        }
    }
}
