/*
 * Base class for on-screen tags. Every virtual hook is empty, so subclasses such as ResourceTag
 * override only the ones they need, and StatusTagController stores tags by this type.
 */
using UnityEngine;
using UnityEngine.EventSystems;



public class UITag : MonoBehaviour
{
    public TagType tagType;
    public bool isStatic;
    public bool isSnappedToScreenEdges;

    public virtual void OnCreation(TagInformation tagInformation)
    {

    }
    public virtual void OnUpdate()
    {

    }
    public virtual void OnDestroyed()
    {

    }
    public virtual void OnClick(BaseEventData data)
    {

    }

    public virtual void OnHover()
    {

    }
    public virtual void OnExit()
    {

    }
}
