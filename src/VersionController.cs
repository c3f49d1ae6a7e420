/*
 * Keeps one static instance and sends EventSystem navigation events only when isConsoleVersion is
 * set.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class VersionController : MonoBehaviour
{
    public static VersionController VC;

    public bool isConsoleVersion;

    [SerializeField]
    private EventSystem eventSystem;

    private void Awake()
    {
        if (VC) Destroy(this);
        else VC = this;

        eventSystem.sendNavigationEvents = isConsoleVersion;
    }
}
