using System;
using UnityEngine;

/// <summary>
/// Vector2 that BinaryFormatter can write into a save; converts both ways with Vector2.
/// </summary>
[Serializable]
public struct SerializableVector2
{
    public float x;
    public float y;

    public SerializableVector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static implicit operator Vector2(SerializableVector2 value)
    {
        return new Vector2(value.x, value.y);
    }

    public static implicit operator SerializableVector2(Vector2 value)
    {
        return new SerializableVector2(value.x, value.y);
    }
}
