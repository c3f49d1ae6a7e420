/*
 * Obsolete component with the same docking-point bookkeeping as DockModule, working on its own
 * DockingPoints list. It claims the first free point, gives a point's position (or a raised random
 * fallback for a negative index), and frees a point by index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Obsolete("Moved all docking fucntionality to the DockModule")]
public class DockingModule : MonoBehaviour
{
    [Header("General References")]
    public BuildingModule buildingModule;

    public List<DockingPoint> DockingPoints;

    public int GetNextFreeDockingPoint()
    {
        // The first free index is marked taken and returned; -1 means every point is occupied.
        int selectedDockPoint = -1;

        for (int i = 0; i < DockingPoints.Count; i++)
        {
            if (DockingPoints[i].isFree)
            {
                selectedDockPoint = i;
                break;
            }
        }

        if (selectedDockPoint > -1)
        {
            DockingPoint dockPoint = DockingPoints[selectedDockPoint];
            dockPoint.isFree = false;
            DockingPoints[selectedDockPoint] = dockPoint;

            return selectedDockPoint;
        }
        else
        {
            return -1;
        }

    }

    public Vector3 GetDockingPointPosition(int index)
    {
        // A negative index gives a random point raised by 10 to 29 units; the list must not be
        // empty.
        if (index > -1)
        {
            return DockingPoints[index].pos.position;
        }
        else
        {
            Vector3 fallbackPosition = DockingPoints[UnityEngine.Random.Range(0, DockingPoints.Count)].pos.position;
            Vector3 raisedFallbackPosition = new Vector3(fallbackPosition.x, fallbackPosition.y + UnityEngine.Random.Range(10, 30), fallbackPosition.z); // Randomly raise the fallback position by some value

            return raisedFallbackPosition;
        }
    }

    public void FreeUpDockingPointByIndex(int index)
    {
        // Ignores the -1 returned by a failed claim.
        if (index < 0)
        {
            return;
        }

        DockingPoint tempDockingPoint = DockingPoints[index];

        tempDockingPoint.isFree = true;

        DockingPoints[index] = tempDockingPoint;
    }
}
