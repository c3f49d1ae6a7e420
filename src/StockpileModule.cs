using UnityEngine;

/// <summary>
/// Marks a building as a stockpile; the type says which resources it stores, and a finished
/// stockpile raises their limits by storageIncrease.
/// </summary>
public class StockpileModule : MonoBehaviour
{
    public StockpileTypeEnum stockpileType;
    /// <summary>
    /// How much the limit of each resource of the type rises once the stockpile is built.
    /// </summary>
    public int storageIncrease;

    private void Awake()
    {
        GetComponent<BuildingModule>().OnBuildingComplete += OnBuildingComplete;
    }

    private void OnBuildingComplete(object sender, bool complete)
    {
        SceneReferenceController.SR.resourceController.AddResourceTypeMaxStorage(stockpileType, storageIncrease);
    }
}
