// Stand-in for UnityEngine.InputSystem setup: InputActionSetupExtensions (AddActionMap/AddAction/AddBinding/AddCompositeBinding) and the .inputactions JSON reader behind InputActionAsset.FromJson.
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

        public struct BindingSyntax
        {
            private readonly InputAction m_Action;
            private readonly int m_BindingIndex;

            internal BindingSyntax(InputAction action, int bindingIndex)
            {
                m_Action = action;
                m_BindingIndex = bindingIndex;
            }

            public BindingSyntax WithName(string name)
            {
                InputBinding binding = m_Action.bindingList[m_BindingIndex];
                binding.name = name;
                m_Action.bindingList[m_BindingIndex] = binding;
                return this;
            }

            public BindingSyntax WithGroup(string group)
            {
                InputBinding binding = m_Action.bindingList[m_BindingIndex];
                binding.groups = string.IsNullOrEmpty(binding.groups) ? group : binding.groups + ";" + group;
                m_Action.bindingList[m_BindingIndex] = binding;
                return this;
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

            public int bindingIndex { get { return m_BindingIndex; } }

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

    /// <summary>Reads the JSON layout of an .inputactions file: { name, maps: [ { name, id, actions: [...],
    /// bindings: [...] } ] }, bindings naming their action.</summary>
    internal static class InputActionJson
    {
        public static void Load(InputActionAsset asset, string json)
        {
            JObject root = JObject.Parse(json);
            string assetName = (string)root["name"];
            if (!string.IsNullOrEmpty(assetName))
            {
                asset.name = assetName;
            }
            JArray maps = root["maps"] as JArray;
            if (maps == null)
            {
                return;
            }
            foreach (JToken mapToken in maps)
            {
                InputActionMap map = asset.AddActionMap((string)mapToken["name"]);
                Guid mapId;
                if (Guid.TryParse((string)mapToken["id"], out mapId))
                {
                    map.id = mapId;
                }

                JArray actions = mapToken["actions"] as JArray;
                if (actions != null)
                {
                    foreach (JToken actionToken in actions)
                    {
                        InputActionType type;
                        if (!Enum.TryParse((string)actionToken["type"] ?? "Value", true, out type))
                        {
                            type = InputActionType.Value;
                        }
                        InputAction action = map.AddAction((string)actionToken["name"], type,
                            interactions: NullIfEmpty((string)actionToken["interactions"]),
                            processors: NullIfEmpty((string)actionToken["processors"]),
                            expectedControlLayout: NullIfEmpty((string)actionToken["expectedControlType"]));
                        Guid actionId;
                        if (Guid.TryParse((string)actionToken["id"], out actionId))
                        {
                            action.id = actionId;
                        }
                    }
                }

                JArray bindings = mapToken["bindings"] as JArray;
                if (bindings == null)
                {
                    continue;
                }
                foreach (JToken bindingToken in bindings)
                {
                    InputAction action = map.FindAction((string)bindingToken["action"] ?? string.Empty);
                    if (action == null)
                    {
                        continue;
                    }
                    InputBinding binding = new InputBinding(
                        (string)bindingToken["path"],
                        action.name,
                        NullIfEmpty((string)bindingToken["groups"]),
                        NullIfEmpty((string)bindingToken["processors"]),
                        NullIfEmpty((string)bindingToken["interactions"]),
                        NullIfEmpty((string)bindingToken["name"]));
                    binding.isComposite = (bool?)bindingToken["isComposite"] ?? false;
                    binding.isPartOfComposite = (bool?)bindingToken["isPartOfComposite"] ?? false;
                    action.AddBindingInternal(binding);
                }
            }
        }

        private static string NullIfEmpty(string text)
        {
            return string.IsNullOrEmpty(text) ? null : text;
        }
    }
}
