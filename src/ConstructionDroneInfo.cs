/*
 * Serializable construction-drone state. It holds parallel lists of resource type indexes and
 * required quantities, in-transit counts, fuel, stockpile and output figures, and building indexes
 * for manufacturing deliveries. The constructor sets only the two requirement lists; every other
 * field keeps its initializer or default value until assigned.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ConstructionDroneInfo
{
    public List<int> ResourceTypesIndexes;    
    public List<float> requiredResourceQuantities;
    public List<int> numberOfResourcesIntransport = new List<int>();

    public int desiredResourceCount;
    public int requiredFuelInputResources;

    public ResourceType resourceType;

    public List<ResourceType> manufacturingRequiredResources = new List<ResourceType>();
    public List<ResourceType> requiredVehicleManufacturingResources = new List<ResourceType>();

    public int buildingToReturnManufacturingresources;
    public int vehicleManufacturingBayToBringResoruces;

    /// <summary>
    /// Has no initializer, so it stays null until assigned.
    /// </summary>
    public List<BuildingModule> stockpilesWithResources;

    public int stockpileNum;
    public int fuelCount;

    public int producedByProduct;
    public int producedOutputResources;

    /// <summary>
    /// The lists are stored by reference, so later edits by the caller show up here.
    /// </summary>
    public ConstructionDroneInfo(List<int> pResourceTypesIndexes, List<float> pRequiredResourceQuantities)
    {
        this.ResourceTypesIndexes = pResourceTypesIndexes;
        this.requiredResourceQuantities = pRequiredResourceQuantities;

    }

}
