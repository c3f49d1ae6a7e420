using UnityEngine;

/// <summary>
/// Marks a building as a stockpile; the type says which resources it stores.
/// </summary>
public class StockpileModule : MonoBehaviour
{
    public StockpileTypeEnum stockpileType;
    /// <summary>
    /// How much each resource of the type's limit rises once the stockpile is built.
    /// </summary>
    public int storageIncrease;
}
