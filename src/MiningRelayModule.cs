using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Mining relay part of a building. It lists the small resource deposits within its mining range
/// and hands them to the mining submarines assigned to it, either one chosen deposit per
/// submarine or "any", where the relay picks the deposit of the scarcest resource.
/// </summary>
public class MiningRelayModule : MonoBehaviour, IBuildingFunctions, IMoveBuildingFunctionality
{
    public BuildingModule buildingModule;

    [Header("Range")]
    public float miningRange;
    public float darknessPlacementRange;

    [Header("Submarines")]
    public List<ControllableUnit> assignedMiningSubmarines = new List<ControllableUnit>();
    public int subAssignedToMiningRelayAny;

    [Header("Resources")]
    public List<Resource> inRangeResources = new List<Resource>();
    public List<MiningRelayListing> miningRelayListings = new List<MiningRelayListing>();
    /// <summary>
    /// Total amount of the in-range deposits when the relay was placed.
    /// </summary>
    public int initialTotalResourcesPerRelay;

    public event EventHandler<int> AssignedSubEventHandler;

    /// <summary>
    /// Collects the small deposits within mining range, one listing each, and records their total.
    /// </summary>
    void FindInRangeResources()
    {
        inRangeResources.Clear();
        miningRelayListings.Clear();

        for (int i = 0; i < SceneReferenceController.SR.resourceManager.resourceList.Count; i++)
        {
            Resource resource = SceneReferenceController.SR.resourceManager.resourceList[i];
            if (resource == null || resource.isLargeResourceDeposit)
            {
                continue;
            }

            if (Vector3.Distance(transform.position, resource.transform.position) <= miningRange)
            {
                inRangeResources.Add(resource);
                miningRelayListings.Add(new MiningRelayListing
                {
                    miningRelaySelectionType = MiningRelaySelectionType.Resource,
                    resource = resource
                });
            }
        }

        initialTotalResourcesPerRelay = GetInRangeResourcesTotal();
    }

    /// <summary>
    /// The deposits in listing order, so index i of the result matches miningRelayListings[i].
    /// </summary>
    public List<Resource> GetInRangeResourceTypes()
    {
        return miningRelayListings.Where(x => x.resource != null).Select(x => x.resource).ToList();
    }

    public int GetInRangeResourcesTotal()
    {
        int total = 0;
        for (int i = 0; i < inRangeResources.Count; i++)
        {
            if (inRangeResources[i] != null)
            {
                total += inRangeResources[i].ResourceAmount;
            }
        }
        return total;
    }

    /// <summary>
    /// Walks the resource types from the lowest stockpile up and returns the first in-range
    /// deposit of that type that still holds something, or null.
    /// </summary>
    public Resource GetLowestResource()
    {
        List<ResourceCapacity> lowestResources = SceneReferenceController.SR.resourceController.GetLowestResourcesList();

        for (int i = 0; i < lowestResources.Count; i++)
        {
            Resource resource = inRangeResources.FirstOrDefault(x => x != null && x.resourceType == lowestResources[i].resourceType && (x.isInfiniteDeposit || x.ResourceAmount > 0));
            if (resource != null)
            {
                return resource;
            }
        }

        return null;
    }

    public void AssignMiningSubmarineToResource(ControllableUnit controllableUnit, Resource resource)
    {
        MiningSubmarineModule miningSubmarineModule = controllableUnit.miningSubmarineModule;

        if (miningSubmarineModule.isMiningLowestResource)
        {
            miningSubmarineModule.isMiningLowestResource = false;
            subAssignedToMiningRelayAny--;
        }

        miningSubmarineModule.targetMiningRelayModule = this;
        miningSubmarineModule.targetResourceToMine = resource;
        miningSubmarineModule.hasPlayerSetResource = true;

        if (!assignedMiningSubmarines.Contains(controllableUnit))
        {
            assignedMiningSubmarines.Add(controllableUnit);
        }

        AssignedSubEventHandler?.Invoke(this, assignedMiningSubmarines.Count);
    }

    public void AssignMiningSubmarineToAnyResource(ControllableUnit controllableUnit)
    {
        MiningSubmarineModule miningSubmarineModule = controllableUnit.miningSubmarineModule;

        miningSubmarineModule.targetMiningRelayModule = this;
        miningSubmarineModule.targetResourceToMine = null;
        miningSubmarineModule.hasPlayerSetResource = false;

        if (!miningSubmarineModule.isMiningLowestResource)
        {
            miningSubmarineModule.isMiningLowestResource = true;
            subAssignedToMiningRelayAny++;
        }

        if (!assignedMiningSubmarines.Contains(controllableUnit))
        {
            assignedMiningSubmarines.Add(controllableUnit);
        }

        AssignedSubEventHandler?.Invoke(this, assignedMiningSubmarines.Count);
    }

    /// <summary>
    /// Releases the submarine from this relay; its target deposit is left for
    /// UnassignMiningSubmarineFromResource.
    /// </summary>
    public void UnassignFromMiningRelay(ControllableUnit controllableUnit)
    {
        MiningSubmarineModule miningSubmarineModule = controllableUnit.miningSubmarineModule;

        assignedMiningSubmarines.Remove(controllableUnit);

        if (miningSubmarineModule.isMiningLowestResource)
        {
            miningSubmarineModule.isMiningLowestResource = false;
            subAssignedToMiningRelayAny--;
        }

        if (miningSubmarineModule.targetMiningRelayModule == this)
        {
            miningSubmarineModule.targetMiningRelayModule = null;
        }
    }

    /// <summary>
    /// Clears the submarine's target deposit. With sendToIdle the unit is also put straight into
    /// the idle state; otherwise it notices on its next mining update.
    /// </summary>
    public void UnassignMiningSubmarineFromResource(ControllableUnit controllableUnit, bool sendToIdle)
    {
        controllableUnit.miningSubmarineModule.targetResourceToMine = null;
        controllableUnit.miningSubmarineModule.hasPlayerSetResource = false;

        if (sendToIdle)
        {
            controllableUnit.controllableUnitManager.AssignState(controllableUnit, controllableUnit.controllableUnitManager.controllableUnitIdleState);
        }
    }

    public List<ControllableUnit> GetMiningSubsAssignedToResource(Resource resource)
    {
        return assignedMiningSubmarines.Where(x => x != null && !x.miningSubmarineModule.isMiningLowestResource && x.miningSubmarineModule.targetResourceToMine == resource).ToList();
    }

    /// <summary>
    /// Drops destroyed submarines and those now on another relay, recounts the "any" submarines
    /// and refreshes the relay panel when this relay is the one shown.
    /// </summary>
    public void CheckAssignedSubmarines()
    {
        assignedMiningSubmarines.RemoveAll(x => x == null || x.miningSubmarineModule.targetMiningRelayModule != this);
        subAssignedToMiningRelayAny = assignedMiningSubmarines.Count(x => x.miningSubmarineModule.isMiningLowestResource);

        MenuControllerClickableObject menuControllerClickableObject = SceneReferenceController.SR.menuController.menuControllerClickableObject;
        if (menuControllerClickableObject.currentBuildingModule == buildingModule)
        {
            menuControllerClickableObject.UpdateMiningRelayUI();
        }
    }

    public void ActivateResourceHighlight()
    {
        for (int i = 0; i < inRangeResources.Count; i++)
        {
            if (inRangeResources[i] != null)
            {
                inRangeResources[i].HighlightEnterObject();
            }
        }
    }

    #region Building Functions

    public void OnPrePlacement() { }
    public void OnCancelPrePlacement() { }

    public void OnPlacementComplete()
    {
        FindInRangeResources();
    }

    public void OnConstructionComplete() { }
    public void OnFunctional() { }
    public void OnNonFunctional() { }
    public void OnSelect() { }
    public void OnDeselect() { }

    /// <summary>
    /// Every assigned submarine is released when the relay goes.
    /// </summary>
    public void OnDestroyBuilding()
    {
        for (int i = assignedMiningSubmarines.Count - 1; i >= 0; i--)
        {
            if (assignedMiningSubmarines[i] != null)
            {
                UnassignMiningSubmarineFromResource(assignedMiningSubmarines[i], false);
                UnassignFromMiningRelay(assignedMiningSubmarines[i]);
            }
        }
        SceneReferenceController.SR.resourceManager.miningRelayBuildingModules.Remove(buildingModule);
    }

    public void OnConnectionCompleteMale(BuildingModule buildingModule) { }
    public void OnConnectionCompleteFemale(BuildingModule buildingModule) { }

    public ValidityResponse OnValidityCheck()
    {
        return new ValidityResponse(true, "");
    }

    #endregion

    #region Move Building Functions

    public void OnMoveBuildingStart()
    {
        SceneReferenceController.SR.objectPlacement.SpawnPreviewBuilding(buildingModule.buildingType);
    }

    public void OnMoveUpdate() { }

    /// <summary>
    /// The deposits in range are found again from the new position.
    /// </summary>
    public void OnMoveBuildingComplete()
    {
        FindInRangeResources();
    }

    public void OnMoveBuildingCancel() { }

    #endregion
}
