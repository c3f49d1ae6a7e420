using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Mining part of a submarine: the relay or the player sets the deposit to mine, and Mine works it
/// until the hold is full or the deposit is gone.
/// </summary>
public class MiningSubmarineModule : MonoBehaviour
{
    public ControllableUnit controllableUnit;

    [Header("Mining")]
    public int maxReourceCapacity;

    [HideInInspector] public bool isActive;
    [HideInInspector] public bool isMining;
    [HideInInspector] public bool isMiningLowestResource;
    [HideInInspector] public bool ableToMineTargetResource = true;
    [HideInInspector] public bool hasPlayerSetResource;
    [HideInInspector] public bool searchingForSpecificResource;

    [HideInInspector] public MiningRelayModule targetMiningRelayModule;
    [HideInInspector] public Resource targetResourceToMine;

    WaitForSeconds mineTickDelay = new WaitForSeconds(1f);

    /// <summary>
    /// Works the target deposit in cycles: each cycle counts the deposit's mine time down a second
    /// at a time, keeping the time left on the deposit so a half-mined cycle resumes there, then
    /// moves the deposit's per-tick amount into the hold. The first cycle starts from
    /// mineTimeRemaining. Mining stops when the hold reaches capacity, the target changes or the
    /// deposit runs out; an emptied deposit is destroyed and the target cleared.
    /// </summary>
    public IEnumerator Mine(float mineTimeRemaining)
    {
        if (isMining)
        {
            yield break;
        }

        isMining = true;
        Resource resource = targetResourceToMine;
        float timeRemaining = mineTimeRemaining;

        while (resource != null && resource == targetResourceToMine && GetHeldAmount(resource.resourceType) < maxReourceCapacity)
        {
            while (timeRemaining > 0)
            {
                yield return mineTickDelay;

                if (resource == null || resource != targetResourceToMine)
                {
                    isMining = false;
                    yield break;
                }

                timeRemaining -= 1f;
                resource.mineTimeRemaining = Mathf.Max(0, Mathf.CeilToInt(timeRemaining));
            }

            int amount = Mathf.Min(resource.resourcePerTick, maxReourceCapacity - GetHeldAmount(resource.resourceType));
            if (!resource.isInfiniteDeposit)
            {
                amount = Mathf.Min(amount, resource.ResourceAmount);
                resource.ResourceAmount -= amount;
            }
            AddToHold(resource, amount);

            resource.mineTimeRemaining = resource.resourceMineTime;
            timeRemaining = resource.resourceMineTime;

            if (!resource.isInfiniteDeposit && resource.ResourceAmount <= 0)
            {
                targetResourceToMine = null;
                SceneReferenceController.SR.resourceManager.DestroyResource(resource);
                break;
            }
        }

        isMining = false;
    }

    int GetHeldAmount(ResourceType resourceType)
    {
        ResourceCapacity held = controllableUnit.allHoldingResources.FirstOrDefault(x => x.resourceType == resourceType);
        return held != null ? held.amount : 0;
    }

    void AddToHold(Resource resource, int amount)
    {
        ResourceCapacity held = controllableUnit.allHoldingResources.FirstOrDefault(x => x.resourceType == resource.resourceType);
        if (held == null)
        {
            held = new ResourceCapacity
            {
                resourceType = resource.resourceType,
                resourceCategory = resource.resourceCategory,
                maxAmount = maxReourceCapacity
            };
            controllableUnit.allHoldingResources.Add(held);
        }
        held.amount += amount;
    }

    /// <summary>
    /// Targets the nearest lit deposit of the resource type with the given index; the target is
    /// left unchanged when there is none.
    /// </summary>
    public void GetResourceTypeToFind(int resourceTypeIndex)
    {
        ResourceType resourceType = (ResourceType)resourceTypeIndex;

        Resource nearest = SceneReferenceController.SR.resourceManager.GetLitResources()
            .Where(x => x != null && x.resourceType == resourceType)
            .OrderBy(x => Vector3.Distance(x.transform.position, transform.position))
            .FirstOrDefault();

        if (nearest != null)
        {
            targetResourceToMine = nearest;
            hasPlayerSetResource = false;
        }
    }
}
