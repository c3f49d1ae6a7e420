/*
 * Abstract base for clone consequence assets; each subclass implements DoConsequence with a bool
 * result.
 */
using UnityEngine;

public abstract class GeneticConsequence : ScriptableObject
{
    public float minInstability, maxInstability, percentageChance;
    public abstract bool DoConsequence(Crew crew,BuildingModule buildingModule);
}
