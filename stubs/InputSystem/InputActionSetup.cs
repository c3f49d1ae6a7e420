// Stand-in for UnityEngine.InputSystem setup: InputActionSetupExtensions (AddActionMap/AddAction/AddBinding/AddCompositeBinding).
using System;
using Newtonsoft.Json.Linq;

namespace UnityEngine.InputSystem
{
    public static class InputActionSetupExtensions
    {
        public static InputActionMap AddActionMap(this InputActionAsset asset, string name)
        {
            if (asset == null)
            {
                throw new ArgumentNullException(nameof(asset));
            }
            InputActionMap map = new InputActionMap(name);
            asset.AddActionMapInternal(map);
            return map;
        }

        public static InputAction AddAction(this InputActionMap map, string name, InputActionType type = default,
            string binding = null, string interactions = null, string processors = null, string groups = null,
            string expectedControlLayout = null)
        {
            if (map == null)
            {
                throw new ArgumentNullException(nameof(map));
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Action must have name", nameof(name));
            }
            if (map.FindAction(name) != null)
            {
                throw new InvalidOperationException("Cannot add action with duplicate name '" + name + "' to set '" + map.name + "'");
            }
            InputAction action = new InputAction(name, type, null, interactions, processors, expectedControlLayout);
            map.AddActionInternal(action);
            if (!string.IsNullOrEmpty(binding))
            {
                action.AddBinding(binding, groups: groups);
            }
            return action;
        }

        public static BindingSyntax AddBinding(this InputAction action, string path, string interactions = null,
            string processors = null, string groups = null)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            action.AddBindingInternal(new InputBinding(path, action.name, groups, processors, interactions));
            return new BindingSyntax(action, action.bindingList.Count - 1);
        }

        public static CompositeSyntax AddCompositeBinding(this InputAction action, string composite,
            string interactions = null, string processors = null)
        {
            if (action == null)
            {
                throw new ArgumentNullException(nameof(action));
            }
            int open = composite.IndexOf('(');
            InputBinding binding = new InputBinding(composite, action.name, null, processors, interactions,
                open >= 0 ? composite.Substring(0, open) : composite);
            binding.isComposite = true;
            action.AddBindingInternal(binding);
            return new CompositeSyntax(action, action.bindingList.Count - 1);
        }

        /// <summary>
        /// This stub's BindingSyntax only records the action and the binding index. The Input
        /// System's BindingSyntax also offers fluent methods such as WithGroup, WithProcessor and
        /// WithInteraction, and this stub has none of them.
        /// </summary>
        public struct BindingSyntax
        {
            private readonly InputAction m_Action;
            private readonly int m_BindingIndex;

            internal BindingSyntax(InputAction action, int bindingIndex)
            {
                m_Action = action;
                m_BindingIndex = bindingIndex;
            }
        }

        public struct CompositeSyntax
        {
            private readonly InputAction m_Action;
            private readonly int m_BindingIndex;

            internal CompositeSyntax(InputAction action, int bindingIndex)
            {
                m_Action = action;
                m_BindingIndex = bindingIndex;
            }

            /// <summary>Adds a part (e.g. "Up", "&lt;Keyboard&gt;/w") after the composite's other parts.</summary>
            public CompositeSyntax With(string name, string binding, string groups = null, string processors = null)
            {
                InputBinding part = new InputBinding(binding, m_Action.name, groups, processors, null, name);
                part.isPartOfComposite = true;
                int insertAt = m_BindingIndex + 1;
                while (insertAt < m_Action.bindingList.Count && m_Action.bindingList[insertAt].isPartOfComposite)
                {
                    insertAt++;
                }
                m_Action.bindingList.Insert(insertAt, part);
                return this;
            }
        }
    }
}
