/*
 * Completes when the crew list reaches populationGoal, checked on entry and after each addition.
 */
using UnityEngine;

public class PopulationTaskBase : EventTaskBase
{
    public int populationGoal;

    public override void TaskEnter()
    {
        // A goal of 0 or below completes at once.
        if (SceneReferenceController.SR.crewManager.allCrew.Count >= populationGoal)
        {
            TaskComplete();
            return;
        }

        SceneReferenceController.SR.crewManager.allCrew.CollectionChanged += PopulationCheck;
    }

    public void PopulationCheck(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
    {
        // Removals carry no NewItems, so a shrinking crew never triggers a check. For example,
        // with a goal of 5 and 4 crew, the task completes when the fifth member is added.
        if (args.NewItems != null)
        {
            if (SceneReferenceController.SR.crewManager.allCrew.Count >= populationGoal)
            {
                TaskComplete();
            }
        }
    }

    public override void TaskComplete()
    {
        base.TaskComplete();
        SceneReferenceController.SR.crewManager.allCrew.CollectionChanged -= PopulationCheck;
    }
}
