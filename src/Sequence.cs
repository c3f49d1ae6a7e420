/*
 * Serializable holder for a list of integer skill multipliers, filled through its constructor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Sequence
{
    public List<int> sequenceSkillMultipliers = new List<int>();

    public Sequence(List<int> p_sequenceSkillMultipliers)
    {
        // The caller's list is stored by reference, so later changes to it show up here.
        sequenceSkillMultipliers = p_sequenceSkillMultipliers;
    }
}
