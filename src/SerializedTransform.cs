using System;
using UnityEngine;

/// <summary>
/// A transform stored as plain arrays for saving: world position (x, y, z), world rotation
/// (x, y, z, w) and local scale (x, y, z). SYLALIAUtilities.DeserializeTransform writes it back.
/// </summary>
[Serializable]
public struct SerializedTransform
{
    public float[] position;
    public float[] rotation;
    public float[] scale;

    public SerializedTransform(Transform transform)
    {
        position = new float[] { transform.position.x, transform.position.y, transform.position.z };
        rotation = new float[] { transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w };
        scale = new float[] { transform.localScale.x, transform.localScale.y, transform.localScale.z };
    }
}
