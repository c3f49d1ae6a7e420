/*
 * Adds an event type, a default choice, decision effect lists and an associated building to
 * EventBase, and saves that building by its unique ID. SaveData writes "-1" when no building is
 * set, and LoadData skips the lookup on that value, so the two must agree on this sentinel.
 */
using System.Collections.Generic;
using UnityEngine;

public class EmergentEvent : EventBase
{
    [Header("Emergent Event Properties")]
    public EmergentEventType emergentEventType = EmergentEventType.NormalInformation;

    public int defaultChoiceIndex;

    [Tooltip("Used to display tooltips")]
    public List<EventDecision> decisionEffects;

    public BuildingModule associatedBuilding;

    [System.Serializable]
    public struct EmergentEventSavableEntityData
    {
        public SavableEntityData eventBaseSavableEntityData;
        public string associatedCrewUID;
        public string associatedBuildingUID;
    }
    public override void LoadData(object loadData) //Runs after instantiation to avoid data being overwritten
    {
        EmergentEventSavableEntityData data = (EmergentEventSavableEntityData)loadData;
        base.LoadData(data.eventBaseSavableEntityData);

        // The lookup happens only for a real ID; otherwise the field keeps whatever it held after
        // instantiation.
        if (data.associatedBuildingUID != "-1")
        {
            associatedBuilding = SceneReferenceController.SR.prefabManager.GetUniqueBuildingModule(data.associatedBuildingUID);
        }
    }
    public override object SaveData()
    {
        string associatedBuildingUID = "-1";

        if(associatedBuilding != null)
        {
            associatedBuildingUID = associatedBuilding.savableEntity.uniqueID;
        }

        EmergentEventSavableEntityData instanceData = new EmergentEventSavableEntityData()
        {
            eventBaseSavableEntityData = (SavableEntityData)base.SaveData(),
            associatedBuildingUID = associatedBuildingUID,
        };

        return instanceData;
    }
}

/// <summary>
/// One decision's list of effects, held per entry in decisionEffects above.
/// </summary>
[System.Serializable]
public class EventDecision
{
    public List<EventDecisionEffect> decisionEffects;
}
