/*
 * Tracks the buildings inside a recreation building's area of effect that have at least one role
 * and no habitation module, marking each with recreationBuildingInRange and adding this building
 * to its recreationModulesInRange. During pre-placement the area-of-effect event refills
 * inRangeBuildingModules and the collection's change events highlight buildings entering and
 * leaving. On placement the highlight handler is detached, a final search runs and the result is
 * registered; moving undoes the registration and repeats placement, and destroying undoes it for
 * good. The physical maintenance type also scales a crew member's maximum and current health, and
 * saves keep the in-range buildings as unique IDs.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.Events;
using static RecreationalModule;
public class RecreationalModule : MonoBehaviour, IBuildingFunctions, IMoveBuildingFunctionality, ISaveable
{
    [System.Serializable]
    public struct EventHandlerData
    {
        public EventHandlerProgress eventHandlerProgress;
    }

    public enum EventHandlerProgress : int
    {
        Empty, // Empty state, right after activation
        Started, // Started but not finished yet
        InProgress, // In progress, waiting to finish  
        Finished, //Finished event
    }

    [System.Serializable]
    public struct SaveEntityData
    {
        public List<string> inRangeBuildingModulesUIDs;
        public List<string> assignedMiningSubmarinesUIDs;
        public bool bonusApplied;
    }

    [Header("Physical Maintainance Centre")]
    public float physicalMaintenanceCentreHealthBoost = 1.2f;

    [Header("Recreation")]
    public RecreationBuildingTypes recreationBuildingType;

    [Header("General References")]
    public BuildingModule buildingModule;
    /// <summary>
    /// An ObservableCollection so that each add and remove raises an event
    /// HighlightTargetBuildingModules can react to per building.
    /// </summary>
    public ObservableCollection<BuildingModule> inRangeBuildingModules = new ObservableCollection<BuildingModule>();
    public AreaOfEffectModule areaOfEffectModule;


    /// <summary>
    /// Kept in a field so the same delegate instance that was added to the area-of-effect event can
    /// be removed from it later.
    /// </summary>
    [Header("Unity Action")]

    private UnityAction<List<BuildingModule>> checkBuildingModulesAction;

    //Retrieving BuildingModules
    public void GetInRangeBuildingModules(List<BuildingModule> BuildingModules)
    {
        //Remove all invalid data and clear list 
        for (int i = inRangeBuildingModules.Count - 1; i >= 0; i--)
        {
            // Removing items one at a time, rather than calling Clear, raises a Remove event with
            // OldItems for each building, which lets the highlight handler deselect them; Clear
            // would raise Reset with no old items.
            inRangeBuildingModules.Remove(inRangeBuildingModules[i]);
        }

        //Add all valid modules to list
        for (int i = 0; i < BuildingModules.Count; i++)
        {
            //Add any buildings that do not have a habitat module
            if (BuildingModules[i].habitationModule == null)
            {
                // Buildings with no roles are skipped along with those that have a habitation
                // module.
                if (BuildingModules[i].buildingRoles.Count < 1)
                {
                    continue;
                }

                inRangeBuildingModules.Add(BuildingModules[i]);
            }
        }
    }

    //If in range of a new building
    public void HighlightTargetBuildingModules(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
    {
        // Applies the same filter as GetInRangeBuildingModules, selecting buildings as they are
        // added and deselecting them as they are removed.
        if (args == null)
        {
            return;
        }

        //Activate the UI overlay on all newly detected buildings
        if (args.NewItems != null && args.NewItems.Count > 0)
        {
            var items = args.NewItems;
            for (int i = 0; i < items.Count; i++)
            {
                BuildingModule currentSnapping = (BuildingModule)items[i];
                if (currentSnapping.habitationModule == null && currentSnapping.buildingRoles.Count > 0)
                {
                    currentSnapping.Select();
                }
            }
        }

        if (args.OldItems != null && args.OldItems.Count > 0)
        {
            var oldItems = args.OldItems;

            for (int i = 0; i < oldItems.Count; i++)
            {
                BuildingModule currentSnapping = (BuildingModule)oldItems[i];
                if (currentSnapping.habitationModule == null && currentSnapping.buildingRoles.Count > 0)
                {
                    currentSnapping.Deselect();
                }
            }
        }
    }

    public void ActivateBuildingModuleHighlight()
    {
        for (int i = 0; i < inRangeBuildingModules.Count; i++)
        {
            inRangeBuildingModules[i].Select();
        }
    }

    public void SetAOEObjectScale()
    {
        // Radius 5 gives a scale of 10 on each axis, the diameter.
        float size = areaOfEffectModule.radius * 2;
        buildingModule.objectAreaOfEffect.transform.localScale = new Vector3(size, size, size);
    }

    public void DeactivateBuildingModuleHighlight()
    {
        for (int i = 0; i < inRangeBuildingModules.Count; i++)
        {
            inRangeBuildingModules[i].Deselect();
        }
    }

    public void DetectEligibleModulesRetroactively()
    {
        checkBuildingModulesAction = GetInRangeBuildingModules;
        // The listener is attached only around FindAllRetroactively, so any list delivered during
        // that call refills inRangeBuildingModules; the highlight handler is not attached, so
        // nothing is selected.
        areaOfEffectModule.AOEBuildingEvent.SYLALIAAddListener(checkBuildingModulesAction);

        areaOfEffectModule.FindAllRetroactively();

        if(inRangeBuildingModules.Count > 0)
        {
            foreach (var inRangeModule in inRangeBuildingModules)
            {
                inRangeModule.recreationBuildingInRange = true;
                inRangeModule.recreationModulesInRange.Add(this.buildingModule);
            }
        }

        areaOfEffectModule.AOEBuildingEvent.SYLALIARemoveListener(checkBuildingModulesAction);
    }

    //Physical Maintainance Centre Function

    public void ApplyPhysicalMaintenancePerk(Crew crew)
    {
        if (recreationBuildingType != RecreationBuildingTypes.PhysicalMaintenance)
        {
            return;
        }
        //Add the multiplication value.
        crew.IncreaseMaxHealthVital(physicalMaintenanceCentreHealthBoost);
        //Add health to the crew client.
        VitalInstance tempVital;

        // Apply multiplies and Remove divides by the same factor, so with 1.2 a current value of
        // 50 goes to 60 and back to 50; the two must be paired.
        crew.vitalValues.TryGetValue(1, out tempVital);
        tempVital.currentValue *= physicalMaintenanceCentreHealthBoost;

    }

    //Used by the construction foreman to revert the health benefits back to normal
    public void RemovePhysicalMaintenancePerk(Crew crew)
    {
        if (recreationBuildingType != RecreationBuildingTypes.PhysicalMaintenance)
        {
            return;
        }

        //Remove the multiplication value.
        crew.DecreaseMaxHealthVital(physicalMaintenanceCentreHealthBoost);

        //lower current health.
        VitalInstance tempVital;
        crew.vitalValues.TryGetValue(1, out tempVital);
        tempVital.currentValue /= physicalMaintenanceCentreHealthBoost;

    }

    #region IBuildingFunction

    public void OnPrePlacement()
    {
        // Order matters: the listener and highlight handler are attached before the area object is
        // shown, so the first search results are highlighted.
        SetAOEObjectScale();
        checkBuildingModulesAction = GetInRangeBuildingModules;
        areaOfEffectModule.AOEBuildingEvent.SYLALIAAddListener(checkBuildingModulesAction);

        inRangeBuildingModules.CollectionChanged += HighlightTargetBuildingModules;

        buildingModule.objectAreaOfEffect.gameObject.SetActive(true);
    }

    public void OnCancelPrePlacement()
    {
        // Shrinking the radius to zero before a last search lets the still-attached listener
        // replace the list with that search's result, and the highlight handler deselects whatever
        // is removed.
        areaOfEffectModule.radius = 0;
        areaOfEffectModule.FindAllInRadius();
    }

    public void OnPlacementComplete()
    {
        // The highlight handler is detached before the final search so the refill does not select
        // anything, and current highlights are cleared first.
        inRangeBuildingModules.CollectionChanged -= HighlightTargetBuildingModules;
        DeactivateBuildingModuleHighlight();

        areaOfEffectModule.FindAllInRadius();
        // The listener stays attached through the final search and is removed only after, so the
        // list holds that search's result before the buildings are marked.
        areaOfEffectModule.AOEBuildingEvent.SYLALIARemoveListener(checkBuildingModulesAction);

        if (inRangeBuildingModules.Count > 0)
        {
            foreach (var inRangeModule in inRangeBuildingModules)
            {
                inRangeModule.recreationBuildingInRange = true;
                inRangeModule.recreationModulesInRange.Add(this.buildingModule);
            }
        }
    }

    public void OnConstructionComplete()
    {
        //Not in use since these events do not get triggered for procedurally generated buildings - no instances of IBuildingFunctions being attached at the initialisation stage
    }

    public void OnDestroyBuilding()
    {

        // Undoes the health perk for every crew member assigned to this building before its
        // references are dropped.
        for (int i = 0; i < buildingModule.allRecreationCrew.Count; i++)
        {
            RemovePhysicalMaintenancePerk(buildingModule.allRecreationCrew[i]);
        }

        DeactivateBuildingModuleHighlight();

        // Iterates backwards because each pass removes the current entry; a building keeps its
        // in-range flag while any other recreation building still lists it.
        for (int i = inRangeBuildingModules.Count - 1; i >= 0; i--)
        {
            inRangeBuildingModules[i].recreationModulesInRange.RemoveAll(x => x == this.buildingModule);
            if (inRangeBuildingModules[i].recreationModulesInRange.Count < 1)
            {
                inRangeBuildingModules[i].recreationBuildingInRange = false;
            }

            inRangeBuildingModules.Remove(inRangeBuildingModules[i]);
        }

        SceneReferenceController.SR.recreationManager.recreationBuildings.Remove(this.buildingModule);

    }

    public void OnSelect()
    {
        ActivateBuildingModuleHighlight();
    }

    public void OnDeselect()
    {
        DeactivateBuildingModuleHighlight();
    }

    public void OnFunctional()
    {
        //Not in use since these events do not get triggered for procedurally generated buildings - no instances of IBuildingFunctions being attached at the initialisation stage
    }

    public void OnMoveBuildingStart()
    {
    }

    public void OnMoveBuildingComplete()
    {
        // Unregisters from the buildings found at the old position before the search is repeated;
        // the list itself is refilled by the search.
        for (int i = 0; i < inRangeBuildingModules.Count; i++)
        {
            inRangeBuildingModules[i].recreationModulesInRange.RemoveAll(x => x == this.buildingModule);
            if (inRangeBuildingModules[i].recreationModulesInRange.Count < 1)
            {
                inRangeBuildingModules[i].recreationBuildingInRange = false;
            }
        }

        // Runs the placement setup and completion again so the search runs from the new position
        // and marks the buildings now in range.
        OnPrePlacement();
        OnPlacementComplete();
    }

    public void OnMoveBuildingCancel()
    {
    }

    public void OnMoveUpdate()
    {
    }

    public void OnNonFunctional()
    {
        //Not in use since these events do not get triggered for procedurally generated buildings - no instances of IBuildingFunctions being attached at the initialisation stage
    }

    #endregion

    #region ISaveable

    public object SaveData()
    {
        // Only the in-range buildings are written, as unique IDs, and they are looked up again on
        // load.
        List<string> inRangebuildingModulesUIDs = new List<string>();
        for (int i = 0; i < inRangeBuildingModules.Count; i++)
        {
            inRangebuildingModulesUIDs.Add(inRangeBuildingModules[i].savableEntity.uniqueID);
        }

        SaveEntityData data = new SaveEntityData()
        {
            inRangeBuildingModulesUIDs = inRangebuildingModulesUIDs,
        };

        return data;
    }

    public void LoadData(object o)
    {
        SaveEntityData data = (SaveEntityData)o;

        for (int i = 0; i < data.inRangeBuildingModulesUIDs.Count; i++)
        {
            // An ID that no longer resolves is logged and skipped, so the rest of the list still
            // loads.
            BuildingModule tempBuildingModule = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.inRangeBuildingModulesUIDs[i]);

            if (tempBuildingModule == null)
            {
                Debug.LogError("Error on Load: Couldn't find inRangeBuildingModule at UID: " + data.inRangeBuildingModulesUIDs[i]);
                continue;
            }

            inRangeBuildingModules.Add(tempBuildingModule);

            // The Contains check stops a second entry for this building when the link already
            // exists.
            if (!tempBuildingModule.recreationModulesInRange.Contains(this.buildingModule))
            {
                tempBuildingModule.recreationModulesInRange.Add(this.buildingModule);
            }
            tempBuildingModule.recreationBuildingInRange = true;
        }

    }

    #endregion

    #region Unused Functions

    private void MiningRelayModule_AssignedSubEventHandler(object sender, int e)
    {
    }

    public void OnConnectionCompleteMale(BuildingModule buildingModule)
    {
    }

    public void OnConnectionCompleteFemale()
    {
    }

    #endregion


    public void OnConnectionCompleteFemale(BuildingModule buildingModule)
    {
    }

    public ValidityResponse OnValidityCheck()
    {
        // Always reports a valid placement with an empty message.
        return new ValidityResponse(true,"");
    }



}
