/*
 * Completes once the crew manager reports enough crew with recreation, measured against either the
 * whole crew or recreationForNumberOfCrew.
 */
using UnityEngine;

public class RecreationCrewTask : EventTaskBase
{
    public bool recreationForAllCrew;
    public int recreationForNumberOfCrew; //if for all crew, this variable can be ignored.

    public override void TaskEnter()
    {
        // Overwrites shortDescriptionKey with the localized text filled with
        // recreationForNumberOfCrew. A later entry therefore passes that text, not the original
        // key, to Localize.
        shortDescriptionKey = Assets.SimpleLocalization.LocalizationManager.Localize(shortDescriptionKey, recreationForNumberOfCrew);
        SceneReferenceController.SR.crewManager.RecreationalCrewEventHandler += EventUpdate;
        SceneReferenceController.SR.crewManager.CheckCrewRecreationBuildingIsFullyFunctional();
    }

    public void EventUpdate(object o, int recreationCrewCount)
    {
        if (recreationForAllCrew)
        {
            // Example: with 6 crew, a report of 5 waits, while a report of 6 unsubscribes and then
            // completes.
            if (recreationCrewCount >= SceneReferenceController.SR.crewManager.allCrew.Count)
            {
                SceneReferenceController.SR.crewManager.RecreationalCrewEventHandler -= EventUpdate;
                TaskComplete();
                return;
            }
        }
        else if (recreationCrewCount >= recreationForNumberOfCrew)
        {
            SceneReferenceController.SR.crewManager.RecreationalCrewEventHandler -= EventUpdate;
            TaskComplete();
            return;
        }
    }

    public override void TaskComplete()
    {
        base.TaskComplete();
    }


}
