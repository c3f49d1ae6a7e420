/*
 * Event kinds, plus two data carriers: a serializable decision effect with nested effect and
 * resource enums, and a holder with three value slots of different types.
 */
using System;
using UnityEngine;

public enum EmergentEventType { Request, NormalInformation, ImportantInformation, MainObjective, SideObjective }

[Serializable]
public struct EventDecisionEffect
{
    public enum EffectType
    {
        Netural,
        Positive,
        Negative
    }

      public enum ResourceAffected
    {
        Food,
        Steel,
        Concrete,
        QuartzGlass,
        Iron,
        CrewRelations,
        Coal,
        Oil,
        CrewInjured,
        Aluminium,
        Copper,
        Crew
    }

    public EffectType decisionType;
    public ResourceAffected resourceAffected;
    public string decisionEffectsInjectedValue;
}

/// <summary>
/// Lacks [Serializable], unlike EventDecisionEffect, so Unity does not show or store it as a
/// serialized field.
/// </summary>
public struct EventInfo
{
    public float valueFloat;
    public string valueString;
    public int valueInt;
}
