/*
 * Empty serializable class for controllable-unit data, with no fields.
 */
using UnityEngine;

[System.Serializable]
public class ControllableUnitInfo
{
    public ControllableUnitInfo()
    {

    }
}
