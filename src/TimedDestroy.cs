using UnityEngine;

/// <summary>
/// Destroys its GameObject a set time after it is activated.
/// </summary>
public class TimedDestroy : MonoBehaviour
{
    public void Activate(float seconds)
    {
        Destroy(gameObject, seconds);
    }
}
