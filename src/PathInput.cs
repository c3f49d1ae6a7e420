/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.InputSystem.Interactions;

public class PathInput : MonoBehaviour
{
    
}
