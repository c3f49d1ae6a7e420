/*
 * Base for conditions that open an objective strand. Subclasses hook game events in
 * SubscribeTrigger and call ActivateAssociatedEventStrand when their condition is met. Activation
 * marks the trigger complete, adds a new strand copy and runs a strand check at once. Only
 * isComplete is saved.
 */
using System;
using UnityEngine;

public class ObjectiveEventStrandTrigger : ScriptableObject, ISaveable
{
    public bool isComplete;
    public ObjectiveEventStrand associatedObjectiveEventStrand;

    [Serializable]
    public struct SavableEntityData
    {
        public bool isComplete;
    }

    public virtual void SubscribeTrigger()
    {

    }
    public virtual void ActivateAssociatedEventStrand()
    {
        isComplete = true;
        SceneReferenceController.SR.eventTriggerManager.AddStrand(associatedObjectiveEventStrand, false);
        SceneReferenceController.SR.eventTriggerManager.CheckObjectiveEventStrands();
    }

    public object SaveData()
    {
        SavableEntityData data = new SavableEntityData()
        {
            isComplete = isComplete
        };
        return data;
    }

    public void LoadData(object loadData)
    {
        SavableEntityData data = (SavableEntityData)loadData;
        isComplete = data.isComplete;
    }
}
