/*
 * Declares a POIEvent subtype that adds no members of its own.
 */
using UnityEngine;

public class MysteriousFleshDecisionEvent : POIEvent
{
}
