using System;
using UnityEngine;

/// <summary>
/// A spot on a clickable object (a trench, for example) where a building can snap. Its saved state
/// is shared by reference with the building that occupies it.
/// </summary>
public class SnapPoint : MonoBehaviour
{
    public SavableData cachedSaveData = new SavableData();

    [Tooltip("Marker shown by the lens while the snap point is free.")]
    public MeshRenderer visibleMesh;

    [Serializable]
    public class SavableData
    {
        public bool Occupied;
    }
}
