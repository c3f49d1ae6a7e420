/*
 * Six click states for crew objects; Off is 0, so it is the default.
 */
using UnityEngine;

public enum CrewClickableObjectState { Off, AllocatedToBuilding, InBuilding, OnRoute, Working, OnRouteToElevator }
