using UnityEngine;

/// <summary>
/// Marks the input system object the persistent controller keeps across scenes. Has no members.
/// </summary>
public class PersistentInputSystem : MonoBehaviour
{
}
