using UnityEngine;

/// <summary>
/// Completes when its time runs out without failing. EventManager counts currentElapasedDuration up
/// once a second until targetDuration; a day count, when set, gives the duration in game days.
/// </summary>
public class TimerTaskBase : EventTaskBase
{
    public bool taskFailed;
    /// <summary>The seconds counted so far, shown as the task's tracked amount.</summary>
    public int currentElapasedDuration
    {
        get { return trackedCurrentAmount; }
        set { trackedCurrentAmount = value; }
    }
    public int targetDuration;
    public int targetNumberOfDays;

    public override void TaskEnter()
    {
        if (targetNumberOfDays > 0)
        {
            targetDuration = (int)(targetNumberOfDays * SceneReferenceController.SR.dayCycleController.lengthOfDayInSeconds);
        }
        trackedRequiredAmount = targetDuration;
        SceneReferenceController.SR.eventManager.AddTimerTask(this);
    }
}
