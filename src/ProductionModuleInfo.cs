using UnityEngine;

/// <summary>
/// Save record for a production building's progress and fuel.
/// </summary>
[System.Serializable]
public class ProductionModuleInfo
{
    public ResourceType resourceTypeProduced;
    /// <summary>
    /// The amount produced so far is a float, so partial progress survives a save.
    /// </summary>
    public float currentResourceProduced;
    public int fuelHeldInBuilding;
    public int numberOfProducedResources;
    public int numberOfByProductsProduced;

    public int maxAmountToProduce;
    public int outputResourceNum;

    public ProductionModuleInfo(ResourceType pPresourceTypeProduced, float pCurrentResourceProduced, int pFuelHeldInBuilding, int pNumberOfProducedResources, int pNumberOfByProductsProduced, int pMaxAmountToProduce, int pOutputResourceNum)
    {
        this.resourceTypeProduced = pPresourceTypeProduced;
        this.currentResourceProduced = pCurrentResourceProduced;
        this.fuelHeldInBuilding = pFuelHeldInBuilding;
        this.numberOfProducedResources = pNumberOfProducedResources;
        this.numberOfByProductsProduced = pNumberOfByProductsProduced;
        this.maxAmountToProduce = pMaxAmountToProduce;
        this.outputResourceNum = pOutputResourceNum;
        
    }
}
