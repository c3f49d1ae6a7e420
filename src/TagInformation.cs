using UnityEngine;



/// <summary>
/// Runtime description of one status entry attached to a tagged object; several can share one tag
/// group.
/// </summary>
public class TagInformation
{
    public bool isSnappedToScreen;
    public TagType tagType; //The UI display type of the tag
    public string ID; //The ID for the eventCatalog item that created the tag
    public SubTagTypes tagStatus;
    public float tagPriority; //The priority that the display tagType will take when justified
    public GameObject objectToTag; //the gameObject that the tag will follow; this will either need finding is loaded, or will be null with a pre-existing tag object in the scene (must be setup with button scripts and UITag)
    public Vector3 objectPosition; //if the objectToTag is null, and the objet needs creting, we will use the supplied position from this transform
    public string primaryText;
    public int messsageObjectRef;
    public string eventRef;


    /// <summary>
    /// Builds the saveable form. The live GameObject reference is replaced by the supplied unique
    /// id, since scene objects cannot be serialized; LoadData resolves it back.
    /// </summary>
    public TagData GetTagData(string objectID)
    {
        TagData tagData = new TagData
        {
            isSnappedToScreen = this.isSnappedToScreen,
            tagType = this.tagType,
            ID = this.ID,
            objectStatus = this.tagStatus,
            tagPriority = this.tagPriority,
            objectToTagID = objectID,
            objectPosition = (SerializableVector3)this.objectPosition,
            primaryText = this.primaryText,
            messsageObjectRef = this.messsageObjectRef,
            eventRef = this.eventRef
        };

        return tagData;
    }

    [System.Serializable]
    public struct TagData
    {
        public bool isSnappedToScreen;
        public TagType tagType; //The UI display type of the tag
        public string ID; //The ID for the eventCatalog item that created the tag
        public SubTagTypes objectStatus;
        public float tagPriority; //The priority that the display tagType will take when justified
        public string objectToTagID; //a unique string ID that the taggingController will find, create or associate this tag with
        public SerializableVector3 objectPosition;
        public string primaryText;
        public int messsageObjectRef;
        public string eventRef;
    }
}
