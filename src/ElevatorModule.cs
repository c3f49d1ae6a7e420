using System.Collections;
using UnityEngine;

/// <summary>
/// Elevator shaft part of a building. Its tunnel connections sit at several heights, so which of
/// them are blocked is worked out one frame after placement, once the shaft stands in place.
/// </summary>
public class ElevatorModule : MonoBehaviour
{
    public BuildingModule buildingModule;

    public void DelayedStart()
    {
        StartCoroutine(DelayedStartRoutine());
    }

    IEnumerator DelayedStartRoutine()
    {
        yield return null;

        SceneReferenceController.SR.terrainUtilities.terrainGridHandler.SetBlockedConnections(buildingModule);
    }
}
