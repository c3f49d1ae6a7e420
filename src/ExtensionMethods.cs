/*
 * Wraps Animator calls so they act only when the animator's GameObject is active in the hierarchy
 * and the named parameter or state exists; otherwise the call quietly does nothing. SetBoolParam
 * depends on HasParameter for its check.
 */
using UnityEngine;

public static class ExtensionMethods
{
    public static void SetBoolParam(this Animator animator, string name, bool value)
    {
        if (animator.gameObject.activeInHierarchy && animator.HasParameter(name))
        {
            animator.SetBool(name, value);
        }
    }

    public static void PlayAnim(this Animator animator, string name)
    {   
        if (animator.gameObject.activeInHierarchy)
        {
            int id = Animator.StringToHash(name); 
            // This overload checks only layer 0, so a state that exists only on another layer is
            // not played.
            if (animator.HasState(0, id))
            {
                animator.Play(name);
            } 
        }
    }
    
    public static void PlayAnim(this Animator animator, string name, int layer, float normalizedTime)
    {
        if (animator.gameObject.activeInHierarchy)
        {
            int id = Animator.StringToHash(name); 
            if (animator.HasState(layer, id))
            {
                animator.Play(name, layer, normalizedTime);
            }

        }
    }

    public static bool HasParameter(this Animator animator, string parameterName)
    {
        if (animator.gameObject.activeInHierarchy)
        {
            // This is a linear search by name. An inactive object reports false even when the
            // parameter exists.
            for (int i = 0; i < animator.parameters.Length; i++)
            {
                if (parameterName == animator.parameters[i].name)
                    return true;
            }
        }
  
        return false;
    }
}
