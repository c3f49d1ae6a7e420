/*
 * Exposes a Lit flag whose setter stores the value and raises onLit with it on every assignment,
 * even an unchanged one.
 */
using SYLALIAUnityEvents;
using UnityEngine;

public class EnvironmentDetail : MonoBehaviour
{
    public SYLALIAUnityEvent<bool> onLit;

    private bool lit;
    public bool Lit
    {
        get { return lit; }
        set
        {
            lit = value;
            onLit?.Invoke(value);
        }
    }

    private void Start()
    {
        
    }
}
