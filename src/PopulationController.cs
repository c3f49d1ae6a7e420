using UnityEngine;

/// <summary>
/// Keeps the colony's population cap; each placed habitation building raises it by its number of
/// residential roles.
/// </summary>
public class PopulationController : MonoBehaviour
{
    public int maxPopulation;

    public void IncreaseMaxPopulation(int amount)
    {
        maxPopulation += amount;
    }
}
