using UnityEngine;

/// <summary>
/// Marks a building as a stockpile; the type says which resources it stores.
/// </summary>
public class StockpileModule : MonoBehaviour
{
    public StockpileTypeEnum stockpileType;
}
