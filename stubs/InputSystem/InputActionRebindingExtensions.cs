// Stand-in for UnityEngine.InputSystem.InputActionRebindingExtensions: binding overrides, display strings and interactive rebinding (the host's next press is the new binding).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.InputSystem
{
    public static class InputActionRebindingExtensions
    {
        public static void ApplyBindingOverride(this InputAction action, int bindingIndex, string path)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            List<InputBinding> bindings = action.bindingList;
            if (bindingIndex < 0 || bindingIndex >= bindings.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(bindingIndex),
                    "Binding index " + bindingIndex + " is out of range for action '" + action + "' with " + bindings.Count + " bindings");
            }
            InputBinding binding = bindings[bindingIndex];
            binding.overridePath = path;
            bindings[bindingIndex] = binding;
            action.Evaluate();
        }

        public static void RemoveBindingOverride(this InputAction action, int bindingIndex)
        {
            ApplyBindingOverride(action, bindingIndex, null);
        }

        /// <summary>A readable name of the control a binding refers to ("W", "Space", "LMB"); for a
        /// composite, its parts joined with "/".</summary>
        public static string GetBindingDisplayString(this InputAction action, int bindingIndex)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            List<InputBinding> bindings = action.bindingList;
            if (bindingIndex < 0 || bindingIndex >= bindings.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(bindingIndex));
            }
            if (!bindings[bindingIndex].isComposite)
            {
                return ControlDisplayName(bindings[bindingIndex].effectivePath);
            }
            StringBuilder text = new StringBuilder();
            for (int i = bindingIndex + 1; i < bindings.Count && bindings[i].isPartOfComposite; i++)
            {
                string part = ControlDisplayName(bindings[i].effectivePath);
                if (part.Length == 0)
                {
                    continue;
                }
                if (text.Length > 0)
                {
                    text.Append('/');
                }
                text.Append(part);
            }
            return text.ToString();
        }

        private static readonly Dictionary<string, string> s_ShortNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "leftButton", "LMB" }, { "rightButton", "RMB" }, { "middleButton", "MMB" },
            { "backquote", "`" }, { "quote", "'" }, { "semicolon", ";" }, { "comma", "," }, { "period", "." },
            { "slash", "/" }, { "backslash", "\\" }, { "leftBracket", "[" }, { "rightBracket", "]" },
            { "minus", "-" }, { "equals", "=" }, { "escape", "Esc" },
        };

        internal static string ControlDisplayName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }
            int slash = path.LastIndexOf('/');
            string control = slash >= 0 ? path.Substring(slash + 1) : path;
            string shortName;
            if (s_ShortNames.TryGetValue(control, out shortName))
            {
                return shortName;
            }
            if (control.Length == 1)
            {
                return control.ToUpperInvariant();
            }
            // "leftShift" -> "Left Shift", "numpad1" -> "Numpad 1".
            StringBuilder words = new StringBuilder();
            for (int i = 0; i < control.Length; i++)
            {
                char c = control[i];
                if (i == 0)
                {
                    words.Append(char.ToUpperInvariant(c));
                    continue;
                }
                char previous = control[i - 1];
                if ((char.IsUpper(c) && !char.IsUpper(previous)) || (char.IsDigit(c) && !char.IsDigit(previous)))
                {
                    words.Append(' ');
                }
                words.Append(c);
            }
            return words.ToString();
        }

        public static RebindingOperation PerformInteractiveRebinding(this InputAction action, int bindingIndex = -1)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            RebindingOperation operation = new RebindingOperation().WithAction(action);
            if (bindingIndex >= 0)
            {
                operation.WithTargetBinding(bindingIndex);
            }
            return operation;
        }

        /// <summary>
        /// Waits, once started, for the host to press a control (<see cref="InputSystemHost.Press"/>):
        /// the canceling control cancels, excluded controls are ignored, any other becomes the
        /// override path of the target binding and completes the operation.
        /// </summary>
        public sealed class RebindingOperation : IDisposable
        {
            private InputAction m_Action;
            private int m_TargetBindingIndex = -1;
            private string m_BindingGroup;
            private readonly List<string> m_ExcludePaths = new List<string>();
            private readonly List<string> m_CancelPaths = new List<string>();
            private float m_WaitSecondsAfterMatch;
            private Action<RebindingOperation> m_OnComplete;
            private Action<RebindingOperation> m_OnCancel;
            private InputControl m_Candidate;
            private double m_CandidateTime;

            public InputControl selectedControl { get; private set; }
            public bool started { get; private set; }
            public bool completed { get; private set; }
            public bool canceled { get; private set; }

            public RebindingOperation WithAction(InputAction action)
            {
                ThrowIfRebindInProgress();
                m_Action = action;
                return this;
            }

            public RebindingOperation WithTargetBinding(int bindingIndex)
            {
                m_TargetBindingIndex = bindingIndex;
                return this;
            }

            public RebindingOperation WithBindingGroup(string group)
            {
                m_BindingGroup = group;
                return this;
            }

            public RebindingOperation WithControlsExcluding(string path)
            {
                ThrowIfRebindInProgress();
                if (!string.IsNullOrEmpty(path))
                {
                    m_ExcludePaths.Add(path);
                }
                return this;
            }

            public RebindingOperation WithCancelingThrough(string binding)
            {
                m_CancelPaths.Add(binding);
                return this;
            }

            public RebindingOperation OnMatchWaitForAnother(float seconds)
            {
                m_WaitSecondsAfterMatch = seconds;
                return this;
            }

            public RebindingOperation OnComplete(Action<RebindingOperation> callback)
            {
                m_OnComplete = callback;
                return this;
            }

            public RebindingOperation OnCancel(Action<RebindingOperation> callback)
            {
                m_OnCancel = callback;
                return this;
            }

            public RebindingOperation Start()
            {
                if (started)
                {
                    return this;
                }
                if (m_Action == null)
                {
                    throw new InvalidOperationException("Must set action to rebind");
                }
                if (m_Action.enabled)
                {
                    throw new InvalidOperationException("Cannot rebind action '" + m_Action + "' while it is enabled");
                }
                started = true;
                completed = false;
                canceled = false;
                InputSystemHost.RegisterRebind(this);
                return this;
            }

            public void Cancel()
            {
                if (!started)
                {
                    return;
                }
                started = false;
                canceled = true;
                InputSystemHost.UnregisterRebind(this);
                m_OnCancel?.Invoke(this);
            }

            public void Dispose()
            {
                started = false;
                InputSystemHost.UnregisterRebind(this);
            }

            private void ThrowIfRebindInProgress()
            {
                if (started)
                {
                    throw new InvalidOperationException("Cannot reconfigure rebinding while operation is in progress");
                }
            }

            /// <summary>
            /// After the angle brackets are dropped, a pattern matches only the same path or a
            /// prefix of it ending at a "/". The Input System's control paths also accept wildcards
            /// such as "*" and usages in braces, and those match nothing in this stub.
            /// </summary>
            private static bool Matches(string pattern, string path)
            {
                string p = InputSystemHost.Normalize(pattern).Replace("<", string.Empty).Replace(">", string.Empty);
                string c = InputSystemHost.Normalize(path).Replace("<", string.Empty).Replace(">", string.Empty);
                return c == p || c.StartsWith(p + "/", StringComparison.Ordinal);
            }

            /// <summary>A control went down while the operation listens.</summary>
            internal void OnControlPressed(string path)
            {
                if (!started)
                {
                    return;
                }
                foreach (string cancel in m_CancelPaths)
                {
                    if (Matches(cancel, path))
                    {
                        Cancel();
                        return;
                    }
                }
                foreach (string exclude in m_ExcludePaths)
                {
                    if (Matches(exclude, path))
                    {
                        return;
                    }
                }
                // A later press replaces the held candidate outright and restarts the wait. The
                // Input System works differently: it scores every candidate seen during the wait
                // and keeps the best one.
                m_Candidate = new InputControl(path);
                m_CandidateTime = Time.realtimeSinceStartup;
                if (m_WaitSecondsAfterMatch <= 0f)
                {
                    Complete();
                }
            }

            /// <summary>Completes a match once the wait for a better one has passed.</summary>
            internal void OnUpdate()
            {
                if (started && m_Candidate != null && Time.realtimeSinceStartup - m_CandidateTime >= m_WaitSecondsAfterMatch)
                {
                    Complete();
                }
            }

            private int ResolveBindingIndex()
            {
                if (m_TargetBindingIndex >= 0)
                {
                    return m_TargetBindingIndex;
                }
                List<InputBinding> bindings = m_Action.bindingList;
                for (int i = 0; i < bindings.Count; i++)
                {
                    InputBinding binding = bindings[i];
                    if (binding.isComposite)
                    {
                        continue;
                    }
                    if (m_BindingGroup == null || InGroup(binding.groups, m_BindingGroup))
                    {
                        return i;
                    }
                }
                return -1;
            }

            private static bool InGroup(string groups, string group)
            {
                if (string.IsNullOrEmpty(groups))
                {
                    return false;
                }
                foreach (string g in groups.Split(';'))
                {
                    if (string.Equals(g.Trim(), group, StringComparison.OrdinalIgnoreCase))
                    {
                        return true;
                    }
                }
                return false;
            }

            private void Complete()
            {
                selectedControl = m_Candidate;
                m_Candidate = null;
                int index = ResolveBindingIndex();
                if (index >= 0)
                {
                    m_Action.ApplyBindingOverride(index, selectedControl.path);
                }
                started = false;
                completed = true;
                InputSystemHost.UnregisterRebind(this);
                m_OnComplete?.Invoke(this);
            }
        }
    }
}
