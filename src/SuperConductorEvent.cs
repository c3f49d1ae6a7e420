/*
 * Declares an EmergentEvent subtype with no members of its own.
 */
using UnityEngine;
using Assets.SimpleLocalization;

public class SuperConductorEvent : EmergentEvent
{

}
