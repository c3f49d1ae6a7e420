/*
 * Completes when the crew manager reports a first cloned specialist or generalist, optionally
 * restricted to zero mutation. TaskEnter first reads the crew manager's flags and completes at
 * once when the condition already holds. Otherwise it subscribes EventUpdate to the one matching
 * event for each enabled role, and TaskComplete detaches it from all four events.
 */
using UnityEngine;

public class FirstCloneTask : EventTaskBase
{
    [SerializeField] private bool specialist = false;
    [SerializeField] private bool generalist = false;
    
    [SerializeField] bool requiresZeroMutation = false;

    public override void TaskEnter()
    {
        // With both roles enabled, an already-met specialist condition returns before the
        // generalist is checked. Otherwise an event for either role completes the task.
        if (specialist)
        {
            if (SceneReferenceController.SR.crewManager.hasCloneSpecialist)
            {//if already cloned, need to check if they're mutated or not
                // When zero mutation is required, a cloned specialist that is not zero-mutation
                // falls through to the subscription below.
                if (requiresZeroMutation)
                {
                    if (SceneReferenceController.SR.crewManager.hasClonedZeroMutationSpecialist)
                    {
                        TaskComplete();
                        return;
                    }

                }
                else
                {
                    TaskComplete();
                    return;
                }

            }

            if (requiresZeroMutation) //specifically need 0 mutation
            {
                SceneReferenceController.SR.crewManager.HasClonedZeroMutationSpecialist += EventUpdate;
                
            }
            else
            {
                SceneReferenceController.SR.crewManager.HasClonedSpecialist += EventUpdate;
            }
        }

        if (generalist)
        {
            if (SceneReferenceController.SR.crewManager.hasClonedGeneralist)
            {
                if (requiresZeroMutation) //specifically need 0 mutation
                {

                    if (SceneReferenceController.SR.crewManager.hasClonedZeroMutationGeneralist)
                    {
                        TaskComplete();
                        return;
                    }
                }
                else
                {
                    TaskComplete();
                    return;
                }
            }
            if (requiresZeroMutation) //specifically need 0 mutation
            {
                SceneReferenceController.SR.crewManager.HasClonedZeroMutationGeneralist += EventUpdate;
            }
            else
            {
                SceneReferenceController.SR.crewManager.HasClonedGeneralist += EventUpdate;
            }
        }
    }

    public void EventUpdate(object o, bool value)
    {
        // The event payload is ignored; being raised at all is the signal.
        TaskComplete();
    }

    public override void TaskComplete()
    {
        base.TaskComplete();
        // Removing from all four events covers every mode without tracking which one was
        // subscribed, and removing an absent handler does nothing.
        SceneReferenceController.SR.crewManager.HasClonedSpecialist -= EventUpdate;
        SceneReferenceController.SR.crewManager.HasClonedGeneralist -= EventUpdate;
        SceneReferenceController.SR.crewManager.HasClonedZeroMutationGeneralist -= EventUpdate;
        SceneReferenceController.SR.crewManager.HasClonedZeroMutationSpecialist -= EventUpdate;
    }


}
