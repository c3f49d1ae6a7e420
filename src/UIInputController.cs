/*
 * A MonoBehaviour whose Start and Update have empty bodies.
 */
using UnityEngine;

public class UIInputController : MonoBehaviour
{

    void Start()
    {

    }

    void Update()
    {
        
    }
}
