/*
 * An EmergentEvent subtype that adds no members and only inherits base behaviour.
 */
using UnityEngine;

public class FedAllCrewEvent : EmergentEvent
{
    
}
