/*
 * Lets players rebind Input System actions interactively and stores the overrides in PlayerPrefs
 * under action map, action name and binding index. A shared static InputManager is created lazily,
 * and Awake applies saved overrides for each rebind row's action. StartRebind hands off to
 * DoRebind. On completion DoRebind chains through composite parts, records the action in
 * actionsChanged and marks the settings as modified. SaveBindingOverride writes the recorded
 * actions and then clears the list.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public class RebindController : MonoBehaviour
{
    /// <summary>
    /// Static, so all instances and the static LoadBindingOverride share one InputManager.
    /// </summary>
    public static InputManager inputManager;
    public List<RebindUIObject> rebindObjects;
    public PersistantController persistantController;
    /// <summary>
    /// An action is added once per completed rebind or reset, so it can appear more than once.
    /// </summary>
    public List<InputAction> actionsChanged;

    #region Events

    public static event System.Action rebindComplete;

    public static event System.Action rebindCanceled;

    public static event System.Action<InputAction, int> rebindStarted;

    #endregion

    #region
    private void Awake()
    {
        if(inputManager == null)
        {
            inputManager = new InputManager();
        }

        // The saved rebindings apply from the start, before the settings' rows are ever shown.
        for (int i = 0; i < rebindObjects.Count; i++)
        {
            LoadBindingOverride(rebindObjects[i].actionName);
        }
    }

    public void StartRebind(string actionName, int bindingIndex, TextMeshProUGUI statusText, bool excludeMouse)
    {
        InputAction action = inputManager.asset.FindAction(actionName);
        if(action == null || action.bindings.Count <= bindingIndex)
        {
            Debug.Log("Couldn't find action or binding");
            return;
        }

        // A composite is rebound part by part, from its first part, when the following binding is
        // part of the composite. Otherwise the call does nothing.
        if (action.bindings[bindingIndex].isComposite)
        {
            int i = bindingIndex + 1;
            if(i < action.bindings.Count)
            {
                if (action.bindings[i].isPartOfComposite)
                {
                    DoRebind(action, i, statusText, true, excludeMouse);
                }
            }
        }
        else
        {
            // If the binding isn't a composite, just rebind the binding
            DoRebind(action, bindingIndex, statusText, false, excludeMouse);
        }
    }

    private void DoRebind(InputAction actionToRebind, int bindingIndex, TextMeshProUGUI statusText, bool allCompositeParts, bool excludeMouse)
    {
        if(actionToRebind == null || bindingIndex < 0)
        {
            return;
        }
        statusText.text = "Press a " + actionToRebind.expectedControlType;

        // The Input System will not run an interactive rebind on an enabled action, so it is
        // disabled until the operation completes or is cancelled.
        actionToRebind.Disable();

        var rebindingOperation = actionToRebind.PerformInteractiveRebinding(bindingIndex);

        // For a composite, each completed part starts the next part's rebind before recording, so
        // a four-part composite adds the action to actionsChanged four times and raises
        // rebindComplete four times.
        rebindingOperation.OnComplete(operation =>
        {
            actionToRebind.Enable();
            operation.Dispose();

            if (allCompositeParts)
            {
                var nextBindingIndex = bindingIndex + 1;
                if(nextBindingIndex < actionToRebind.bindings.Count)
                {
                    if (actionToRebind.bindings[nextBindingIndex].isPartOfComposite)
                    {
                        DoRebind(actionToRebind, nextBindingIndex, statusText, allCompositeParts, excludeMouse);
                    }
                }
            }

            AddActionToChangedActions(actionToRebind);

            rebindComplete?.Invoke();
        });

        // Cancelling with Escape stops the chain at the current part and records nothing.
        rebindingOperation.OnCancel(operation =>
        {
            actionToRebind.Enable();
            operation.Dispose();

            rebindCanceled?.Invoke();
        });

        rebindingOperation.WithCancelingThrough("<Keyboard>/escape");
        // Gamepad and joystick input is ignored, so only keyboard, plus mouse unless excludeMouse
        // is set, can be bound.
        rebindingOperation.WithControlsExcluding("Gamepad");
        rebindingOperation.WithControlsExcluding("Joystick");

        if (excludeMouse)
        {
            rebindingOperation.WithControlsExcluding("Mouse");
        }

        rebindStarted?.Invoke(actionToRebind, bindingIndex);
        rebindingOperation.Start();
    }

    public string GetBindingName(string actionName, int bindingIndex)
    {
        if(inputManager == null)
        {
            inputManager = new InputManager();
        }

        InputAction action = null;

        // Looks first for an action with this name among the changed ones, falling back to the
        // asset lookup.
        if(actionsChanged.Count > 0)
        {
            action = actionsChanged.Where(x => x.name == actionName).FirstOrDefault();
        }

        if(action == null)
        {
            action = inputManager.asset.FindAction(actionName);
        }

        return action.GetBindingDisplayString(bindingIndex);
    }

    public void AddActionToChangedActions(InputAction action)
    {
        persistantController.settingsManager.SetKeyBindingsModified(true);

        actionsChanged.Add(action);
    }

    public void SaveBindingOverride()
    {
        for (int i = 0; i < actionsChanged.Count; i++)
        {
            for (int j = 0; j < actionsChanged[i].bindings.Count; j++)
            {
                // The key is the map's string form, the action name and the binding index, e.g.
                // binding 2 of Move ends in Move2; LoadBindingOverride reads the same keys.
                PlayerPrefs.SetString(actionsChanged[i].actionMap + actionsChanged[i].name + j, actionsChanged[i].bindings[j].overridePath);
            }
        }

        // Clearing afterwards means a later save writes nothing until new changes are recorded.
        ClearTempKeyBindings();
    }

    public void ClearTempKeyBindings()
    {
        actionsChanged.Clear();
    }

    /// <summary>
    /// Writes the action's current override paths into PlayerPrefs under the same keys
    /// SaveBindingOverride uses.
    /// </summary>
    public void ResetKeyBindingsToDefault(InputAction action)
    {
        for(int i = 0; i < action.bindings.Count; i++)
        {
            PlayerPrefs.SetString(action.actionMap + action.name + i, action.bindings[i].overridePath);
        }
    }

    public static void LoadBindingOverride(string actionName)
    {
        if (inputManager == null)
        {
            inputManager = new InputManager();
        }

        InputAction action = inputManager.asset.FindAction(actionName);

        for(int i = 0; i < action.bindings.Count; i++)
        {
            // Only non-empty saved paths are applied, so a binding with nothing stored keeps its
            // default.
            if(!string.IsNullOrEmpty(PlayerPrefs.GetString(action.actionMap + action.name + i)))
            {
                action.ApplyBindingOverride(i, PlayerPrefs.GetString(action.actionMap + action.name + i));
            }
        }
    }

    public void ResetBinding(string actionName, int bindingIndex)
    {
        InputAction action = inputManager.asset.FindAction(actionName);
        if (action == null || action.bindings.Count <= bindingIndex)
        {
            Debug.Log("Could not find action or binding");
            return;
        }

        if (action.bindings[bindingIndex].isComposite)
        {
            // Removes overrides from the composite at bindingIndex and each of its parts.
            var i = bindingIndex;
            // Starts at the composite itself and continues through its parts, stopping at the
            // first binding that is not a part. E.g. a composite at 1 with parts 2 to 5 clears 1
            // to 5.
            while (i < action.bindings.Count && (i == bindingIndex || action.bindings[i].isPartOfComposite))
            {
                action.RemoveBindingOverride(i);
                i++;
            }
        }
        else
        {
            action.RemoveBindingOverride(bindingIndex);
        }

        // The reset is only recorded here; it reaches PlayerPrefs when SaveBindingOverride runs.
        actionsChanged.Add(action);
        persistantController.settingsManager.SetKeyBindingsModified(true);
    }

    /// <summary>
    /// Each row resets its own binding through its ResetBinding.
    /// </summary>
    public void ResetAllBindings()
    {
        for(int i = 0; i < rebindObjects.Count; i++)
        {
            rebindObjects[i].ResetBinding();
        }
    }
    #endregion
}
