/*
 * Adds a weight in kilograms to ClickableObject; PointOfInterest and Resource derive from it.
 */
using UnityEngine;

[System.Serializable]
public class NonLivingObject : ClickableObject
{
    public float weightInKG;
}
