/*
 * Attaches an integer building ID to a game object.
 */
using UnityEngine;

public class BuildingDefinition : MonoBehaviour
{
    public int buildingID;
}
