// Stand-in for UnityEngine.InputSystem actions: InputAction (+CallbackContext), InputActionMap, InputActionAsset, InputBinding, InputControl (real phases and callbacks from host-set control states).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.InputSystem.Interactions;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button,
        PassThrough
    }

    public enum InputActionPhase
    {
        Disabled,
        Waiting,
        Started,
        Performed,
        Canceled
    }

    /// <summary>A control of a device, named by its binding path (e.g. "&lt;Keyboard&gt;/space").</summary>
    public class InputControl
    {
        internal InputControl(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Holds the binding path the control was read through, such as "&lt;Keyboard&gt;/space";
        /// the Input System's InputControl instead gives the resolved device path, such as
        /// "/Keyboard/space", along with the device, name and value, none of which this stub has.
        /// </summary>
        public string path { get; }

        public override string ToString()
        {
            return path;
        }
    }

    [Serializable]
    public struct InputBinding : IEquatable<InputBinding>
    {
        public string name { get; set; }
        public string path { get; set; }
        public string overridePath { get; set; }
        public string interactions { get; set; }
        public string processors { get; set; }
        public string groups { get; set; }
        public string action { get; set; }
        public bool isComposite { get; set; }
        public bool isPartOfComposite { get; set; }

        public InputBinding(string path, string action = null, string groups = null, string processors = null,
            string interactions = null, string name = null)
        {
            this.path = path;
            this.action = action;
            this.groups = groups;
            this.processors = processors;
            this.interactions = interactions;
            this.name = name;
            overridePath = null;
            isComposite = false;
            isPartOfComposite = false;
        }

        public string effectivePath
        {
            get { return overridePath ?? path; }
        }

        /// <summary>
        /// Compares only the effective path, action and groups. The Input System's
        /// InputBinding.Equals also compares the effective interactions and processors, so in this
        /// stub two bindings that differ only in those count as equal.
        /// </summary>
        public bool Equals(InputBinding other)
        {
            return string.Equals(effectivePath, other.effectivePath, StringComparison.OrdinalIgnoreCase)
                && string.Equals(action, other.action, StringComparison.OrdinalIgnoreCase)
                && string.Equals(groups, other.groups, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return obj is InputBinding other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (effectivePath ?? string.Empty).ToLowerInvariant().GetHashCode();
        }

        public override string ToString()
        {
            string text = string.IsNullOrEmpty(action) ? effectivePath : action + ":" + effectivePath;
            if (!string.IsNullOrEmpty(groups))
            {
                text += "[" + groups + "]";
            }
            return text;
        }
    }

    public class InputAction
    {
        /// <summary>What a callback receives: the action, the phase it is in and the value then.</summary>
        public struct CallbackContext
        {
            private readonly InputAction m_Action;
            private readonly InputActionPhase m_Phase;
            private readonly InputControl m_Control;
            private readonly object m_Value;

            internal CallbackContext(InputAction action, InputActionPhase phase, InputControl control, object value)
            {
                m_Action = action;
                m_Phase = phase;
                m_Control = control;
                m_Value = value;
            }

            public bool started { get { return m_Phase == InputActionPhase.Started; } }
            public bool performed { get { return m_Phase == InputActionPhase.Performed; } }
            public bool canceled { get { return m_Phase == InputActionPhase.Canceled; } }

            public TValue ReadValue<TValue>() where TValue : struct
            {
                return InputValues.Convert<TValue>(m_Value, m_Action);
            }

            public override string ToString()
            {
                return "{ action=" + m_Action + " phase=" + m_Phase + " value=" + m_Value + " }";
            }
        }

        private readonly List<InputBinding> m_Bindings = new List<InputBinding>();
        private InputActionPhase m_Phase = InputActionPhase.Disabled;
        private bool m_Enabled;
        private object m_Value;
        private object m_HostValue;
        private InputControl m_ActiveControl;
        private double m_HoldStartTime;

        public InputAction(string name = null, InputActionType type = default, string binding = null,
            string interactions = null, string processors = null, string expectedControlType = null)
        {
            this.name = name;
            this.type = type;
            this.interactions = interactions;
            this.processors = processors;
            this.expectedControlType = expectedControlType;
            id = Guid.NewGuid();
            if (binding != null)
            {
                m_Bindings.Add(new InputBinding(binding, name));
            }
        }

        public string name { get; private set; }
        public InputActionType type { get; private set; }
        public Guid id { get; internal set; }
        public string expectedControlType { get; set; }
        public string interactions { get; private set; }
        public string processors { get; private set; }
        public InputActionMap actionMap { get; internal set; }

        public ReadOnlyArray<InputBinding> bindings
        {
            get { return new ReadOnlyArray<InputBinding>(m_Bindings.ToArray()); }
        }

        public bool enabled { get { return m_Enabled; } }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable()
        {
            if (m_Enabled)
            {
                return;
            }
            m_Enabled = true;
            m_Phase = InputActionPhase.Waiting;
            m_Value = null;
            InputSystemHost.RegisterEnabled(this);
            // Value actions look at the controls' current state when enabled (initial state check).
            if (type == InputActionType.Value)
            {
                Evaluate();
            }
        }

        public void Disable()
        {
            if (!m_Enabled)
            {
                return;
            }
            if (m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed)
            {
                Fire(InputActionPhase.Canceled, DefaultValue(), m_ActiveControl);
            }
            m_Enabled = false;
            m_Phase = InputActionPhase.Disabled;
            m_Value = null;
            m_ActiveControl = null;
            InputSystemHost.UnregisterEnabled(this);
        }

        public override string ToString()
        {
            string actionName = name ?? "<Unnamed>";
            return actionMap != null ? actionMap.name + "/" + actionName : actionName;
        }

        // ---- setup (used by InputActionMap / the setup extensions / overrides) ----

        internal List<InputBinding> bindingList
        {
            get { return m_Bindings; }
        }

        internal void AddBindingInternal(InputBinding binding)
        {
            if (binding.action == null)
            {
                binding.action = name;
            }
            m_Bindings.Add(binding);
        }

        // ---- evaluation ----

        private object DefaultValue()
        {
            string expected = expectedControlType ?? string.Empty;
            if (expected == "Vector2" || expected == "Stick" || expected == "Dpad")
            {
                return Vector2.zero;
            }
            if (m_Value is Vector2)
            {
                return Vector2.zero;
            }
            return 0f;
        }

        private void Compute(out object value, out float magnitude, out InputControl control)
        {
            value = null;
            magnitude = 0f;
            control = null;

            // Values come from a host-set value and InputSystemHost.ReadControl, not from device
            // state as in the Input System. A non-zero host value acts as one more control named
            // "<Host>/" plus the action name, and a binding replaces it only if its magnitude is
            // strictly greater.
            if (m_HostValue != null)
            {
                float hostMagnitude = InputValues.Magnitude(m_HostValue);
                if (hostMagnitude > 0f)
                {
                    value = m_HostValue;
                    magnitude = hostMagnitude;
                    control = new InputControl("<Host>/" + name);
                }
            }

            for (int i = 0; i < m_Bindings.Count; i++)
            {
                InputBinding binding = m_Bindings[i];
                if (binding.isPartOfComposite)
                {
                    continue;
                }

                object bindingValue;
                InputControl bindingControl;
                if (binding.isComposite)
                {
                    int end = i + 1;
                    while (end < m_Bindings.Count && m_Bindings[end].isPartOfComposite)
                    {
                        end++;
                    }
                    bindingValue = InputValues.Composite(binding.effectivePath, m_Bindings, i + 1, end, out bindingControl);
                }
                else
                {
                    bindingValue = InputSystemHost.ReadControl(binding.effectivePath);
                    bindingControl = bindingValue != null ? new InputControl(binding.effectivePath) : null;
                }

                float bindingMagnitude = InputValues.Magnitude(bindingValue);
                // As the Input System does, the most actuated control drives the action.
                if (bindingMagnitude > magnitude)
                {
                    value = bindingValue;
                    magnitude = bindingMagnitude;
                    control = bindingControl;
                }
            }

            if (value == null)
            {
                value = DefaultValue();
            }
        }

        internal void Evaluate()
        {
            if (!m_Enabled)
            {
                return;
            }

            Compute(out object value, out float magnitude, out InputControl control);
            bool actuated = magnitude > 0f;

            HoldInteraction hold = HoldInteraction.Parse(interactions);
            if (hold != null)
            {
                EvaluateHold(hold, value, magnitude, control);
                m_Value = value;
                return;
            }

            switch (type)
            {
                case InputActionType.Button:
                    if (m_Phase == InputActionPhase.Waiting)
                    {
                        if (actuated)
                        {
                            Fire(InputActionPhase.Started, value, control);
                            if (magnitude >= InputValues.DefaultPressPoint)
                            {
                                Fire(InputActionPhase.Performed, value, control);
                            }
                        }
                    }
                    else if (m_Phase == InputActionPhase.Started)
                    {
                        if (!actuated)
                        {
                            Fire(InputActionPhase.Canceled, value, m_ActiveControl);
                        }
                        else if (magnitude >= InputValues.DefaultPressPoint)
                        {
                            Fire(InputActionPhase.Performed, value, control);
                        }
                    }
                    else if (m_Phase == InputActionPhase.Performed && !actuated)
                    {
                        Fire(InputActionPhase.Canceled, value, m_ActiveControl);
                    }
                    break;

                case InputActionType.Value:
                    if (!actuated)
                    {
                        if (m_Phase == InputActionPhase.Started || m_Phase == InputActionPhase.Performed)
                        {
                            Fire(InputActionPhase.Canceled, value, m_ActiveControl);
                        }
                    }
                    else if (m_Phase == InputActionPhase.Waiting)
                    {
                        Fire(InputActionPhase.Started, value, control);
                        Fire(InputActionPhase.Performed, value, control);
                    }
                    else if (!Equals(value, m_Value))
                    {
                        Fire(InputActionPhase.Performed, value, control);
                    }
                    break;

                case InputActionType.PassThrough:
                    if (!Equals(value, m_Value) && (actuated || m_Value != null))
                    {
                        Fire(InputActionPhase.Performed, value, control ?? m_ActiveControl);
                    }
                    break;
            }
            m_Value = value;
        }

        private void EvaluateHold(HoldInteraction hold, object value, float magnitude, InputControl control)
        {
            bool pressed = magnitude >= hold.pressPoint;
            if (m_Phase == InputActionPhase.Waiting)
            {
                if (pressed)
                {
                    // Holds are timed with Time.realtimeSinceStartup and advance only when
                    // Evaluate or UpdateTime runs, whereas the Input System times holds from input
                    // event timestamps.
                    m_HoldStartTime = Time.realtimeSinceStartup;
                    Fire(InputActionPhase.Started, value, control);
                    CheckHoldTime(hold, value);
                }
            }
            else if (m_Phase == InputActionPhase.Started)
            {
                if (!pressed)
                {
                    Fire(InputActionPhase.Canceled, value, m_ActiveControl);
                }
                else
                {
                    CheckHoldTime(hold, value);
                }
            }
            else if (m_Phase == InputActionPhase.Performed && !pressed)
            {
                Fire(InputActionPhase.Canceled, value, m_ActiveControl);
            }
        }

        private void CheckHoldTime(HoldInteraction hold, object value)
        {
            if (Time.realtimeSinceStartup - m_HoldStartTime >= hold.duration)
            {
                Fire(InputActionPhase.Performed, value, m_ActiveControl);
            }
        }

        /// <summary>Called by <see cref="InputSystem.Update"/> so that time-based interactions advance.</summary>
        internal void UpdateTime()
        {
            if (m_Enabled && m_Phase == InputActionPhase.Started)
            {
                HoldInteraction hold = HoldInteraction.Parse(interactions);
                if (hold != null)
                {
                    CheckHoldTime(hold, m_Value);
                }
            }
        }

        private void Fire(InputActionPhase newPhase, object value, InputControl control)
        {
            m_Phase = newPhase;
            if (control != null)
            {
                m_ActiveControl = control;
            }
            CallbackContext context = new CallbackContext(this, newPhase, control ?? m_ActiveControl, value);
            Action<CallbackContext> callbacks = newPhase == InputActionPhase.Started ? started
                : newPhase == InputActionPhase.Performed ? performed : canceled;
            if (callbacks != null)
            {
                foreach (Delegate callback in callbacks.GetInvocationList())
                {
                    try
                    {
                        ((Action<CallbackContext>)callback)(context);
                    }
                    catch (Exception exception)
                    {
                        // The Input System logs a throwing callback and carries on with the others.
                        Debug.LogError(exception.GetType().Name + " while executing '" + newPhase.ToString().ToLowerInvariant()
                            + "' callbacks of '" + this + "'");
                        Debug.LogException(exception);
                    }
                }
            }
            if (newPhase == InputActionPhase.Canceled)
            {
                m_Phase = m_Enabled ? InputActionPhase.Waiting : InputActionPhase.Disabled;
                m_ActiveControl = null;
            }
        }
    }

    public sealed class InputActionMap : IEnumerable<InputAction>
    {
        private readonly List<InputAction> m_Actions = new List<InputAction>();

        public InputActionMap(string name = null)
        {
            this.name = name;
            id = Guid.NewGuid();
        }

        public string name { get; private set; }
        public Guid id { get; internal set; }
        public InputActionAsset asset { get; internal set; }

        /// <summary>True while any action of the map is enabled.</summary>
        public bool enabled
        {
            get
            {
                foreach (InputAction action in m_Actions)
                {
                    if (action.enabled)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public void Enable()
        {
            foreach (InputAction action in m_Actions)
            {
                action.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputAction action in m_Actions)
            {
                action.Disable();
            }
        }

        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            if (actionNameOrId == null)
            {
                throw new ArgumentNullException(nameof(actionNameOrId));
            }
            string key = actionNameOrId.Trim();
            if (key.StartsWith("{") && key.EndsWith("}"))
            {
                key = key.Substring(1, key.Length - 2);
            }
            foreach (InputAction action in m_Actions)
            {
                if (string.Equals(action.name, key, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(action.id.ToString(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return action;
                }
            }
            if (throwIfNotFound)
            {
                throw new ArgumentException("No action '" + actionNameOrId + "' in '" + this + "'", nameof(actionNameOrId));
            }
            return null;
        }

        public IEnumerator<InputAction> GetEnumerator()
        {
            return m_Actions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void AddActionInternal(InputAction action)
        {
            if (action.actionMap != null)
            {
                throw new InvalidOperationException("Action '" + action + "' already belongs to a map");
            }
            if (enabled)
            {
                throw new InvalidOperationException("Cannot add an action to the enabled map '" + this + "'");
            }
            action.actionMap = this;
            m_Actions.Add(action);
        }

        public override string ToString()
        {
            if (asset != null)
            {
                return asset + ":" + name;
            }
            return string.IsNullOrEmpty(name) ? "<Unnamed Action Map>" : name;
        }
    }

    /// <summary>A set of action maps, built in code (AddActionMap/AddAction/AddBinding) or read from
    /// the .inputactions JSON with <see cref="FromJson"/>.</summary>
    public class InputActionAsset : ScriptableObject, IEnumerable<InputAction>
    {
        private readonly List<InputActionMap> m_ActionMaps = new List<InputActionMap>();

        public void Enable()
        {
            foreach (InputActionMap map in m_ActionMaps)
            {
                map.Enable();
            }
        }

        public void Disable()
        {
            foreach (InputActionMap map in m_ActionMaps)
            {
                map.Disable();
            }
        }

        public InputActionMap FindActionMap(string nameOrId, bool throwIfNotFound = false)
        {
            if (nameOrId == null)
            {
                throw new ArgumentNullException(nameof(nameOrId));
            }
            foreach (InputActionMap map in m_ActionMaps)
            {
                if (string.Equals(map.name, nameOrId, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(map.id.ToString(), nameOrId.Trim('{', '}'), StringComparison.OrdinalIgnoreCase))
                {
                    return map;
                }
            }
            if (throwIfNotFound)
            {
                throw new ArgumentException("Cannot find action map '" + nameOrId + "' in '" + this + "'", nameof(nameOrId));
            }
            return null;
        }

        /// <summary>Finds "Map/Action" or, for a plain name, the first action of that name in any map.</summary>
        public InputAction FindAction(string actionNameOrId, bool throwIfNotFound = false)
        {
            if (actionNameOrId == null)
            {
                throw new ArgumentNullException(nameof(actionNameOrId));
            }
            int slash = actionNameOrId.IndexOf('/');
            if (slash >= 0)
            {
                InputActionMap map = FindActionMap(actionNameOrId.Substring(0, slash));
                InputAction inMap = map != null ? map.FindAction(actionNameOrId.Substring(slash + 1)) : null;
                if (inMap != null)
                {
                    return inMap;
                }
            }
            else
            {
                foreach (InputActionMap map in m_ActionMaps)
                {
                    InputAction action = map.FindAction(actionNameOrId);
                    if (action != null)
                    {
                        return action;
                    }
                }
            }
            if (throwIfNotFound)
            {
                throw new ArgumentException("No action '" + actionNameOrId + "' in '" + this + "'", nameof(actionNameOrId));
            }
            return null;
        }

        public IEnumerator<InputAction> GetEnumerator()
        {
            foreach (InputActionMap map in m_ActionMaps)
            {
                foreach (InputAction action in map)
                {
                    yield return action;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void AddActionMapInternal(InputActionMap map)
        {
            if (map.asset != null)
            {
                throw new InvalidOperationException("Action map '" + map + "' already belongs to an asset");
            }
            if (FindActionMap(map.name ?? string.Empty) != null)
            {
                throw new InvalidOperationException("An action map called '" + map.name + "' already exists in '" + this + "'");
            }
            map.asset = this;
            m_ActionMaps.Add(map);
        }
    }

    /// <summary>
    /// Empty in this stub. The Input System's InputActionReference gives the referenced action
    /// through its action property and can be built with InputActionReference.Create, and neither
    /// exists here.
    /// </summary>
    public class InputActionReference : ScriptableObject
    {
    }

    /// <summary>Value reading and composite evaluation shared by actions and contexts.</summary>
    internal static class InputValues
    {
        /// <summary>
        /// Fixed at 0.5 in this stub. The Input System takes the default press point from
        /// InputSystem.settings.defaultButtonPressPoint, which starts at 0.5 but can be changed.
        /// </summary>
        public const float DefaultPressPoint = 0.5f;

        public static float Magnitude(object value)
        {
            if (value == null)
            {
                return 0f;
            }
            if (value is float f)
            {
                return Math.Abs(f);
            }
            if (value is double d)
            {
                return (float)Math.Abs(d);
            }
            if (value is int i)
            {
                return Math.Abs(i);
            }
            if (value is bool b)
            {
                return b ? 1f : 0f;
            }
            if (value is Vector2 v2)
            {
                return v2.magnitude;
            }
            if (value is Vector3 v3)
            {
                return v3.magnitude;
            }
            return 1f;
        }

        public static TValue Convert<TValue>(object value, InputAction action) where TValue : struct
        {
            if (value == null)
            {
                return default;
            }
            if (value is TValue typed)
            {
                return typed;
            }
            object converted = null;
            if (typeof(TValue) == typeof(float))
            {
                if (value is double d) converted = (float)d;
                else if (value is int i) converted = (float)i;
                else if (value is bool b) converted = b ? 1f : 0f;
            }
            else if (typeof(TValue) == typeof(double) && value is float f)
            {
                converted = (double)f;
            }
            if (converted != null)
            {
                return (TValue)converted;
            }
            throw new InvalidOperationException("Cannot read value of type '" + typeof(TValue).Name + "' from action '"
                + action + "' (value is a '" + value.GetType().Name + "')");
        }

        private static float Part(List<InputBinding> bindings, int start, int end, string partName, ref InputControl control)
        {
            float result = 0f;
            for (int i = start; i < end; i++)
            {
                if (!string.Equals(bindings[i].name, partName, StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                object value = InputSystemHost.ReadControl(bindings[i].effectivePath);
                float magnitude = Magnitude(value);
                if (magnitude > result)
                {
                    result = magnitude;
                    control = new InputControl(bindings[i].effectivePath);
                }
            }
            return result;
        }

        private static string Parameter(string compositePath, string parameter)
        {
            int open = compositePath.IndexOf('(');
            if (open < 0)
            {
                return null;
            }
            string inside = compositePath.Substring(open + 1).TrimEnd(')');
            foreach (string pair in inside.Split(','))
            {
                string[] kv = pair.Split('=');
                if (kv.Length == 2 && string.Equals(kv[0].Trim(), parameter, StringComparison.OrdinalIgnoreCase))
                {
                    return kv[1].Trim();
                }
            }
            return null;
        }

        /// <summary>The value of the composite at bindings[start-1] from its parts bindings[start..end).</summary>
        public static object Composite(string compositePath, List<InputBinding> bindings, int start, int end, out InputControl control)
        {
            control = null;
            string kind = compositePath ?? string.Empty;
            int open = kind.IndexOf('(');
            if (open >= 0)
            {
                kind = kind.Substring(0, open);
            }
            kind = kind.Trim().ToLowerInvariant();

            switch (kind)
            {
                case "2dvector":
                case "dpad":
                {
                    float up = Part(bindings, start, end, "up", ref control);
                    float down = Part(bindings, start, end, "down", ref control);
                    float left = Part(bindings, start, end, "left", ref control);
                    float right = Part(bindings, start, end, "right", ref control);
                    Vector2 vector = new Vector2(right - left, up - down);
                    string mode = Parameter(compositePath, "mode");
                    // Mode 0 (the default, DigitalNormalized) normalises the vector.
                    if ((mode == null || mode == "0") && vector.magnitude > 0f)
                    {
                        vector = vector.normalized;
                    }
                    return vector;
                }
                case "1daxis":
                case "axis":
                {
                    float negative = Part(bindings, start, end, "negative", ref control);
                    float positive = Part(bindings, start, end, "positive", ref control);
                    return positive - negative;
                }
                case "buttonwithonemodifier":
                case "onemodifier":
                {
                    InputControl unused = null;
                    float modifier = Part(bindings, start, end, "modifier", ref unused);
                    float button = Part(bindings, start, end, "button", ref control);
                    if (button == 0f)
                    {
                        button = Part(bindings, start, end, "binding", ref control);
                    }
                    return modifier >= DefaultPressPoint ? button : 0f;
                }
                case "buttonwithtwomodifiers":
                case "twomodifiers":
                {
                    InputControl unused = null;
                    float modifier1 = Part(bindings, start, end, "modifier1", ref unused);
                    float modifier2 = Part(bindings, start, end, "modifier2", ref unused);
                    float button = Part(bindings, start, end, "button", ref control);
                    if (button == 0f)
                    {
                        button = Part(bindings, start, end, "binding", ref control);
                    }
                    return modifier1 >= DefaultPressPoint && modifier2 >= DefaultPressPoint ? button : 0f;
                }
                default:
                {
                    // An unknown composite acts on its strongest part.
                    float strongest = 0f;
                    for (int i = start; i < end; i++)
                    {
                        strongest = Math.Max(strongest, Part(bindings, start, end, bindings[i].name, ref control));
                    }
                    return strongest;
                }
            }
        }

        public static float ParseFloat(string text, float fallback)
        {
            float result;
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : fallback;
        }

        public static string ParameterOf(string text, string name, string parameter)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            foreach (string entry in text.Split(';'))
            {
                string trimmed = entry.Trim();
                int open = trimmed.IndexOf('(');
                string entryName = open >= 0 ? trimmed.Substring(0, open) : trimmed;
                if (string.Equals(entryName.Trim(), name, StringComparison.OrdinalIgnoreCase))
                {
                    return open >= 0 ? Parameter(trimmed, parameter) ?? string.Empty : string.Empty;
                }
            }
            return null;
        }
    }
}

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        private readonly TValue[] m_Array;

        public ReadOnlyArray(TValue[] array)
        {
            m_Array = array;
        }

        public int Count
        {
            get { return m_Array != null ? m_Array.Length : 0; }
        }

        public TValue this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                {
                    throw new ArgumentOutOfRangeException(nameof(index));
                }
                return m_Array[index];
            }
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return m_Array[i];
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
