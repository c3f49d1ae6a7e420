/*
 * Marks an interior position and whether it is still free.
 */
using UnityEngine;

public class BuildingInteriorPosition : MonoBehaviour
{
    public Vector3 interiorPosition;
    public bool isAvailable;
    
}
