/*
 * Three placement states; NoPlacement is 0, so it is the default.
 */
using UnityEngine;

public enum ObjectToPlaceState { NoPlacement, ObjectToPlace, Preview}
