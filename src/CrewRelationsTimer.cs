/*
 * Holds a cooldown's elapsed time and its threshold, and converts both to and from a serializable
 * struct for saving. Nothing here advances or checks the timer.
 */
using UnityEngine;

public class CrewRelationsTimer
{
    public float currentCoolDownTime;
    public float coolDownThresholdTime;

    public CrewRelationsTimer(float coolDownTime)
    {
        // A new timer starts with no time elapsed.
        currentCoolDownTime = 0;
        coolDownThresholdTime = coolDownTime;
    }

    #region Save/load systems
    public void LoadData(object loadData)
    {
        // loadData must be a boxed SavableEntityData, as returned by SaveData; any other type
        // throws InvalidCastException.
        SavableEntityData data = (SavableEntityData)loadData;
        
        currentCoolDownTime = data.currentCoolDownTime;
        coolDownThresholdTime = data.coolDownThresholdTime;
    }

    public object SaveData()
    {
        SavableEntityData data = new SavableEntityData()
        {
            currentCoolDownTime = currentCoolDownTime,
            coolDownThresholdTime = coolDownThresholdTime
        };
        return data;
    }
    [System.Serializable]
    public struct SavableEntityData
    {
        public float currentCoolDownTime;
        public float coolDownThresholdTime;
    }
    #endregion
}
