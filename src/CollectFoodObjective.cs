/*
 * Injects foodToTriggerAmount into the activation message text and watches the resource list; the
 * threshold actually checked is resourceCapacity from ResourceCollectionEvent.
 */
using UnityEngine;

public class CollectFoodObjective : ResourceCollectionEvent
{
    public int foodToTriggerAmount;

    /// <summary>
    /// Does not call base.ActivateEvent, so no objective tasks are entered here.
    /// </summary>
    public override void ActivateEvent()
    {
        eventActivateMessage.messageBodyTextValuesForInjection = new string[1] { foodToTriggerAmount.ToString() };
        SceneReferenceController.SR.resourceController.allResources.CollectionChanged += ResourceObjectiveCheck;
    }
    public override void ActivateOutcome()
    {
        SceneReferenceController.SR.menuController.menuControllerMessagingSystem.RecieveMessage(objectiveSuccessOutcomeMessage);

        base.ActivateOutcome();
    }
}
