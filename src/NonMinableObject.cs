/*
 * Extends NonLivingObject with a category tag drawn from one of the three ObjectTypes values.
 */
using UnityEngine;

//Variation to the NonLivingObject.
[System.Serializable]
public class NonMinableObject : NonLivingObject
{
    public ObjectTypes objectType;

    public enum ObjectTypes
    {
        Building,
        Environmentental,
        LightSource,
    }

}
