// Stand-in for UnityEngine.GameObject: active state, tag, layer, components, find by tag, CreatePrimitive.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Imitates GameObject by keeping its own component list with the Transform always first. It
    /// walks the parent chain for active state and component searches, and hands creation,
    /// registration and hierarchy sync to EngineCore.
    /// </summary>
    public enum PrimitiveType
    {
        Sphere = 0,
        Capsule = 1,
        Cylinder = 2,
        Cube = 3,
        Plane = 4,
        Quad = 5
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAssetRoot;
        internal int m_Scene;
        string m_Tag = "Untagged";
        int m_Layer;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            Init(name, false);
        }

        internal GameObject(string name, bool rectTransform)
        {
            Init(name, rectTransform);
        }

        void Init(string name, bool rectTransform)
        {
            m_Name = name;
            m_Transform = rectTransform ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_IsAssetRoot = EngineCore.AssetDepth > 0;
            m_Scene = SceneManager.SceneHandleForNewObjects;
            EngineCore.RegisterGameObject(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_ActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform t = m_Transform;
                while ((object)t != null)
                {
                    GameObject g = t.m_GameObject;
                    if (!g.m_ActiveSelf || g.m_IsAssetRoot || g.m_Destroyed)
                        return false;
                    t = t.m_Parent;
                }
                return true;
            }
        }

        /// <summary>Active in its prefab: it and its parents are active, the asset root counted as a scene root.</summary>
        internal bool ActiveInPrefab
        {
            get
            {
                for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
                {
                    if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_Destroyed)
                        return false;
                }
                return true;
            }
        }

        /// <summary>True for prefab objects the host built as assets (not in a scene, no lifecycle).</summary>
        internal bool IsAsset
        {
            get
            {
                Transform t = m_Transform;
                while ((object)t.m_Parent != null)
                    t = t.m_Parent;
                return t.m_GameObject.m_IsAssetRoot;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed)
                return;
            m_ActiveSelf = value;
            EngineCore.SyncHierarchy(this);
        }

        public string tag
        {
            get { return m_Tag; }
            // Any tag string is kept here, with null or empty becoming "Untagged", while Unity
            // gives an error for a tag that is not defined in the project.
            set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        public bool CompareTag(string tag)
        {
            // This stub does a plain string comparison; Unity reports an error when the tag is not
            // defined.
            return m_Tag == tag;
        }

        public int layer
        {
            get { return m_Layer; }
            // Any int is stored here, while Unity accepts only layers 0 to 31.
            set { m_Layer = value; }
        }

        // ---------------------------------------------------------------- components

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a non-abstract Component type.");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                {
                    ReplaceTransform(new RectTransform());
                    return m_Transform;
                }
                return null;
            }
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type named by each RequireComponent is added here; Unity adds
                // every type it names.
                AddRequired(require.m_Type0);
            }
            Component component = EngineCore.CreateComponentInstance(componentType);
            AttachComponent(component);
            EngineCore.OnComponentAdded(component);
            return component;
        }

        void AddRequired(Type type)
        {
            if (type == null || GetComponent(type) != null)
                return;
            AddComponent(type);
        }

        internal void AttachComponent(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
            component.OnAddedToGameObject();
        }

        void ReplaceTransform(Transform replacement)
        {
            Transform old = m_Transform;
            replacement.m_GameObject = this;
            replacement.CopyLocalFrom(old);
            replacement.m_Parent = old.m_Parent;
            if ((object)old.m_Parent != null)
            {
                int index = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[index] = replacement;
            }
            replacement.m_Children.AddRange(old.m_Children);
            foreach (Transform child in replacement.m_Children)
                child.m_Parent = replacement;
            old.m_Children.Clear();
            old.m_Parent = null;
            m_Components[0] = replacement;
            m_Transform = replacement;
            old.m_Destroyed = true;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T found)
                    return found;
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T found)
                    list.Add(found);
            }
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, list, includeInactive, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> list = new List<T>();
            CollectInChildren(this, list, includeInactive, false);
            return list.ToArray();
        }

        static bool CollectInChildren<T>(GameObject go, List<T> results, bool includeInactive, bool firstOnly)
        {
            // A prefab's objects are searched as if it were in a scene (their own active states count).
            if (!includeInactive && !(go.activeInHierarchy || go.IsAsset && go.ActiveInPrefab))
                return false;
            foreach (Component c in go.m_Components)
            {
                if (c is T found)
                {
                    results.Add(found);
                    if (firstOnly)
                        return true;
                }
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (CollectInChildren(child.m_GameObject, results, includeInactive, firstOnly) && firstOnly)
                    return true;
            }
            return false;
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = m_Transform; (object)t != null; t = t.m_Parent)
            {
                GameObject g = t.m_GameObject;
                if (!includeInactive && !g.activeInHierarchy)
                    continue;
                foreach (Component c in g.m_Components)
                {
                    if (c is T found)
                        return found;
                }
            }
            return default(T);
        }

        // ---------------------------------------------------------------- static finders

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in EngineCore.LiveGameObjects())
            {
                // A tag that is not defined simply gives an empty array here, while Unity throws.
                if (go.m_Tag == tag && go.activeInHierarchy)
                    list.Add(go);
            }
            return list.ToArray();
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            EngineCore.BeginDefer();
            try
            {
                // Only the components are added here, with no mesh or material assigned as Unity
                // does, and a type not found in this assembly is skipped.
                go.AddComponentByName("UnityEngine.MeshFilter");
                go.AddComponentByName("UnityEngine.MeshRenderer");
                switch (type)
                {
                    case PrimitiveType.Sphere:
                        go.AddComponentByName("UnityEngine.SphereCollider");
                        break;
                    case PrimitiveType.Capsule:
                    case PrimitiveType.Cylinder:
                        go.AddComponentByName("UnityEngine.CapsuleCollider");
                        break;
                    case PrimitiveType.Cube:
                        go.AddComponentByName("UnityEngine.BoxCollider");
                        break;
                    default:
                        go.AddComponentByName("UnityEngine.MeshCollider");
                        break;
                }
            }
            finally
            {
                EngineCore.EndDefer();
            }
            return go;
        }

        void AddComponentByName(string typeName)
        {
            Type t = typeof(GameObject).Assembly.GetType(typeName);
            if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
                AddComponent(t);
        }
    }
}
