using UnityEngine;

/// <summary>
/// Resource amounts are stored as an array, one entry per resource type.
/// </summary>
[System.Serializable]
public class ResourceInfo
{
    public float[] resourceAmounts;

    public ResourceInfo(float[] pResourceAmounts)
    {
        this.resourceAmounts = pResourceAmounts;
    }
}
