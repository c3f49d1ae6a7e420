using System;
using UnityEngine;

/// <summary>
/// One place on a building where a tunnel can join, saved with the building. pos and offset are
/// relative to the building's footprint; dir counts the eight octagon faces, odd ones diagonal.
/// CreateConnection links two connections so that freeing one frees the other.
/// </summary>
[Serializable]
public class TunnelConnection
{
    public Vector3 pos;
    public Vector3 dirVector;
    public Vector3 offset;
    public OctagonConnectionTypes octagonConnectionType;
    public bool occupied;
    public bool blocked;
    [Tooltip("Diagonal connection that joins straight on, without an octagon piece.")]
    public bool overrideDiagonal;
    public int indexInList;
    public int dir;

    /// <summary>
    /// Lens marker shown on the free connection; runtime only.
    /// </summary>
    [NonSerialized]
    public Renderer TCMarkerRef;

    [NonSerialized]
    private TunnelConnection connectedTo;

    public void CreateConnection(TunnelConnection other)
    {
        occupied = true;
        connectedTo = other;

        if (other != null)
        {
            other.occupied = true;
            other.connectedTo = this;
        }
    }

    public void RemoveConnection()
    {
        occupied = false;

        if (connectedTo != null)
        {
            TunnelConnection other = connectedTo;
            connectedTo = null;
            if (other.connectedTo == this)
            {
                other.occupied = false;
                other.connectedTo = null;
            }
        }
    }
}
