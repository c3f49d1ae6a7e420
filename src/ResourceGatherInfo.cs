using UnityEngine;

/// <summary>
/// Save record for a unit's gather job, including a tree felling that may be in progress.
/// </summary>
[System.Serializable]
public class ResourceGatherInfo
{
    public ResourceType resourceType;
    public ResourceType currentResourceType;
    public float resourceYield;
    public SerializableVector3 targetResourcePosition;
    public float tendResourceTime;
    public string resourceAnimationName;
    public float reachedResourceDistance;

    public float minColorFloat;
    public float maxColorFloat;

    /// <summary>
    /// The tree is stored as an int and a position, not as a unique ID.
    /// </summary>
    public int treeToRemove;
    public SerializableVector3 treePosition;
    /// <summary>
    /// The fall's start and end rotations and its duration let a falling tree resume its motion
    /// after load.
    /// </summary>
    public bool treeFalling;
    public SerializableVector3 treeStartRotation;
    public SerializableVector3 treeEndRotation;
    public float timeToFall;

    /// <summary>
    /// reachedResourceDistance is not set by the constructor.
    /// </summary>
    public ResourceGatherInfo(ResourceType pResourceTypeEnum, ResourceType pCurrentResourceTypeEnum, float pResourceYield, SerializableVector3 pTargetResourcePosition, float pTendResourceTime, string pResourceAnimName, float pMinColorFloat, float pMaxColorFloat, int pTreeToRemove, SerializableVector3 pTreePosition, bool pTreeFalling, SerializableVector3 pTreeStartRotation, SerializableVector3 pTreeEndRotation, float pTimeToFall)
    {
        this.resourceType = pResourceTypeEnum;
        this.currentResourceType = pCurrentResourceTypeEnum;
        this.resourceYield = pResourceYield;
        this.targetResourcePosition = pTargetResourcePosition;
        this.tendResourceTime = pTendResourceTime;
        this.resourceAnimationName = pResourceAnimName;
        this.minColorFloat = pMinColorFloat;
        this.maxColorFloat = pMaxColorFloat;
        this.treeToRemove = pTreeToRemove;
        this.treePosition = pTreePosition;
        this.treeFalling = pTreeFalling;
        this.treeStartRotation = pTreeStartRotation;
        this.treeEndRotation = pTreeEndRotation;
        this.timeToFall = pTimeToFall;
    }
}
