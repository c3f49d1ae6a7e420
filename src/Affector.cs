using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One influence on crew relations. CrewRelationsManager works on copies of the assets: a
/// Cumulative affector grows along affectorCurve with every crew member it applies to, a timed one
/// counts down timeRemaining. The curve is saved as its key times and values.
/// </summary>
[CreateAssetMenu(fileName = "Affector", menuName = "ScriptableObjects/Crew Relations Affector")]
public class Affector : ScriptableObject
{
    [System.Serializable]
    public struct SavableEntityData
    {
        public int id;
        public string name;
        public AffectorType type;
        public bool isTimed;
        public float timeRemaining;
        public float baseAffectAmount;
        public float totalAffectAmount;
        public float numberOfCrewAffected;
        public List<float> curveTimes;
        public List<float> curveTimeValues;
    }

    [Header("Affector Details")]
    public int id;
    public AffectorType type;

    [Header("Timing")]
    public bool isTimed;
    public float timeRemaining;

    [Header("Amounts")]
    public float baseAffectAmount;
    public float totalAffectAmount;
    public float numberOfCrewAffected;
    public AnimationCurve affectorCurve = new AnimationCurve();

    [HideInInspector] public List<float> curveTimes = new List<float>();
    [HideInInspector] public List<float> curveTimeValues = new List<float>();

    /// <summary>
    /// The curve's keys are copied into curveTimes and curveTimeValues first, since the curve
    /// itself is not saved.
    /// </summary>
    public object SaveData()
    {
        curveTimes = new List<float>();
        curveTimeValues = new List<float>();

        Keyframe[] keys = affectorCurve.keys;
        for (int i = 0; i < keys.Length; i++)
        {
            curveTimes.Add(keys[i].time);
            curveTimeValues.Add(keys[i].value);
        }

        return new SavableEntityData
        {
            id = id,
            name = name,
            type = type,
            isTimed = isTimed,
            timeRemaining = timeRemaining,
            baseAffectAmount = baseAffectAmount,
            totalAffectAmount = totalAffectAmount,
            numberOfCrewAffected = numberOfCrewAffected,
            curveTimes = curveTimes,
            curveTimeValues = curveTimeValues
        };
    }

    /// <summary>
    /// Restores the values and the curve's key lists; the caller rebuilds affectorCurve from them.
    /// </summary>
    public void LoadData(object loadData)
    {
        SavableEntityData data = (SavableEntityData)loadData;

        id = data.id;
        name = data.name;
        type = data.type;
        isTimed = data.isTimed;
        timeRemaining = data.timeRemaining;
        baseAffectAmount = data.baseAffectAmount;
        totalAffectAmount = data.totalAffectAmount;
        numberOfCrewAffected = data.numberOfCrewAffected;
        curveTimes = data.curveTimes;
        curveTimeValues = data.curveTimeValues;
    }
}
