/*
 * Serializable data pairing a junction prefab with its mesh, its floor object and per-orientation
 * entries, each giving a rotation offset, scale and rotation.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TunnelJunctionPrefab{

    /// <summary>
    /// The prefabs that can get instantiated
    /// </summary>
    public GameObject prefab;
    public List<TunnelJunctionPrefab.PrefabInfo> info;
    public Mesh prefabMesh;
    public GameObject prefabFloor;

    [System.Serializable]
    public struct PrefabInfo
    {
        public string orientation;
        public float rotationOffset;
        public Vector3 newScale;
        public Vector3 newRotation;
    }
}
