/*
 * Serializable generator state with integer IDs of connected buildings and a power output value,
 * both supplied by the constructor.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PowerGeneratorInfo
{
    public List<int> connectedBuildingsIDs;

    public float powerOutput;

    public PowerGeneratorInfo(List<int> pConnectedBuildingsIDs, float pPowerOutput)
    {
        this.connectedBuildingsIDs = pConnectedBuildingsIDs;
        this.powerOutput = pPowerOutput;
    }
}
