/*
 * Serializable link between two tech tree slots: a starting slot, an ending slot and a list of
 * connection slots.
 */
using System.Collections.Generic;

[System.Serializable]
public class TechTreeConnection
{
    public TechTreeSlot startingTechTreeSlot;
    public TechTreeSlot endingTechTreeSlot;
    public List<TechTreeSlot> connectionTechTreeSlots = new List<TechTreeSlot>();
}
