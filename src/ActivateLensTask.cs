/*
 * Waits for the lens chosen in lensToCheckfor to be switched on. TaskEnter completes at once if
 * that lens is already active; otherwise it attaches LensActivated to that lens's event on the
 * lens controller. TaskComplete detaches from the event picked by the same field, so
 * lensToCheckfor must stay unchanged between entering and completing, or the handler stays
 * attached to the first event.
 */
using UnityEngine;

public class ActivateLensTask : EventTaskBase
{
    public LensController.Lenses lensToCheckfor;
    public override void TaskEnter()
    {
        // A lens value outside these four cases neither completes nor subscribes, so the task then
        // waits with no way to finish from here.
        switch (lensToCheckfor)
        {
            case LensController.Lenses.o2:
                if (SceneReferenceController.SR.lensController.o2LensActive)
                {
                    TaskComplete();
                    return;
                }
                SceneReferenceController.SR.lensController.O2LensEventHandler += LensActivated;
                break;
            case LensController.Lenses.power:
                if (SceneReferenceController.SR.lensController.powerLensActive)
                {
                    TaskComplete();
                    return;
                }
                SceneReferenceController.SR.lensController.PowerLensEventHandler += LensActivated;
                break;
            case LensController.Lenses.resource:
                if (SceneReferenceController.SR.lensController.resourceLensActive)
                {
                    TaskComplete();
                    return;
                }
                SceneReferenceController.SR.lensController.ResourceLensEventHandler += LensActivated;
                break;
            case LensController.Lenses.crew:
                if (SceneReferenceController.SR.lensController.crewLensActive)
                {
                    TaskComplete();
                    return;
                }
                SceneReferenceController.SR.lensController.CrewLensEventHandler += LensActivated;
                break;
        }
    }

    /// <summary>
    /// The event reports the lens's new state; a false value (lens switched off) is ignored and the
    /// task keeps waiting.
    /// </summary>
    void LensActivated(object o, bool value)
    {
        if (!value)
        {
            return;
        }
        TaskComplete();
    }

    public override void TaskComplete()
    {
        // The base completion runs before the handler is removed, on both the immediate path from
        // TaskEnter and the event path.
        base.TaskComplete();
        switch (lensToCheckfor)
        {
            case LensController.Lenses.o2:
                SceneReferenceController.SR.lensController.O2LensEventHandler -= LensActivated;
                break;
            case LensController.Lenses.power:
                SceneReferenceController.SR.lensController.PowerLensEventHandler -= LensActivated;
                break;
            case LensController.Lenses.resource:
                SceneReferenceController.SR.lensController.ResourceLensEventHandler -= LensActivated;
                break;
            case LensController.Lenses.crew:
                SceneReferenceController.SR.lensController.CrewLensEventHandler -= LensActivated;
                break;
        }
    }
}
