using UnityEngine;

/// <summary>
/// Switches the scene's visual effects; the object highlight effect is hidden along with the UI
/// and while a full screen menu is open.
/// </summary>
public class VisualEffectsController : MonoBehaviour
{
    public GameObject highlightEffect;

    public void SetHighlight(bool active)
    {
        highlightEffect.SetActive(active);
    }
}
