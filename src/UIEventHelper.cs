using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// An event helper class used to pipe the behaviour of the GameObject's OnEnable and OnDisable into UnityEvents
/// </summary>
public class UIEventHelper : MonoBehaviour
{
    public UnityEvent Enabled;
    public UnityEvent Disabled;

    /// <summary>
    /// Runs each time the GameObject becomes active, not only the first time.
    /// </summary>
    private void OnEnable()
    {
        Enabled?.Invoke();
    }

    private void OnDisable()
    {
        Disabled?.Invoke();
    }
}
