/*
 * Tech tree item for a building or submarine upgrade. UpgradeController reads its category to
 * choose additive or percentage handling, and reads its upgradeMultiplier for cloning lab vats.
 */
using UnityEngine;

public class TechTreeUpgradeItem : TechTreeItem
{
    [Header("Upgrade Information")]
    public TechTreeUpgradeType techTreeUpgradeType;
    public TechTreeUpgradeCategory techTreeUpgradeCategory;

    [Header("Building Upgrade")]
    public BuildingTypesEnum buildingToUpgrade;

    [Header("Submarine Upgrade")]
    public SubmarineUpgradeType submarineUpgradeType;

    [Header("Upgrade Values")]
    public float upgradeMultiplier;
    public string multiplierDescriptionValue;
}
