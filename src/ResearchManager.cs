/*
 * Holds power and capture-rate multipliers that start at 1 and change by adding signed amounts.
 */
using UnityEngine;

public class ResearchManager : MonoBehaviour
{
    public float powerMultiplier = 1f;
    public float captureRateMultiplier = 1f;

    public void AddRemovePowerMultiplier(float amount)
    {
        powerMultiplier += amount;
    }

    public void AddRemoveCaptureRateMultiplier(float amount)
    {
        captureRateMultiplier += amount;
    }
}
