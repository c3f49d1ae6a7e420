using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Base of everything the player can hover and select in the world: buildings, resources, points
/// of interest, units, animals and habitats. It holds the lit and sonar state, the snap points and
/// the area of effect, and passes status tags to the StatusTagController through three events that
/// are subscribed in Awake and dropped again with UnsubscribeTagFunctions.
/// </summary>
[Serializable]
public class ClickableObject : MonoBehaviour
{
    #region Highlight Layers
    // Objects are outlined by moving their meshes onto these layers (LensController keeps its own
    // copies of the lens layers).
    public const int HIGHLIGHT_OFF_DEFAULT_LAYER = 0;
    public const int HIGHLIGHT_ON_DEFAULT_LAYER = 19;
    public const int HIGHLIGHT_ON_BUILDINGS_LAYER = 21;
    public const int HIGHLIGHT_OFF_BUILDING_VISIBLE_MESH_LAYER = 22;
    public const int HIGHLIGHT_OFF_TUNNEL_VISIBLE_LAYER = 23;
    public const int POWERLINE_LAYER = 24;
    #endregion

    [Header("Object Details")]
    public string objectName;
    public string objectDescription;

    [Header("Highlight")]
    public bool highlightOnHover = true;
    [HideInInspector] public bool lockObjectHighlight;
    [HideInInspector] public bool objectiveObjectHighlight;

    [Header("Discovery")]
    [Tooltip("Whether the player knows of this object; sonar scans skip discovered objects.")]
    public bool isDiscovered;
    [HideInInspector] public bool hasSnappedBuilding;

    [Header("Area Of Effect")]
    public bool hasAreaOfEffect;
    public GameObject objectAreaOfEffect;

    [Header("Snap Points")]
    public SnapPoint[] snapPointsObjects = new SnapPoint[0];
    [HideInInspector] public SnapPoint.SavableData[] snapPoints = new SnapPoint.SavableData[0];

    [HideInInspector] public ObjectPlacement objectPlacement;

    [Header("Lit")]
    public UnityEvent<bool> onLit = new UnityEvent<bool>();
    public event EventHandler<bool> OnLit;
    private bool lit;

    private bool isTaggedBySonar;

    private event EventHandler<TagInformation> OnAddStatusTag;
    private event EventHandler<string> OnRemoveStatusTag;
    private event EventHandler<object> OnRemoveAllStatusTags;
    private bool tagFunctionsSubscribed;

    /// <summary>
    /// Both the UnityEvent and the C# event are raised on every assignment, even when the value
    /// does not change; callers that care compare first.
    /// </summary>
    public bool Lit
    {
        get { return lit; }
        set
        {
            lit = value;
            // An object once lit is known to the player: sonar scans skip it. (A building the
            // player places is known from its prefab, so one out in the dark gets power too.)
            if (value)
            {
                isDiscovered = true;
            }
            onLit?.Invoke(value);
            OnLit?.Invoke(this, value);
        }
    }

    /// <summary>
    /// Set once a sonar scan (or lighting a scanned object) has marked this object.
    /// </summary>
    public bool IsTaggedBySonar
    {
        get { return isTaggedBySonar; }
        set { isTaggedBySonar = value; }
    }

    /// <summary>
    /// Subclasses add their onLit listeners before calling this.
    /// </summary>
    internal virtual void Awake()
    {
        SubscribeTagFunctions();
    }

    #region Hover & Selection
    /// <summary>
    /// Outlines the object's meshes unless a selection holds the highlight.
    /// </summary>
    public virtual void HoverEnter()
    {
        if (!highlightOnHover || lockObjectHighlight)
        {
            return;
        }

        SetRendererLayers(HIGHLIGHT_ON_DEFAULT_LAYER);
    }

    public virtual void HoverExit()
    {
        if (lockObjectHighlight || objectiveObjectHighlight)
        {
            return;
        }

        SetRendererLayers(HIGHLIGHT_OFF_DEFAULT_LAYER);
    }

    /// <summary>
    /// The highlight and panels of a selection are left to the subclasses.
    /// </summary>
    public virtual void Select()
    {
    }

    public virtual void Deselect()
    {
    }

    public virtual string GetName()
    {
        return objectName;
    }

    public virtual string GetDescription()
    {
        return objectDescription;
    }

    private void SetRendererLayers(int layer)
    {
        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].gameObject.layer = layer;
        }
    }
    #endregion

    #region Status Tags
    /// <summary>
    /// Requests a status tag for this object. The priority decides which entry of the object's tag
    /// group shows; messageObjectRef and eventRef tie the tag to a message or event (-1 for none).
    /// </summary>
    public void AddStatusTag(TagType tagType, string id, int tagPriority, SubTagTypes tagStatus, GameObject objectToTag,
        Vector3 objectPosition, int messageObjectRef = -1, string eventRef = "-1")
    {
        SubscribeTagFunctions();

        TagInformation tagInformation = new TagInformation()
        {
            tagType = tagType,
            ID = id,
            tagPriority = tagPriority,
            tagStatus = tagStatus,
            objectToTag = objectToTag,
            objectPosition = objectPosition,
            messsageObjectRef = messageObjectRef,
            eventRef = eventRef
        };

        OnAddStatusTag?.Invoke(this, tagInformation);
    }

    public void RemoveObjectStatusTag(string id)
    {
        OnRemoveStatusTag?.Invoke(this, id);
    }

    public void RemoveAllStatusTags()
    {
        OnRemoveAllStatusTags?.Invoke(this, this);
    }

    /// <summary>
    /// Drops the links to the StatusTagController, for objects leaving the game.
    /// </summary>
    public void UnsubscribeTagFunctions()
    {
        if (!tagFunctionsSubscribed)
        {
            return;
        }

        StatusTagController statusTagController = SceneReferenceController.SR.statusTagController;
        OnAddStatusTag -= statusTagController.RequestTag;
        OnRemoveStatusTag -= statusTagController.RemoveTagProcess;
        OnRemoveAllStatusTags -= statusTagController.RemoveAllTagsProcess;
        tagFunctionsSubscribed = false;
    }

    private void SubscribeTagFunctions()
    {
        if (tagFunctionsSubscribed || SceneReferenceController.SR == null || SceneReferenceController.SR.statusTagController == null)
        {
            return;
        }

        StatusTagController statusTagController = SceneReferenceController.SR.statusTagController;
        OnAddStatusTag += statusTagController.RequestTag;
        OnRemoveStatusTag += statusTagController.RemoveTagProcess;
        OnRemoveAllStatusTags += statusTagController.RemoveAllTagsProcess;
        tagFunctionsSubscribed = true;
    }
    #endregion
}
