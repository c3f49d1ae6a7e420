using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every spawnable prefab of the game. allPrefabs is indexed by the saved prefab id; the typed
/// lists are indexed separately and looked up by type through the Get...Index methods, which
/// return -1 when no entry matches.
/// </summary>
[CreateAssetMenu(fileName = "Prefab Manager", menuName = "ScriptableObjects/Prefab Manager", order = 1)]
public class PrefabManagerScriptableObject : ScriptableObject
{
    [Header("All Prefabs (saved ids)")]
    public List<GameObject> allPrefabs = new List<GameObject>();

    [Header("Typed Lists")]
    public List<BuildingPrefab> buildings = new List<BuildingPrefab>();
    public List<ResourcePrefab> resourcePrefabs = new List<ResourcePrefab>();
    public List<ControllableUnitPrefab> controllableUnitPrefabs = new List<ControllableUnitPrefab>();
    public List<PointOfInterestPrefab> pointOfInterestPrefabs = new List<PointOfInterestPrefab>();

    public int GetBuildingListIndex(BuildingTypesEnum buildingType)
    {
        for (int i = 0; i < buildings.Count; i++)
        {
            if (buildings[i].buildingModule != null && buildings[i].buildingModule.buildingType == buildingType)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Index of the resource prefab of this type and deposit size.
    /// </summary>
    public int GetIndex(ResourceType resourceType, bool isLargeDeposit = false)
    {
        for (int i = 0; i < resourcePrefabs.Count; i++)
        {
            if (resourcePrefabs[i].resourceScript != null && resourcePrefabs[i].resourceScript.resourceType == resourceType &&
                resourcePrefabs[i].resourceScript.isLargeResourceDeposit == isLargeDeposit)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Index of the first resource prefab of this type, whatever its deposit size.
    /// </summary>
    public int GetResourceListIndex(ResourceType resourceType)
    {
        for (int i = 0; i < resourcePrefabs.Count; i++)
        {
            if (resourcePrefabs[i].resourceScript != null && resourcePrefabs[i].resourceScript.resourceType == resourceType)
            {
                return i;
            }
        }

        return -1;
    }

    public int GetControllableUnitListIndex(SubmarineType submarineType)
    {
        for (int i = 0; i < controllableUnitPrefabs.Count; i++)
        {
            if (controllableUnitPrefabs[i].controllableUnitScript != null && controllableUnitPrefabs[i].controllableUnitScript.submarineType == submarineType)
            {
                return i;
            }
        }

        return -1;
    }

    public int GetPOIListIndex(PointOfInterestTypes pointOfInterestType)
    {
        for (int i = 0; i < pointOfInterestPrefabs.Count; i++)
        {
            if (pointOfInterestPrefabs[i].pointOfInterestScript != null && pointOfInterestPrefabs[i].pointOfInterestScript.pointOfInterestType == pointOfInterestType)
            {
                return i;
            }
        }

        return -1;
    }
}
