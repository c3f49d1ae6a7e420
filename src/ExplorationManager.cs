/*
 * Sends exploration submarines to an expedition target and rolls once on the way out for whether
 * the sub is lost. On arrival it applies the target's outcome and then routes the sub back to a
 * docking point. SendSubOnExpedition sets the destination and starts the loss coroutine.
 * ExpeditionTargetReached applies biome, point-of-interest, resource or habitat effects and
 * usually calls ExpeditionCompleted, which picks a docking point. SubReturnedToBase frees the crew
 * and clears the expedition flags, and those flags on each sub's exploration module carry the
 * stage between these calls and drive the journey percentage and destination lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

//This script handles sending exploration submarines on expeditions, resolving their outcomes and returning them to base
public class ExplorationManager : MonoBehaviour, ISaveable, IInitialise
{
    [SerializeField] ControllableUnitManager controllableUnitManager;
    [SerializeField] BuildingManager buildingManager;
    [SerializeField] PointOfInterestController pointOfInterestController;
    [SerializeField] AreaLightManager areaLightManager;
    [SerializeField] SonarTowerManager sonarTowerManager;
    /// <summary>
    /// Subs searched by GetSubIndexAssignedToExpeditionDestinationPosition; the index it returns
    /// refers to this collection's order, and the observable type raises change notifications when
    /// subs are added or removed.
    /// </summary>
    [HideInInspector] public ObservableCollection<ControllableUnit> explorationSubs = new ObservableCollection<ControllableUnit>();
    /// <summary>
    /// Percentage points added to an expedition object's ChanceOfSuccess before the loss roll; with
    /// 10, a target showing 70 is treated as 80.
    /// </summary>
    public int successInflation = 10;

    /// <summary>
    /// Holds the unique IDs of expedition targets and submarine command modules in list order;
    /// LoadData resolves each ID back into an object through the prefab manager.
    /// </summary>
    [Serializable] public struct SaveEntityData
    {
        public List<string> expeditionDestinationGameObjectsUIDs;
        public List<string> submarineCommandModules;
    }

    /// <summary>
    /// Expedition targets known to the manager; FindExpeditionObjectReferance searches it and
    /// SaveData stores each entry by its SavableEntity unique ID.
    /// </summary>
    [HideInInspector] public List<ExpeditionObject> expeditionObjects;

    /// <summary>
    /// Every registered submarine command module, functional or not;
    /// GetFunctionalSubmarineCommandModules filters this list into the cached functional list.
    /// </summary>
    [HideInInspector] public List<BuildingModule> submarineCommandModules;

    //Track functional submarine command modules
    List<BuildingModule> functionalSubmarineCommandModules;

    [Header("Dev")]
    public bool isDevQuickExplore;

    /// <summary>
    /// Raised at the end of every ExpeditionTargetReached call, whatever the destination type, and
    /// again by SubReturnedToBase, so listeners hear about both arrival and return.
    /// </summary>
    public event EventHandler onExpeditionTargetReached;

    public void Initialise(bool isLoaded)
    {
    }

    //Triggered from ExplorationControllerPanel via start command button
    public void SendSubOnExpedition(ControllableUnit submarine, ExpeditionObject expeditionObject)
    {
        // The sub is steered to the target object's position at send time;
        // GetSubIndexAssignedToExpeditionDestinationPosition matches on this same value while the
        // sub is outbound.
        submarine.destinationPosition = expeditionObject.transform.position;
        // Not bound home, so the sub leaves its docking point.
        submarine.targetBuildingModule = null;
        submarine.explorationSubmarineModule.expeditionObjectReferance = expeditionObject;
        submarine.explorationSubmarineModule.expeditionActive = true;
        // The loss roll runs as a coroutine on this manager rather than on the sub, and it
        // measures travel from the sub's position at this moment.
        StartCoroutine(ChanceToDestroyExplorationSubmarine(submarine, expeditionObject));
    }

    /// <summary>
    /// Biome, large resource and habitat targets always end with ExpeditionCompleted.
    /// Point-of-interest targets only do so here for an already discovered central hub, creature
    /// habitat or trench; the others are handed to TriggerPOIEvent without ExpeditionCompleted
    /// being called here, and types missing from the inner switch get only the flare and the
    /// cleared unknown flag.
    /// </summary>
    public void ExpeditionTargetReached(ControllableUnit submarine)
    {
        //Biome logic
        switch (submarine.explorationSubmarineModule.expeditionObjectReferance.expeditionDestinationObjectType)
        {
            case ExpeditionDestinationObjectType.Biome:
                SceneReferenceController.SR.objectPlacement.SpawnFlareAndPlaceAtLocation(submarine.transform);
                //Biome registers as discovered and reveals nearby biome
                if (submarine.explorationSubmarineModule.expeditionObjectReferance.destinationBiomeScriptableObject.biomeUnlockAmount < 3)
                {
                    // The counter stops at 3, so only the first three scans of a biome reveal
                    // anything; a fourth scan just drops a flare and sends the sub home. Scan 1
                    // takes the fixed branch below, and scans 2 and 3 take the random branch.
                    submarine.explorationSubmarineModule.expeditionObjectReferance.destinationBiomeScriptableObject.biomeUnlockAmount++;

                    //Update content description panel in location display panel if its open. This updates the current explorable content count
                    SceneReferenceController.SR.menuController.menuControllerLocationDisplayPanel.
                        UpdateBiomeInformationPanel(submarine.explorationSubmarineModule.expeditionObjectReferance.destinationBiomeScriptableObject);

                    //Do once the first time a biome is scanned
                    if (submarine.explorationSubmarineModule.expeditionObjectReferance.destinationBiomeScriptableObject.biomeUnlockAmount == 1)
                    {
                        // First scan reveals one unlit large deposit within 500 units and one
                        // unlit habitat within 300, each being the first match in list order
                        // rather than the nearest one.
                        UnlockNearbyResources(true, submarine.explorationSubmarineModule.expeditionObjectReferance.destinationBiomeScriptableObject.Position, 1, 500);
                        UnlockNearbyHabitats(submarine.explorationSubmarineModule.expeditionObjectReferance.destinationBiomeScriptableObject.Position, 1, 300);
                    }
                    else
                    {
                        //Do for each biome scan aftr the first
                        for(int i = 0;i < 2;i++)
                        {
                            // The int overload of Random.Range excludes the upper bound, so rand
                            // is 0 to 3. Each of the two passes picks one of the four unlock kinds
                            // with equal odds, and both passes may pick the same kind.
                            int rand = UnityEngine.Random.Range(0, 4);

                            switch (rand)
                            {
                                case 0:
                                    //Unlock large resource deposits accross time
                                    UnlockNearbyResources(true, submarine.explorationSubmarineModule.expeditionObjectReferance.destinationBiomeScriptableObject.Position, 1,300);
                                    break;
                                case 1:
                                    //Unlock small resources accross time
                                    UnlockNearbyResources(false, submarine.explorationSubmarineModule.expeditionObjectReferance.destinationBiomeScriptableObject.Position, 1, 300);
                                    break;
                                case 2:
                                    //Unlock habitats
                                    UnlockNearbyHabitats(submarine.explorationSubmarineModule.expeditionObjectReferance.destinationBiomeScriptableObject.Position, 1,300);
                                    break;
                                case 3:
                                    //Unlock nearby POIs accross time
                                    UnlockNearbyPointsOfInterest(submarine.explorationSubmarineModule.expeditionObjectReferance.destinationBiomeScriptableObject.Position,1, 300);
                                    break;
                            }
                        }
                    }
                }

                // Runs for every biome scan, including scans after the counter has reached its
                // limit.
                ExpeditionCompleted(submarine);
                break;

            //POI logic
            case ExpeditionDestinationObjectType.PointOfInterest:
                SceneReferenceController.SR.objectPlacement.SpawnFlareAndPlaceAtLocation(submarine.transform);
                //Set POI as discovered
                submarine.explorationSubmarineModule.expeditionObjectReferance.destinationPointOfInterest.pointOfInterestUnknown = false;
                //Trigger a scanned event for one-shot things like: lost Sub checks, etc
                switch(submarine.explorationSubmarineModule.expeditionObjectReferance.destinationPointOfInterest.pointOfInterestType)
                {
                    // First throws if no building module of type DestroyedCentralHub exists, so
                    // this case expects one to be present; only the first such module gets its
                    // tags shown.
                    case PointOfInterestTypes.DestroyedCentralHub:
                        //Reveal remaining destroyed central hub tracking tags when scanning
                        SceneReferenceController.SR.buildingManager.buildingModules.Where(x => x.buildingType == BuildingTypesEnum.DestroyedCentralHub).First().showStatusTags = true;
                        // isDiscovered is a separate flag from pointOfInterestUnknown, which was
                        // cleared above. An undiscovered site raises the one-shot event and the
                        // sub is not sent home here, while a discovered one returns at once.
                        if (!submarine.explorationSubmarineModule.expeditionObjectReferance.destinationPointOfInterest.isDiscovered) 
                        { SceneReferenceController.SR.eventTriggerManager.TriggerPOIEvent(submarine.explorationSubmarineModule, submarine.explorationSubmarineModule.expeditionObjectReferance.destinationPointOfInterest, PointOfInterestTypes.DestroyedCentralHub); }
                        else
                        { ExpeditionCompleted(submarine); }
                        break;

                    case PointOfInterestTypes.CreatureHabitat:
                        if (!submarine.explorationSubmarineModule.expeditionObjectReferance.destinationPointOfInterest.isDiscovered) 
                        { SceneReferenceController.SR.eventTriggerManager.TriggerPOIEvent(submarine.explorationSubmarineModule, submarine.explorationSubmarineModule.expeditionObjectReferance.destinationPointOfInterest, PointOfInterestTypes.CreatureHabitat); }
                        else
                        { ExpeditionCompleted(submarine); }
                        break;

                    case PointOfInterestTypes.Trench:
                        //DirectionalTrench visual logic
                        SceneReferenceController.SR.objectPlacement.SpawnFlareAndPlaceAtLocation(submarine.explorationSubmarineModule.expeditionObjectReferance.destinationPointOfInterest.snapPointsObjects[1].transform);
                        SceneReferenceController.SR.objectPlacement.SpawnFlareAndPlaceAtLocation(submarine.explorationSubmarineModule.expeditionObjectReferance.destinationPointOfInterest.snapPointsObjects[3].transform);
                        if (!submarine.explorationSubmarineModule.expeditionObjectReferance.destinationPointOfInterest.isDiscovered) 
                        { SceneReferenceController.SR.eventTriggerManager.TriggerPOIEvent(submarine.explorationSubmarineModule, submarine.explorationSubmarineModule.expeditionObjectReferance.destinationPointOfInterest, PointOfInterestTypes.Trench); }
                        else
                        { ExpeditionCompleted(submarine); }
                        break;

                    case PointOfInterestTypes.SunkenShip:
                    case PointOfInterestTypes.SeaMine:
                    case PointOfInterestTypes.MysteriousFlesh:
                    case PointOfInterestTypes.SunkenSubmarine:
                    case PointOfInterestTypes.SunkenPlane:
                    case PointOfInterestTypes.BrinePool:
                    case PointOfInterestTypes.GiantClam:
                    case PointOfInterestTypes.GiantCoral:
                    case PointOfInterestTypes.SunkenMissileCruiser:
                    case PointOfInterestTypes.CaveSystem:
                    case PointOfInterestTypes.OilRig:
                    case PointOfInterestTypes.DecimatedWhale:
                    case PointOfInterestTypes.ToxicCarcass:
                        // These types always raise their event, discovered or not, and
                        // ExpeditionCompleted is not called here.
                        SceneReferenceController.SR.eventTriggerManager.TriggerPOIEvent(submarine.explorationSubmarineModule, submarine.explorationSubmarineModule.expeditionObjectReferance.destinationPointOfInterest, submarine.explorationSubmarineModule.expeditionObjectReferance.destinationPointOfInterest.pointOfInterestType);
                        break;
                }

                break;

            //Resource Deposit logic
            case ExpeditionDestinationObjectType.LargeResouceDeposit:
                SceneReferenceController.SR.objectPlacement.SpawnFlareAndPlaceAtLocation(submarine.transform);
                // Takes the visited deposit out of the sonar's scanned list, the same list that
                // UnlockNearbyResources checks and adds to.
                SceneReferenceController.SR.sonarTowerManager.scannedResources.Remove(submarine.explorationSubmarineModule.expeditionObjectReferance.destinationResource);
                ExpeditionCompleted(submarine);
                break;

            //Habitat logic
            case ExpeditionDestinationObjectType.Habitat:
                SceneReferenceController.SR.objectPlacement.SpawnFlareAndPlaceAtLocation(submarine.transform);
                // Takes the visited habitat out of the sonar's scanned list, the same list that
                // UnlockNearbyHabitats checks and adds to.
                SceneReferenceController.SR.sonarTowerManager.scannedHabitats.Remove(submarine.explorationSubmarineModule.expeditionObjectReferance.destinationHabitat);
                ExpeditionCompleted(submarine);
                break;
        }

        // Raised for every destination type, including point-of-interest arrivals that did not
        // complete the expedition.
        onExpeditionTargetReached?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Marks the expedition finished and picks a return berth. The first building module, in
    /// buildingManager order, whose dock reports a free point (index 0 or more) wins, so the sub
    /// may dock at a module other than its home. expeditionActive stays true until
    /// SubReturnedToBase, and the journey percentage relies on that.
    /// </summary>
    public void ExpeditionCompleted(ControllableUnit submarine)
    {
        //Send sub back to Submarine Command
        submarine.explorationSubmarineModule.expeditionCompleted = true;
        // Bound home, so the docking point reserved below is kept for it.
        submarine.targetBuildingModule = submarine.homeBuildingModule;

        //first, try and find the first functional buildingModule using the dock component on the central hub modules
        List<BuildingModule> dockableBuildingModules = buildingManager.buildingModules.Where(x => x.dockModule != null).ToList();
        // Holds the last docking index returned; a negative value means that dock has no free
        // point.
        int temp = -1;
        for (int i = 0; i < dockableBuildingModules.Count(); i++)
        {
            temp = dockableBuildingModules[i].dockModule.GetNextFreeDockingPoint();
            if (temp >= 0)
            {

                submarine.targetDockingModuleIndex = temp;
                submarine.destinationPosition = dockableBuildingModules[i].dockModule.GetDockingPointPosition(temp);
                return;
            }
        }

        //if not availablw, then use the bridge at it's starting position
        submarine.targetDockingModuleIndex = submarine.homeBuildingModule.dockModule.GetNextFreeDockingPoint();
        // Fallback when no dock had a free point: the home dock is asked again and its result is
        // used as is, even if negative, for both the stored index and the position lookup.
        submarine.destinationPosition = submarine.homeBuildingModule.dockModule.GetDockingPointPosition(submarine.targetDockingModuleIndex);
                return;
    }

    //Triggered when sub returns home
    public void SubReturnedToBase(ControllableUnit submarine)
    {
        // The alert text comes from the localisation key and is shown as a positive outcome.
        SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(Assets.SimpleLocalization.LocalizationManager.Localize("_ExplorationSubmarineReturnedText"), OutcomePanels.Positive);

        //unsuspend crew
        for (int i = 0;i < submarine.explorationSubmarineModule.submarineRoles.Count; i++)
        {
            // Empty roles are skipped; each filled role's crew member is unsuspended.
            if (submarine.explorationSubmarineModule.submarineRoles[i].crewMemberInRole != null)
            { SceneReferenceController.SR.crewManager.UnsuspendCrew(submarine.explorationSubmarineModule.submarineRoles[i].crewMemberInRole); }
        }

        //Set values
        submarine.explorationSubmarineModule.expeditionObjectReferance = null;
        // Clearing both flags puts the sub back in its idle state, so
        // GetSubIndexAssignedToExpeditionDestinationPosition stops matching it and the journey
        // percentage reads 0.
        submarine.explorationSubmarineModule.expeditionActive = false;
        submarine.explorationSubmarineModule.expeditionCompleted = false;

        onExpeditionTargetReached?.Invoke(this, EventArgs.Empty);
    }

    public bool CheckSubAssignedToExpeditionDestinationPosition(Vector3 expeditionDestinationPoint)
    {
        // True when any active expedition sub targets this point.
        return GetSubIndexAssignedToExpeditionDestinationPosition(expeditionDestinationPoint) != -1;
    }

    //Returns the index of the first active expedition sub whose destination matches the provided expeditiondestinationpoint position value, or -1
    public int GetSubIndexAssignedToExpeditionDestinationPosition(Vector3 expeditionDestinationPoint)
    {
        // Each sub gets two tests. The first compares its current destinationPosition, which only
        // matches while outbound because ExpeditionCompleted changes it to a docking point. The
        // second compares the target object's position by type, which still matches on the way
        // back because expeditionActive stays true until SubReturnedToBase. Unity's Vector3
        // equality allows a very small tolerance.
        for(int i = 0; i < explorationSubs.Count; i++)
        {
            //return if a sub is assigned a destination matching the expeditionDestinationPoint
            if(explorationSubs[i].destinationPosition == expeditionDestinationPoint && explorationSubs[i].explorationSubmarineModule.expeditionActive)
            {
                return i;
            }

            //Double check the assigned destination object position with the passed expedition values
            if (explorationSubs[i].explorationSubmarineModule.expeditionObjectReferance != null && explorationSubs[i].explorationSubmarineModule.expeditionActive)
            {
                switch (explorationSubs[i].explorationSubmarineModule.expeditionObjectReferance.expeditionDestinationObjectType)
                {
                    case ExpeditionDestinationObjectType.Biome:
                        if(explorationSubs[i].explorationSubmarineModule.expeditionObjectReferance.destinationBiomeScriptableObject != null)
                        {
                            // The biome case compares the expedition object's own transform, while
                            // the other types compare the destination object's transform.
                            if(expeditionDestinationPoint == explorationSubs[i].explorationSubmarineModule.expeditionObjectReferance.transform.position)
                            { return i; }
                        }
                        break;

                    case ExpeditionDestinationObjectType.PointOfInterest:
                        if (explorationSubs[i].explorationSubmarineModule.expeditionObjectReferance.destinationPointOfInterest != null)
                        {
                            if (expeditionDestinationPoint == explorationSubs[i].explorationSubmarineModule.expeditionObjectReferance.destinationPointOfInterest.transform.position)
                            { return i; }
                        }
                        break;

                    case ExpeditionDestinationObjectType.LargeResouceDeposit:
                        if (explorationSubs[i].explorationSubmarineModule.expeditionObjectReferance.destinationResource != null)
                        {
                            if (expeditionDestinationPoint == explorationSubs[i].explorationSubmarineModule.expeditionObjectReferance.destinationResource.transform.position)
                            { return i; }
                        }
                        break;

                    case ExpeditionDestinationObjectType.Habitat:
                        if (explorationSubs[i].explorationSubmarineModule.expeditionObjectReferance.destinationHabitat != null)
                        {
                            if (expeditionDestinationPoint == explorationSubs[i].explorationSubmarineModule.expeditionObjectReferance.destinationHabitat.transform.position)
                            { return i; }
                        }
                        break;
                }
            }
        }

        // Returned when no active sub matches, including when explorationSubs is empty.
        return -1;
    }

    /// <summary>
    /// Refreshes the cached functional module list as a side effect;
    /// GetDistanceFromSubmarineCommand depends on that refresh before it iterates the cache.
    /// </summary>
    public bool CanAccessSubmarineCommand()
    {
        GetFunctionalSubmarineCommandModules();

        if(functionalSubmarineCommandModules.Count > 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns the distance to the nearest functional submarine command module, or 0 when none is
    /// functional, so 0 alone does not tell a location right at a module apart from no access.
    /// Example: modules 120 and 80 away give 80.
    /// </summary>
    public float GetDistanceFromSubmarineCommand(Vector3 location)
    {
        float returnValue = 0;
        float temp = Mathf.Infinity;

        //Get distance from the closed submarine command module
        if (CanAccessSubmarineCommand())
        {
            for(int i = 0; i < functionalSubmarineCommandModules.Count; i++)
            {
                float dist = Vector3.Distance(functionalSubmarineCommandModules[i].transform.position, location);
                if(dist < temp)
                {
                    temp = dist;
                    returnValue = dist;
                }
            }
        }

        return returnValue;
    }

    //Use this code to check OTHER functional SubmarineCommandBuildingModules
    List<BuildingModule> GetFunctionalSubmarineCommandModules()
    {
        // Rebuilt on each call, so it reflects each module's functional state at call time; the
        // field stays null until the first call.
        functionalSubmarineCommandModules = submarineCommandModules.Where(x => buildingManager.isBuildingFunctional(x)).ToList();

        return functionalSubmarineCommandModules;
    }

    /// <summary>
    /// Tags unlit, unscanned resources of the requested size within range (inclusive) and adds them
    /// to the sonar's scanned list, taking them in resourceList order until numToAdd are added. The
    /// count is checked after an add, so a numToAdd of 0 or less still adds one match if any
    /// exists; with no match nothing changes.
    /// </summary>
    void UnlockNearbyResources(bool largeResources, Vector3 position, int numToAdd = 2, int range = 300)
    {
        int index = 0;
        for(int i = 0; i < SceneReferenceController.SR.resourceManager.resourceList.Count; i++)
        {
            if (SceneReferenceController.SR.resourceManager.resourceList[i].isLargeResourceDeposit == largeResources &&                                                          //resource type
                !SceneReferenceController.SR.resourceManager.resourceList[i].Lit &&                                                                     //Unlit based on player explored resources
                Vector3.Distance(position, SceneReferenceController.SR.resourceManager.resourceList[i].transform.position) <= range &&                 //From reference location
                !SceneReferenceController.SR.sonarTowerManager.scannedResources.Contains(SceneReferenceController.SR.resourceManager.resourceList[i]))   //Not already in the list)   
            {
                //tag as taggable
                SceneReferenceController.SR.resourceManager.resourceList[i].IsTaggedBySonar = true;

                SceneReferenceController.SR.sonarTowerManager.scannedResources.Add(SceneReferenceController.SR.resourceManager.resourceList[i]);
                index++;
                if (index >= numToAdd)
                    break;
            }
        }
    }

    /// <summary>
    /// Same selection as UnlockNearbyResources, applied to points of interest with no size filter.
    /// </summary>
    void UnlockNearbyPointsOfInterest(Vector3 position, int numToAdd = 2, int range = 300)
    {
        int index = 0;
        for (int i = 0; i < SceneReferenceController.SR.pointOfInterestController.pointsOfInterest.Count; i++)
        {
            if (!SceneReferenceController.SR.pointOfInterestController.pointsOfInterest[i].Lit &&                                                          //Unlit based on player explored resources
                Vector3.Distance(position, SceneReferenceController.SR.pointOfInterestController.pointsOfInterest[i].transform.position) <= range &&       //From reference location
                !SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.Contains(SceneReferenceController.SR.pointOfInterestController.pointsOfInterest[i]))    //Not already in the list)  
            {
                //tag as taggable
                SceneReferenceController.SR.pointOfInterestController.pointsOfInterest[i].IsTaggedBySonar = true;

                SceneReferenceController.SR.sonarTowerManager.scannedPointsOfInterest.Add(SceneReferenceController.SR.pointOfInterestController.pointsOfInterest[i]);
                index++;
                if (index >= numToAdd)
                    break;
            }
        }
    }

    /// <summary>
    /// Same selection as UnlockNearbyResources, applied to the wildlife acquisition manager's
    /// habitat list with no size filter.
    /// </summary>
    void UnlockNearbyHabitats(Vector3 position, int numToAdd = 2, int range = 300)
    {
        int index = 0;
        for (int i = 0; i < SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats.Count; i++)
        {
            if (!SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[i].Lit &&                                                          //Unlit based on player explored resources
                Vector3.Distance(position, SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[i].transform.position) <= range &&       //From reference location
                !SceneReferenceController.SR.sonarTowerManager.scannedHabitats.Contains(SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[i]))    //Not already in the list) 
            {
                //tag as taggable
                SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[i].IsTaggedBySonar = true;

                SceneReferenceController.SR.sonarTowerManager.scannedHabitats.Add(SceneReferenceController.SR.wildlifeAcquisitionManager.allHabitats[i]);
                index++;
                if (index >= numToAdd)
                    break;
            }
        }
    }

    //Logic for failing expeditions with odds
    IEnumerator ChanceToDestroyExplorationSubmarine(ControllableUnit subToDestroy, ExpeditionObject expeditionObject)
    {
        //base check off of the estimated travel time of this sub
        float distance = Vector3.Distance(subToDestroy.transform.position, expeditionObject.transform.position);
        // Travel time is a straight-line estimate of distance over path speed that ignores
        // detours; for example, 100 units at speed 5 gives 20 seconds.
        float speed = subToDestroy.aIPath.speed;
        float timeToCompleteSeconds = distance / speed;

        //Track seconds passed
        float secondsElapsed = 0;

        // Uses the float overload of Random.Range and truncates the result, so for 20 seconds the
        // checkpoint is a whole number from 1 to 18, or 19 only if the roll lands exactly on the
        // maximum.
        int timeToDiePotentially = (int)UnityEngine.Random.Range(1,timeToCompleteSeconds - 1);

        // Checks once per elapsed second; if the loop ends before the checkpoint is passed, no
        // roll is made and the sub cannot be lost.
        while (secondsElapsed < timeToCompleteSeconds)
        {
            //if past the randomly chosen check point
            if (secondsElapsed > timeToDiePotentially)
            {
                //Check odda versus percentage
                int randomThreshold = UnityEngine.Random.Range(0, 100);

                //if fail, destroy sub
                if (subToDestroy != null && randomThreshold > expeditionObject.ChanceOfSuccess + successInflation)
                {
                    // Int Random.Range(0, 100) gives 0 to 99, so with ChanceOfSuccess 70 and
                    // successInflation 10 the sub is lost on 81 to 99, which is 19 of 100 values.
                    // The null test also covers a sub already destroyed elsewhere, since Unity's
                    // null comparison treats destroyed objects as null.
                    SceneReferenceController.SR.menuController.menuControllerAlerts.AlertPanel(Assets.SimpleLocalization.LocalizationManager.Localize("_SubDestroyedAlert", subToDestroy.explorationSubmarineModule.subName), OutcomePanels.Negative);

                    SceneReferenceController.SR.controllableUnitManager.DestroyControllableUnit(subToDestroy, false);
                }

                // The coroutine ends after this single roll whether or not the sub was lost.
                yield break;
            }

            // Wait 1 second per loop
            yield return new WaitForSeconds(1);
            // Counts whole seconds; with checkpoint 7, the test first passes and the roll happens
            // once this reaches 8.
            secondsElapsed++;
        }
    }

    /// <summary>
    /// Returns round-trip progress as a fraction of twice the home-to-target distance. With a
    /// target 100 from home: 40 out from home gives 40/200 = 0.2, and the target itself gives 0.5.
    /// Returning 60 from the target gives 60/200*100 + 50 = 80, so 0.8, and home gives 1.0. The
    /// result is 0 for a null sub, a missing target or an inactive expedition, and because
    /// distances are straight-line it can leave these bounds if the sub strays.
    /// </summary>
    public float CalculateExplorationSubJourneyPercentage(ControllableUnit explorationSub)
    {
        if(explorationSub == null || explorationSub.explorationSubmarineModule.expeditionObjectReferance == null)
        { return 0; }

        float distance = Vector3.Distance(explorationSub.transform.position, explorationSub.explorationSubmarineModule.expeditionObjectReferance.transform.position);
        float returnDistance = Vector3.Distance(explorationSub.transform.position, explorationSub.homeBuildingModule.transform.position);
        float fulfullmentValue = (Vector3.Distance(explorationSub.explorationSubmarineModule.expeditionObjectReferance.transform.position,
            explorationSub.explorationSubmarineModule.controllableUnit.homeBuildingModule.transform.position) * 2);
        float temp = 0;

        if (explorationSub.explorationSubmarineModule.expeditionActive)
        {
            if (!explorationSub.explorationSubmarineModule.expeditionCompleted)
            {
                //Go to POI stage
                //use distance to return
                temp = returnDistance / fulfullmentValue * 100;
            }
            else
            {
                //Measure returning with 50% extra
                temp = distance / fulfullmentValue * 100;
                temp += 50;
            }
        }

        return temp / 100;
    }

    /// <summary>
    /// Matches the data object by its runtime type, checked in the order resource, point of
    /// interest, biome, habitat, then GameObject. Only large deposits are looked up, so a small
    /// Resource falls through every branch and returns null. A GameObject is checked only when
    /// checkGameobject is true, through its ExpeditionObject component, and FirstOrDefault yields
    /// the first registered match or null.
    /// </summary>
    public ExpeditionObject FindExpeditionObjectReferance(object dataObject, bool checkGameobject = false)
    {
        //Resource logic
        Resource resourceData = dataObject as Resource;
        PointOfInterest poiData = dataObject as PointOfInterest;
        Biome biomeData = dataObject as Biome;
        Habitat habitatData = dataObject as Habitat;
        GameObject prefabData = dataObject as GameObject;

        if (resourceData != null && resourceData.isLargeResourceDeposit)
        {
            return expeditionObjects.FirstOrDefault(x => x.destinationResource == resourceData);
        }
        else if (poiData != null)
        {
            return expeditionObjects.FirstOrDefault(x => x.destinationPointOfInterest == poiData);
        }
        else if (biomeData != null)
        {
            return expeditionObjects.FirstOrDefault(x => x.destinationBiomeScriptableObject == biomeData);
        }
        else if(habitatData != null)
        {
            return expeditionObjects.FirstOrDefault(x => x.destinationHabitat == habitatData);
        }
        else if(checkGameobject && prefabData != null)
        {
            ExpeditionObject expedObj = prefabData.GetComponent<ExpeditionObject>();

            if(expedObj != null)
            { return expedObj; }
        }

        return null; // no match found
    }

    /// <summary>
    /// Stores unique IDs instead of object references. Null entries and expedition objects without
    /// a SavableEntity component are logged and left out, so the saved lists can be shorter than
    /// the live ones.
    /// </summary>
    public object SaveData()
    {
        //Expedition objects
        List<string> expedObjs = new List<string>();
        for (int i = 0; i < expeditionObjects.Count; i++)
        {
            if (expeditionObjects[i] == null)
            {
                Debug.LogError("An Expedition Object is null in the list of expeditionObjects");
                continue;
            }

            SavableEntity savable = expeditionObjects[i].GetComponent<SavableEntity>();

            if (savable == null)
            {
                Debug.LogError("The Saveable entity of an expedition object is null for expedition object: " + expeditionObjects[i]);
                continue;
            }

            expedObjs.Add(savable.uniqueID);
        }

        //Submarine Command Modules
        List<string> submarineCommandBuildingModules= new List<string>();
        for (int i = 0; i < submarineCommandModules.Count; i++)
        {
            if (submarineCommandModules[i] == null)
            {
                Debug.LogError("A submarineCommandModules Object is null in the list of submarineCommandModules");
                continue;
            }

            // Command modules read their savableEntity field directly, while expedition objects go
            // through GetComponent.
            submarineCommandBuildingModules.Add(submarineCommandModules[i].savableEntity.uniqueID);
        }


        SaveEntityData saveEntityData = new SaveEntityData
        {
            expeditionDestinationGameObjectsUIDs = expedObjs, 
            submarineCommandModules = submarineCommandBuildingModules,
        };

        return saveEntityData;
    }

    /// <summary>
    /// The cast unboxes the struct and throws if the saved object is of another type. Entries are
    /// appended to the existing lists without clearing them first, so loading into lists that
    /// already hold entries keeps those entries alongside the loaded ones.
    /// </summary>
    public void LoadData(System.Object loadData) 
    {
        SaveEntityData saveEntityData = (SaveEntityData)loadData;

        //Expedition objects
        for (int i = 0; i < saveEntityData.expeditionDestinationGameObjectsUIDs.Count; i++)
        {
            expeditionObjects.Add(SceneReferenceController.SR.prefabManager.GetUniqueExpeditionObject(saveEntityData.expeditionDestinationGameObjectsUIDs[i]));
        }

        //Submarine Command Modules
        for (int i = 0; i < saveEntityData.submarineCommandModules.Count; i++)
        {
            submarineCommandModules.Add(SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(saveEntityData.submarineCommandModules[i]));
        }
    }
}
