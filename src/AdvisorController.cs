using UnityEngine;

/// <summary>
/// Runs the advisor tutorial one step at a time. Each frame the current step is asked for the next
/// one; when it hands back a different step the old one exits and the new one starts. With no
/// step running the advisor does nothing.
/// </summary>
public class AdvisorController : MonoBehaviour
{
    private ITutorialExecuteState currentTutorialState;

    /// <summary>
    /// Set by the step that asks the player to place a light, and cleared when it exits.
    /// ObjectPlacement then requires lights to be placed away from the central hub.
    /// </summary>
    [HideInInspector]
    public bool isPlacingLight;

    public bool IsPlacingLight()
    {
        return isPlacingLight;
    }

    /// <summary>
    /// Exits the running step, if any, and starts the given one; null stops the advisor.
    /// </summary>
    public void ChangeTutorialState(ITutorialExecuteState nextTutorialState)
    {
        if (currentTutorialState != null)
        {
            currentTutorialState.TutorialExitState(this);
        }

        currentTutorialState = nextTutorialState;

        if (currentTutorialState != null)
        {
            currentTutorialState.TutorialStartState(this);
        }
    }

    private void Update()
    {
        if (currentTutorialState == null)
        {
            return;
        }

        ITutorialExecuteState nextTutorialState = currentTutorialState.TutorialExecuteStep(this);

        if (nextTutorialState != currentTutorialState)
        {
            ChangeTutorialState(nextTutorialState);
        }
    }
}
