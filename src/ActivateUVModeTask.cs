using UnityEngine;

public class ActivateUVModeTask : EventTaskBase
{
    public override void TaskEnter()
    {
        // On a fresh start, not a load, the threat manager is set active with 10f.
        if (!isLoaded)
        {
            SceneReferenceController.SR.threatManager.SetStateActive(10f);
        }

        // If UV mode is already on, the task completes here and no toggle handler is added.
        if (SceneReferenceController.SR.threatManager.UVMode)
        {
            TaskComplete();
        }
        else
        {
            SceneReferenceController.SR.threatManager.OnUVModeToggle += UVModeToggled;
        }
        base.TaskEnter();
    }

    public void UVModeToggled(object o, bool value)
    {
        if (value)
        {
            TaskComplete();
        }
    }

    public override void TaskComplete()
    {
        base.TaskComplete();

        SceneReferenceController.SR.threatManager.OnUVModeToggle -= UVModeToggled;
    }
}
