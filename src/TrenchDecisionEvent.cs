/*
 * Point-of-interest event that inherits all its data and behaviour from POIEvent.
 */
using UnityEngine;

public class TrenchDecisionEvent : POIEvent
{

}
