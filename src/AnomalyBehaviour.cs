using UnityEngine;

//Behaviour attached to an entity that needs to play a retraction animation
//When destroyed
public class AnomalyBehaviour : MonoBehaviour
{
    public Animator animator;
    public TimedDestroy td;

    /// <summary>
    ///     Runs through a list of animation clips to find retract,
    ///     then it begins a timer to destroy itself
    /// </summary>
    public void Retract()
    {
        // The destroy timer only starts if the controller has a clip named exactly "retract";
        // otherwise the object plays the animation but is never destroyed.
        animator.Play("retract");
        foreach (var ac in animator.runtimeAnimatorController.animationClips)
            if (ac.name == "retract")
                td.Activate(ac.length / 3);
    }
}
