/*
 * Describes one objective storyline: ordered events, a delay per step, the strands each step
 * unlocks, and the progress fields that EventTriggerManager advances on its runtime copy. SaveData
 * and LoadData round-trip only the ID, the current step and the step-complete flag; the delays and
 * lists come from the asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ObjectiveEventStrand : ScriptableObject
{
    /// <summary>
    /// This starts true so the first step can queue without waiting for a completion.
    /// </summary>
    [HideInInspector]
    public bool currentEventStepComplete = true;

    [Serializable]
    public struct SavableEntityData
    {
        public int eventStrandUniqueID;
        public int currentStepInObjectiveStrand;
        public bool currentEventStepComplete;
    }

    public int eventStrandUniqueID;

    public string eventStrandNameKey;
    public string eventStrandDescriptionKey;

    public List<EventBase> objectiveEvents;
    public int currentStepInObjectiveStrand;

    [HideInInspector]
    public float coolDownTime;

    public List<UnlockedStrandsPerStep> unlockedStrandsPerStep;
    public List<float> delayTimeBeforeEventStep;

    [Header("Developer")]
    public bool resetEventStrandOnStart = true;

    public void LoadData(object loadData)
    {
        // Expects the boxed struct from SaveData; any other type throws here.
        ObjectiveEventStrand.SavableEntityData data = (ObjectiveEventStrand.SavableEntityData)loadData;
        eventStrandUniqueID = data.eventStrandUniqueID;
        currentStepInObjectiveStrand = data.currentStepInObjectiveStrand;
        currentEventStepComplete = data.currentEventStepComplete;
    }

    public object SaveData()
    {
        ObjectiveEventStrand.SavableEntityData data = new ObjectiveEventStrand.SavableEntityData()
        {
            eventStrandUniqueID = eventStrandUniqueID,
            currentStepInObjectiveStrand = currentStepInObjectiveStrand,
            currentEventStepComplete = currentEventStepComplete
        };
        return data;
    }

    public void ResetStrand()
    {
        // Only the step index resets; the delays and the completion flag keep their values.
        currentStepInObjectiveStrand = 0;
    }
}
