/*
 * Holds the settings and runtime timer state for a crew relations trigger, along with the event,
 * affector and alert text tied to it. Reset turns the day-based settings into thresholds in
 * seconds and clears the effect timer, so it must run before any timing is compared against them.
 */
using UnityEngine;

public enum CrewRelationsTriggerType
{
    OverallCrewRelationsPositive,
    OverallCrewRelationNegative
}

//Represents event for large changes in crew relations based on public enum above.
public class CrewRelationsEventTrigger : ScriptableObject
{
    [System.Serializable]
    public struct data
    {
        public CrewRelationsTriggerType triggerType;

        [Header("Activation Conditions")]
        public int percentageCrewAffectedThreshold;

        [Tooltip("1 day, 2 days etc")]
        public int numberOfDaysUntilEffect;

        [HideInInspector]
        public bool isTimerActive;

        [HideInInspector]
        public float currentTime;

        [HideInInspector]
        public float thresholdTime;

        [Header("Cooldown")]
        [Tooltip("1 day, 2 days etc")]
        public int coolDownTimeInDays;

        [HideInInspector]
        public float currentCoolDownTime;

        [HideInInspector]
        public float coolDownThresholdTime;

        [HideInInspector]
        public bool buffAwarded;

        //Used as GUID / primary key in lists
        public int ID;
    }

    public data dataInfo;

    public EventBase refEvent;

    public Affector crewRelationsAffector;

    public string alertText;

    //Used when resetting CRT at the beginning of the game
    public void Reset()
    {
        // Day counts become seconds: 2 days with a 300-second day give a threshold of 600. The
        // float cast makes the product a float.
        dataInfo.thresholdTime = dataInfo.numberOfDaysUntilEffect * (float)SceneReferenceController.SR.dayCycleController.lengthOfDayInSeconds;
        dataInfo.coolDownThresholdTime = dataInfo.coolDownTimeInDays * (float)SceneReferenceController.SR.dayCycleController.lengthOfDayInSeconds;
        // Only the effect timer is cleared here; currentCoolDownTime keeps its value.
        dataInfo.currentTime = 0;
        dataInfo.isTimerActive = false;
        dataInfo.buffAwarded = false;
    }
}
