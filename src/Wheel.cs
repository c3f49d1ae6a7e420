using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Parent class for building Selection
/// </summary>
public class Wheel : MonoBehaviour
{
    /// <summary>
    /// Holds a category's buildings with their localisation keys at matching indices.
    /// </summary>
    public BuildingCategoryEnum categoryType;
    public List<BuildingTypesEnum> allBuildings;
    public List<string> currentWheelSelectionCategoryLocalisationKeys;
    public string currentWheelCategoryLocalisationKey;
}
