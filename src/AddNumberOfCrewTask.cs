/*
 * Turns populationGoal into a target relative to entry: with a goal of 3 and 5 crew present, the
 * goal becomes 8 before the base check runs.
 */
using UnityEngine;
using System.Linq;

public class AddNumberOfCrewTask : PopulationTaskBase
{
    public int startingPopulation;
    public override void TaskEnter()
    {
        startingPopulation = SceneReferenceController.SR.crewManager.allCrew.Count<Crew>();
        populationGoal += startingPopulation;
        base.TaskEnter();
    }

    public override void TaskComplete()
    {
        base.TaskComplete();
        SceneReferenceController.SR.crewManager.allCrew.CollectionChanged -= PopulationCheck;
    }
}
