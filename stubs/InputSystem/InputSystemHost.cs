// Stand-in for UnityEngine.InputSystem.InputSystem (Update) plus InputSystemHost: the host's side of the Input System, setting control states by binding path so bound actions fire.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public static class InputSystem
    {
        /// <summary>Advances time-based behaviour (hold interactions, rebinding waits). Call once a frame.</summary>
        public static void Update()
        {
            InputSystemHost.Update();
        }
    }

    /// <summary>
    /// Host-facing input: controls are named by binding paths such as "&lt;Keyboard&gt;/backquote" or
    /// "&lt;Mouse&gt;/leftButton". Press/Release/SetValue change a control's state; every enabled action
    /// bound to it (directly or through a composite part) then raises started/performed/canceled as the
    /// Input System would, and a started rebinding operation takes the pressed control.
    /// </summary>
    public static class InputSystemHost
    {
        private static readonly Dictionary<string, object> s_Controls = new Dictionary<string, object>();
        private static readonly List<InputAction> s_EnabledActions = new List<InputAction>();
        private static readonly List<InputActionRebindingExtensions.RebindingOperation> s_Rebinds =
            new List<InputActionRebindingExtensions.RebindingOperation>();

        /// <summary>Presses a button control (value 1).</summary>
        public static void Press(string bindingPath)
        {
            SetValue(bindingPath, 1f);
        }

        /// <summary>Releases a control (value 0 / zero vector).</summary>
        public static void Release(string bindingPath)
        {
            SetValue(bindingPath, null);
        }

        /// <summary>Sets a control's value: a float for buttons and axes, a Vector2 for sticks,
        /// pointer position, delta and scroll. Null or zero returns it to rest.</summary>
        public static void SetValue(string bindingPath, object value)
        {
            string key = Normalize(bindingPath);
            bool wasActuated = InputValues.Magnitude(ReadControl(bindingPath)) > 0f;
            if (value == null)
            {
                s_Controls.Remove(key);
            }
            else
            {
                s_Controls[key] = value;
            }

            // An action that a rebinding re-enables on this press does not see the press (it was disabled).
            InputAction[] enabledActions = s_EnabledActions.ToArray();
            if (!wasActuated && InputValues.Magnitude(value) >= InputValues.DefaultPressPoint)
            {
                foreach (InputActionRebindingExtensions.RebindingOperation rebind in s_Rebinds.ToArray())
                {
                    rebind.OnControlPressed(bindingPath);
                }
            }

            foreach (InputAction action in enabledActions)
            {
                if (action.enabled && BindsTo(action, key))
                {
                    action.Evaluate();
                }
            }
        }

        /// <summary>The value the host last set for a control, or null when it is at rest.</summary>
        public static object ReadControl(string bindingPath)
        {
            object value;
            return bindingPath != null && s_Controls.TryGetValue(Normalize(bindingPath), out value) ? value : null;
        }

        /// <summary>Returns every control to rest and forgets enabled actions and rebinding operations (for tests).</summary>
        public static void Reset()
        {
            s_Controls.Clear();
            foreach (InputAction action in s_EnabledActions.ToArray())
            {
                action.Disable();
            }
            s_EnabledActions.Clear();
            s_Rebinds.Clear();
        }

        public static string Normalize(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            string result = path.Trim().ToLowerInvariant();
            // "/Keyboard/space" (a control's own path) is the same control as "<Keyboard>/space".
            if (result.StartsWith("/"))
            {
                int next = result.IndexOf('/', 1);
                result = next > 0 ? "<" + result.Substring(1, next - 1) + ">" + result.Substring(next) : "<" + result.Substring(1) + ">";
            }
            return result;
        }

        internal static void Update()
        {
            foreach (InputAction action in s_EnabledActions.ToArray())
            {
                action.UpdateTime();
            }
            foreach (InputActionRebindingExtensions.RebindingOperation rebind in s_Rebinds.ToArray())
            {
                rebind.OnUpdate();
            }
        }

        internal static void RegisterEnabled(InputAction action)
        {
            if (!s_EnabledActions.Contains(action))
            {
                s_EnabledActions.Add(action);
            }
        }

        internal static void UnregisterEnabled(InputAction action)
        {
            s_EnabledActions.Remove(action);
        }

        internal static void RegisterRebind(InputActionRebindingExtensions.RebindingOperation operation)
        {
            if (!s_Rebinds.Contains(operation))
            {
                s_Rebinds.Add(operation);
            }
        }

        internal static void UnregisterRebind(InputActionRebindingExtensions.RebindingOperation operation)
        {
            s_Rebinds.Remove(operation);
        }

        private static bool BindsTo(InputAction action, string normalizedPath)
        {
            foreach (InputBinding binding in action.bindingList)
            {
                if (!binding.isComposite && Normalize(binding.effectivePath) == normalizedPath)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
