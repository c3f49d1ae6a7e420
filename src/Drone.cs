using UnityEngine;

/// <summary>
/// A drone the player can click.
/// </summary>
public class Drone : MonoBehaviour
{
}
