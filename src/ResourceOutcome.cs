/*
 * Grants or charges a resource by the signed outcomeAmount. IsRequirementsMet decides whether the
 * option can be chosen and sets optionAvailabilityText and hasFailedRequirements to match.
 * TriggerOutcome applies the change, picks a localized description by sign and resource, and sets
 * the reward sprite. Food is treated as one pool. The check passes if either food type alone
 * covers the amount, and removal goes through DeductFood instead of a per-type subtraction. Other
 * resources are only checked when the amount is negative.
 */
using Assets.SimpleLocalization;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Event Outcome/Event Outcome: Add Resource")]
public class ResourceOutcome : EventOutcome
{
    public ResourceType resourceType;

    public override bool IsRequirementsMet()
    {
        optionAvailabilityText = LocalizationManager.Localize("_IsSelectableOutcomes");
        // Both flags are reset on every call, so a failure from an earlier check does not stick
        // once the player can afford the option.
        hasFailedRequirements = false;

        // This branch runs for any sign of outcomeAmount. Each food type is tested on its own:
        // with outcomeAmount -20, 20 high-quality or 20 low-quality food passes, but 10 of each
        // fails.
        if (resourceType == ResourceType.LowQualityFood || resourceType == ResourceType.HighQualityFood) //if requirement is food check high qaulity food and low quality food amounts, as long as they have enough of either/both will not fail requirements
        {
            bool hasLowQualityAmount = false;
            int amountAsPositiveInt = outcomeAmount * -1;
            // The one list is cleared and reused for the low-quality check so that each
            // HasRequiredResources call sees a single requirement.
            List<ResourceCapacity> resourceRequirementListHigh = new List<ResourceCapacity>(0);
            ResourceCapacity resourceRequirementHigh = new ResourceCapacity { resourceType = ResourceType.HighQualityFood, amount = amountAsPositiveInt };
            resourceRequirementListHigh.Add(resourceRequirementHigh);
            bool hasHighQualityAmount = SceneReferenceController.SR.resourceController.HasRequiredResources(resourceRequirementListHigh);
            resourceRequirementListHigh.Clear();

            ResourceCapacity resourceRequirementLow = new ResourceCapacity { resourceType = ResourceType.LowQualityFood, amount = amountAsPositiveInt };
            resourceRequirementListHigh.Add(resourceRequirementLow);
            hasLowQualityAmount = SceneReferenceController.SR.resourceController.HasRequiredResources(resourceRequirementListHigh);
            resourceRequirementListHigh.Clear();

            if (hasHighQualityAmount || hasLowQualityAmount)
            {
                return true;
            }
            else
            {
                optionAvailabilityText = LocalizationManager.Localize("_FailedRequirementInsufficientResourcesText");
                hasFailedRequirements = true;
                return false;
            }
        }
        else
        {
            // Gains need no check. Only a deduction is tested against current stock.
            if (outcomeAmount < 0) //if number is negative it will deduct resources, as such it will also check if the player has enough resources to finish the event
            {
                int amountAsPositiveInt = outcomeAmount * -1;
                ResourceCapacity resourceRequirement = new ResourceCapacity { resourceType = resourceType, amount = amountAsPositiveInt };
                List<ResourceCapacity> resourceRequirementList = new List<ResourceCapacity>(0);
                resourceRequirementList.Add(resourceRequirement);

                if(!SceneReferenceController.SR.resourceController.HasRequiredResources(resourceRequirementList))
                {
                    optionAvailabilityText = LocalizationManager.Localize("_FailedRequirementInsufficientResourcesText");
                    hasFailedRequirements = true;
                }
                
                // The result is taken from a second HasRequiredResources call on the same list,
                // not from the check above.
                return SceneReferenceController.SR.resourceController.HasRequiredResources(resourceRequirementList);
            }
            else
            {
                return true;
            }
        }

    }

    public override void TriggerOutcome(string eventName)
    {
        if (resourceType == ResourceType.LowQualityFood || resourceType == ResourceType.HighQualityFood)
        {
            // A food gain goes to the specific type through AddResource, with the enum value cast
            // to int as the resource index. A loss goes to DeductFood with the absolute amount.
            if (outcomeAmount >= 0)
            {
                outcomeDescription = LocalizationManager.Localize("_ResourceAddedFoodReward");
                SceneReferenceController.SR.resourceController.AddResource((int)resourceType, outcomeAmount);
            }
            else
            {
                outcomeDescription = LocalizationManager.Localize("_ResourceRemovedFoodReward");
                SceneReferenceController.SR.resourceController.DeductFood(System.Math.Abs(outcomeAmount));
            }
            // Both food types use the same fixed entry of resourcePrefabs for their sprite.
            defaultSpriteForMissionRewards = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[14].resourceSprite;
        }
        else
        {
            if (outcomeAmount >= 0)
            {
                outcomeDescription = string.Format(LocalizationManager.Localize("_ResourceAddedMissionReward"), resourceType.ToString().ToUpper());
            }
            else
            {
                outcomeDescription = string.Format(LocalizationManager.Localize("_ResourceRemovedMissionReward"), resourceType.ToString().ToUpper());
            }
            // AddResource receives the signed amount, so one call covers both gains and losses for
            // non-food resources.
            SceneReferenceController.SR.resourceController.AddResource((int)resourceType, outcomeAmount);
            // The resource change above is already applied. If the sprite lookup index is out of
            // range, the exception is logged and rethrown rather than swallowed.
            try
            {
                defaultSpriteForMissionRewards = SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.resourcePrefabs[SceneReferenceController.SR.prefabManager.prefabManagerScriptableObject.GetIndex(resourceType, false)].resourceSprite;
            }
            catch (System.IndexOutOfRangeException e)
            {
                Debug.Log("Resource not in prefab list" + e.Data.ToString());
                throw;
            }
        }
    }
}
