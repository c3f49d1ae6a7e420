/*
 * Adds nothing to TechTreeUpgradeItem except its own Create menu entry for new assets.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TechTree Percentage Upgrade Item", menuName = "ScriptableObjects/TechTree Percentage Upgrade Item", order = 1)]
public class TechTreePercentageUpgradeItem : TechTreeUpgradeItem
{
}
