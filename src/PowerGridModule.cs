/*
 * Holds one power grid's maximum power, current power, current demand and a temporary power
 * figure.
 */
using MyNamespaceForHighDemandRefrences;
using UnityEngine;
using Debug = UnityEngine.Debug;


public class PowerGridModule : MonoBehaviour
{
    //----------------- Variables -----------------//
    
    public float gridMaxPower;
    public float gridCurrentPower;
    public float gridCurrentDemand;

    public float temporaryCurrentPower;
}
