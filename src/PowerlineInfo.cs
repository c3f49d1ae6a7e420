/*
 * Serializable placeholder for powerline data, with no fields and an empty constructor.
 */
using UnityEngine;

[System.Serializable]
public class PowerlineInfo
{

    public PowerlineInfo()
    {

    }
}
