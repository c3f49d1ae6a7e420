/*
 * Scene component for a wild animal that can be hovered and selected. It swaps its visual object
 * between the highlight-on and highlight-off layers, and passes arrival at a path target on to the
 * wildlife manager. Selecting locks the highlight so that hover exit cannot clear it until
 * Deselect unlocks it.
 */
using UnityEngine;

public class AnimalClickableObject : MoveableObject
{
    [Header("Animal Object Properties")]
    public AnimalInstance animal;
    public WildlifeManager wildlifeManager;
    public int animalInstanceID;
    public Animator animator;
    public SkinnedMeshRenderer skinnedMeshRenderer;
    public GameObject animalVisualObject;

    [Header("Read Only")]
    public string currentStateString;

    public void SetAnimation(string animName, bool active)
    {
        animator.SetBoolParam(animName, active);
    }

    public void OnTargetReached()
    {
        // Passes the linked AnimalInstance, not this component, so the animal field must be
        // assigned before any target is reached.
        wildlifeManager.OnTargetReached(animal);
    }

    public override void HoverEnter()
    {
        if (!lockObjectHighlight)
        {
            animalVisualObject.gameObject.layer = HIGHLIGHT_ON_DEFAULT_LAYER;
        }
    }

    public override void HoverExit()
    {
        if (!lockObjectHighlight)
        {
            animalVisualObject.gameObject.layer = HIGHLIGHT_OFF_DEFAULT_LAYER;
        }
    }

    public override void Select()
    {
        animalVisualObject.gameObject.layer = HIGHLIGHT_ON_DEFAULT_LAYER;
        lockObjectHighlight = true;
    }

    public override void Deselect()
    {
        animalVisualObject.gameObject.layer = HIGHLIGHT_OFF_DEFAULT_LAYER;
        lockObjectHighlight = false;
    }
}
