/*
 * Three snap targets: resource, habitat and trench.
 */
using UnityEngine;

public enum SnapToType
{
    Resource,
    Habitat,
    Trench
}
