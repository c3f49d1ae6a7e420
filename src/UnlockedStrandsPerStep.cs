using System;
using System.Collections.Generic;

/// <summary>
/// The objective strands that one completed step of a strand unlocks.
/// </summary>
[Serializable]
public class UnlockedStrandsPerStep
{
    public List<ObjectiveEventStrand> objectiveEventStrands;
}
