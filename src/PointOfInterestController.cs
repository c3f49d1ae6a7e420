using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the points of interest in the world that lights, sonar and expeditions look through.
/// </summary>
public class PointOfInterestController : MonoBehaviour
{
    public List<PointOfInterest> pointsOfInterest = new List<PointOfInterest>();

    /// <summary>
    /// Takes a completed or destroyed point of interest out of the list; the object itself is left
    /// to the caller.
    /// </summary>
    public void RemovePointOfInterest(PointOfInterest pointOfInterest)
    {
        pointsOfInterest.Remove(pointOfInterest);
    }
}
