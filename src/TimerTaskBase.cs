using UnityEngine;

/// <summary>
/// Completes when its time runs out without failing. EventManager counts currentElapasedDuration up
/// once a second until targetDuration; a day count, when set, gives the duration in game days.
/// </summary>
public class TimerTaskBase : EventTaskBase
{
    public bool taskFailed;
    public int currentElapasedDuration;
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
