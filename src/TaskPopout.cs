/*
 * Opens and closes a sliding panel through the animator's MiniUpdateSliderOpen bool. ToggleSlider
 * flips and stores isSliderOpen, and SetSlider reapplies the stored value. OpenSlider and
 * CloseSlider set the animator without updating isSliderOpen.
 */
using UnityEngine;

public class TaskPopout : MonoBehaviour
{
    public Animator animator;
    public bool isSliderOpen;

    public void ToggleSlider()
    {
        isSliderOpen = !isSliderOpen;
        animator.SetBoolParam("MiniUpdateSliderOpen", isSliderOpen);
    }

    public void SetSlider()
    {
        animator.SetBoolParam("MiniUpdateSliderOpen", isSliderOpen);
    }

    public void OpenSlider()
    {
        animator.SetBoolParam("MiniUpdateSliderOpen", true);
    }

    public void CloseSlider()
    {
        animator.SetBoolParam("MiniUpdateSliderOpen", false);
    }
}
