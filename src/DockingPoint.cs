/*
 * Because this is a struct, setting isFree on a copied element leaves the stored element
 * unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public struct DockingPoint
{
    public bool isFree;
    public Transform pos;
}
