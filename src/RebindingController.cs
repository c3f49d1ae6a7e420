/*
 * Runs one interactive rebind at a time for an action from its own InputManager, choosing console
 * or PC rules from VersionController.VC. The console path excludes mouse, keyboard and the gamepad
 * Start button. The PC path rebinds binding index 1, names Mouse and Keyboard binding groups,
 * excludes the gamepad Start button and can be cancelled with Escape. Both paths wait 0.2 seconds
 * after a match for a better one before finishing. RebindingCompleted then disposes the operation
 * and re-enables the action.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class RebindingController : MonoBehaviour
{
    [Header("General References")]
    public InputManager inputManager;
    private InputActionRebindingExtensions.RebindingOperation rebindingOperation;
    private InputAction actionBeingRebinded;
    private InputActionReference actionBeingRebindedReference;

    public void Start()
    {
        // A new instance, separate from RebindController's static one, so rebinds made here only
        // affect this object's actions.
        inputManager = new InputManager();
    }

    private void StartRebinding(InputAction currentInputAction)
    {
        actionBeingRebinded = currentInputAction;

        if(VersionController.VC.isConsoleVersion)
        {
            StartRebindingConsole();
            return;
        }

        StartRebindingPC();
    }

    /// <summary>
    /// On PC this runs for both completion and cancel; the action is enabled only if it is still
    /// disabled.
    /// </summary>
    private void RebindingCompleted()
    {
        rebindingOperation.Dispose();

        if (!actionBeingRebinded.enabled)
        {
            Debug.Log("Key binding is = " + actionBeingRebinded.bindings[1].ToString());
            actionBeingRebinded.Enable();
        }
    }

    /// <summary>
    /// Rebinds the RotateAntiClockwise action of PlayerControls.
    /// </summary>
    public void RebindR()
    {
        StartRebinding(inputManager.PlayerControls.RotateAntiClockwise);
    }

    public void RebindW()
    {

    }

    public void StartRebindingConsole()
    {
        actionBeingRebinded.Disable();

        rebindingOperation = actionBeingRebinded.PerformInteractiveRebinding()
            .WithControlsExcluding("Mouse")
            .WithControlsExcluding("Keyboard")
            .WithControlsExcluding("<Gamepad>/Start")
            .OnMatchWaitForAnother(0.2f)
            .OnComplete(operation => {RebindingCompleted();})
            ;

        rebindingOperation.Start();
    }

    public void StartRebindingPC()
    {
        actionBeingRebinded.Disable();
        Debug.Log("Key to Rebind = " + actionBeingRebinded.bindings[1].ToString());

        rebindingOperation = actionBeingRebinded.PerformInteractiveRebinding(1)
            .WithCancelingThrough("<Keyboard>/escape")
            .WithBindingGroup("Mouse")
            .WithBindingGroup("Keyboard")
            .WithControlsExcluding("<Gamepad>/Start")
            .OnMatchWaitForAnother(0.2f)
            .OnComplete(operation => { RebindingCompleted(); })
            .OnCancel(operation => { RebindingCompleted(); })
            .Start()
            ;
    }

}
