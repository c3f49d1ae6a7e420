/*
 * Serializable record of one crew member for saving. It holds identity and description texts, age,
 * vitals keyed by integer, skill and multiplier arrays, building module UIDs, a last-viewed
 * position, and the crew state machine's current and previous states with a wait time. Everything
 * is filled through one long constructor, apart from the fields noted below.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CrewInfo
{
    /// <summary>
    /// Position, rotation and id are not constructor parameters, so they keep default values until
    /// assigned after construction.
    /// </summary>
    public SerializableVector3 savedCrewTransform;
    public SerializableVector3 savedCrewRotation;
    public int savedCrewId;
    public int savedCrewSpriteIndex;
    public string savedCrewFirstName;
    public string savedCrewLastName;

    public string crewRole;
    public string crewStatus;
    public string crewDescription;

    public int crewAge;

    /// <summary>
    /// Stored by reference as passed, so the caller and this record share one dictionary.
    /// </summary>
    public Dictionary<int, VitalInstance> vitalInstances;

    /// <summary>
    /// Skills and their multipliers are separate float arrays, stored by reference as passed.
    /// </summary>
    public float[] crewSkills;
    public float[] crewSkillMultipliers;

    /// <summary>
    /// Buildings are kept as UID strings rather than object references, the same kind of key that
    /// PrefabManager.GetUniqueBuildingModule resolves during load.
    /// </summary>
    public string livingQuartersBuildingModuleUID;
    public string destinationBuildingModuleUID;
    public string currentBuildingModuleUID;
    public string  workplaceBuildingModuleUID; 

    /// <summary>
    /// Paired with lastViewedPosition, which is stored whatever this flag holds.
    /// </summary>
    public bool hasLastViewedPosition;
    public SerializableVector3 lastViewedPosition;

    // new crew ai state machine stuff

    public int previousStateIndex;
    public int currentStateIndex;
    public CrewState previousState;
    public CrewState currentState;
    public float stateWaitTime;

    

    /// <summary>
    /// The state arguments come current first, then previous, which is the reverse of the field
    /// order, so callers must match that order.
    /// </summary>
    public CrewInfo(int pSavedCrewSpriteIndex, string pSavedCrewFirstName, string pSavedCrewLastName, string pcrewRole, string pcrewStatus, 
        string pcrewDescription, int pcrewAge, Dictionary<int, VitalInstance> pVitalInstances, float[] pcrewSkills, float[] pcrewSkillMultipliers, string plivingQuartersBuildingModule, 
        string pdestinationBuildingModule, string pcurrentBuildingModule, string pworkplaceBuildingModule, bool pHasLastViewedPosition, 
        SerializableVector3 pLastViewedPosition, int pPreviousStateIndex, int pCurrentStateIndex, CrewState pCurrentState, CrewState pPreviousState, float pStateWaitTime)
    {
        this.savedCrewSpriteIndex = pSavedCrewSpriteIndex;
        this.savedCrewFirstName = pSavedCrewFirstName;
        this.savedCrewLastName = pSavedCrewLastName;
        this.crewRole = pcrewRole;
        this.crewStatus = pcrewStatus;
        this.crewDescription = pcrewDescription;
        this.crewAge = pcrewAge;
        this.vitalInstances = pVitalInstances;
        this.crewSkills = pcrewSkills;
        this.crewSkillMultipliers = pcrewSkillMultipliers;

        this.livingQuartersBuildingModuleUID = plivingQuartersBuildingModule;
        this.destinationBuildingModuleUID = pdestinationBuildingModule;
        this.currentBuildingModuleUID = pcurrentBuildingModule;
        this.workplaceBuildingModuleUID = pworkplaceBuildingModule;

        this.hasLastViewedPosition = pHasLastViewedPosition;
        this.lastViewedPosition = pLastViewedPosition;

        this.currentState = pCurrentState;
        this.previousState = pPreviousState;
        this.stateWaitTime = pStateWaitTime;
    }

}
