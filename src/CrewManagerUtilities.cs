using UnityEngine;

/// <summary>
/// Shared helper component of the crew managers.
/// </summary>
public class CrewManagerUtilities : MonoBehaviour
{
}
