/*
 * Base effect asset. Its OnUnlock does nothing, and each subclass overrides it.
 */
using UnityEngine;

public class TechTreeUnlock : ScriptableObject
{
    public virtual void OnUnlock()
    {
    }
}
