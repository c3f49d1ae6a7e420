/*
 * Objective event with no behaviour beyond ObjectiveEventBase's own.
 */
using UnityEngine;

public class EstablishFoodSupplyEvent : ObjectiveEventBase
{
}
