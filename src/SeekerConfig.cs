/*
 * Seven seeker tags and a serializable seeker setup; in A* Pathfinding, traversableTags is a
 * bitmask in which bit i allows tag i.
 */
using Pathfinding;
using System;
using UnityEngine;

public enum SeekerTag
{
    Default,
    HeavyPenalty,
    Restricted,
    BuildingTall,
    Tunnel,
    BuildingShort,
    Stored
}

[Serializable]
public struct SeekerConfig
{
    public GraphMask graphMask;
    public int[] tagPenalties;
    public int traversableTags;
    public int nodeSearchLimit;
}
