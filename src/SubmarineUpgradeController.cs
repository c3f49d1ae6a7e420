using UnityEngine;

/// <summary>
/// Holder for the submarine upgrades of the tech tree.
/// </summary>
public class SubmarineUpgradeController : MonoBehaviour
{
}
