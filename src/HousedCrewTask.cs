/*
 * Completes once the crew manager reports enough housed crew through HousedCrewEventHandler,
 * measured against either the whole crew or houseNumberOfCrew.
 */
using UnityEngine;

public class HousedCrewTask : EventTaskBase
{
    public bool houseAllCrew;
    public int houseNumberOfCrew;

    public override void TaskEnter()
    {
        // The handler is subscribed if someone is unhoused; with everyone housed, or no crew,
        // the task subscribes and checks the current housed count at once.
        for (int i = 0; i < SceneReferenceController.SR.crewManager.allCrew.Count; i++)
        {
            if(SceneReferenceController.SR.crewManager.allCrew[i].crewResidentialRole == null)
            {
                SceneReferenceController.SR.crewManager.HousedCrewEventHandler += EventUpdate;
                return;
            }
        }
        SceneReferenceController.SR.crewManager.HousedCrewEventHandler += EventUpdate;
        SceneReferenceController.SR.crewManager.CheckCrewLivingQuartersIsFullyFunctional();
    }

    public void EventUpdate(object o, int housedCrewCount)
    {
        // With houseAllCrew set, houseNumberOfCrew is ignored and the target is the live crew
        // count, so an empty crew is met by a count of 0.
        if(houseAllCrew)
        {
            if(housedCrewCount >= SceneReferenceController.SR.crewManager.allCrew.Count)
            {
                SceneReferenceController.SR.crewManager.HousedCrewEventHandler -= EventUpdate;
                TaskComplete();
                return;
            }
        }
        else if (housedCrewCount >= houseNumberOfCrew)
        {
            // Example: with houseNumberOfCrew at 3, a report of 2 waits. A report of 3
            // unsubscribes first, so later reports cannot complete the task twice, and then
            // completes.
            SceneReferenceController.SR.crewManager.HousedCrewEventHandler -= EventUpdate;
            TaskComplete();
            return;
        }
    }

    public override void TaskComplete()
    {
        base.TaskComplete();
    }


}
