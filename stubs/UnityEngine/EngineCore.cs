// Stand-in for the engine's player loop: EngineHost (the host's handle), object registry, lifecycle messages by reflection, frame loop, destroy queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>What the host program (example/, tests) uses to play Unity's part.</summary>
    public static class EngineHost
    {
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; set; }

        /// <summary>Runs one frame: Start, FixedUpdate steps, Update, coroutines, Invokes, LateUpdate, end of frame, destroys.</summary>
        public static void Step(float deltaTime)
        {
            EngineCore.Step(deltaTime);
            UnityEngine.InputSystem.InputSystem.Update();
        }

        /// <summary>Wipes every object, scene, registered scene, time and input state.</summary>
        public static void Reset()
        {
            EngineCore.Reset();
            UnityEngine.InputSystem.InputSystemHost.Reset();
        }

        /// <summary>Creates a prefab root: it and everything under it stay out of the scene and get no lifecycle
        /// calls until instantiated.</summary>
        public static GameObject CreatePrefab(string name)
        {
            EngineCore.AssetDepth++;
            try
            {
                return new GameObject(name);
            }
            finally
            {
                EngineCore.AssetDepth--;
            }
        }

        /// <summary>Runs build with Awake/OnEnable held back until it returns, as a scene load does, so fields
        /// set during build are in place before Awake.</summary>
        public static void Build(Action build)
        {
            EngineCore.BeginDefer();
            try
            {
                build();
            }
            finally
            {
                EngineCore.EndDefer();
            }
        }
    }

    internal static class EngineCore
    {
        internal static int AssetDepth;

        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        static readonly List<MonoBehaviour> s_Invokers = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
        static readonly List<PendingDestroy> s_PendingDestroys = new List<PendingDestroy>();
        static readonly List<Object> s_Deferred = new List<Object>();
        static readonly HashSet<Object> s_DeferredSet = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        static int s_DeferDepth;
        static int s_DeadGameObjects;
        static int s_DeadBehaviours;
        static bool s_InStep;
        static bool s_QuitMessageSent;

        struct PendingDestroy
        {
            internal Object target;
            internal float time;
        }

        // ---------------------------------------------------------------- registry

        internal static void RegisterGameObject(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static void RegisterScriptableObject(ScriptableObject so)
        {
            s_ScriptableObjects.Add(so);
        }

        internal static void RegisterInvoker(MonoBehaviour mb)
        {
            if (!s_Invokers.Contains(mb))
                s_Invokers.Add(mb);
        }

        /// <summary>Live scene objects (not destroyed, not prefab assets), in creation order.</summary>
        internal static List<GameObject> LiveGameObjects()
        {
            CompactGameObjects();
            List<GameObject> result = new List<GameObject>(s_GameObjects.Count);
            foreach (GameObject go in s_GameObjects)
            {
                if (!go.m_Destroyed && !go.IsAsset)
                    result.Add(go);
            }
            return result;
        }

        static void CompactGameObjects()
        {
            if (s_DeadGameObjects > 64 && s_DeadGameObjects > s_GameObjects.Count / 4)
            {
                s_GameObjects.RemoveAll(g => g.m_Destroyed);
                s_DeadGameObjects = 0;
            }
        }

        static void CompactBehaviours()
        {
            if (s_DeadBehaviours > 64 && s_DeadBehaviours > s_Behaviours.Count / 4)
            {
                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                s_DeadBehaviours = 0;
            }
        }

        internal static List<Object> FindObjects(Type type, bool firstOnly)
        {
            List<Object> result = new List<Object>();
            CompactGameObjects();
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in s_GameObjects)
                {
                    if (go.activeInHierarchy)
                    {
                        result.Add(go);
                        if (firstOnly)
                            return result;
                    }
                }
                return result;
            }
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
            {
                foreach (GameObject go in s_GameObjects)
                {
                    if (!go.activeInHierarchy)
                        continue;
                    foreach (Component c in go.m_Components)
                    {
                        if (type.IsInstanceOfType(c))
                        {
                            result.Add(c);
                            if (firstOnly)
                                return result;
                        }
                    }
                }
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object))
            {
                foreach (ScriptableObject so in s_ScriptableObjects)
                {
                    if (!so.m_Destroyed && type.IsInstanceOfType(so))
                    {
                        result.Add(so);
                        if (firstOnly)
                            return result;
                    }
                }
            }
            return result;
        }

        // ---------------------------------------------------------------- reflection

        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The parameterless instance method of that name, public or not, searched from the most derived
        /// type up (as Unity finds its messages).</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo method;
            if (s_Methods.TryGetValue((type, name), out method))
                return method;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition)
                    {
                        method = m;
                        break;
                    }
                }
                if (method != null)
                    break;
            }
            s_Methods[(type, name)] = method;
            return method;
        }

        internal static object InvokeMethod(MethodInfo method, object target)
        {
            return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        /// <summary>Sends a message by name; an exception is logged, as Unity does, not thrown.</summary>
        internal static object SendMessage(Object target, string name)
        {
            MethodInfo method = FindMethod(target.GetType(), name);
            if (method == null)
                return null;
            try
            {
                return InvokeMethod(method, target);
            }
            catch (Exception e)
            {
                Debug.LogException(e, target);
                return null;
            }
        }

        // ---------------------------------------------------------------- lifecycle

        internal static Component CreateComponentInstance(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            Component component;
            if (ctor != null)
            {
                component = (Component)ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            else
            {
                component = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                component.m_InstanceID = Object.NewInstanceID();
            }
            return component;
        }

        internal static void OnComponentAdded(Component component)
        {
            MonoBehaviour mb = component as MonoBehaviour;
            if ((object)mb == null)
                return;
            s_Behaviours.Add(mb);
            Sync(mb);
        }

        internal static void RegisterBehaviourWithoutSync(MonoBehaviour mb)
        {
            s_Behaviours.Add(mb);
        }

        internal static void BeginDefer()
        {
            s_DeferDepth++;
        }

        internal static void EndDefer()
        {
            s_DeferDepth--;
            if (s_DeferDepth > 0)
                return;
            while (s_Deferred.Count > 0)
            {
                Object[] batch = s_Deferred.ToArray();
                s_Deferred.Clear();
                s_DeferredSet.Clear();
                foreach (Object o in batch)
                {
                    MonoBehaviour mb = o as MonoBehaviour;
                    if ((object)mb != null)
                        Sync(mb);
                    else
                        StartScriptableObject((ScriptableObject)o);
                }
            }
        }

        internal static void Defer(Object o)
        {
            if (s_DeferredSet.Add(o))
                s_Deferred.Add(o);
        }

        /// <summary>Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object's active state and
        /// its enabled flag.</summary>
        internal static void Sync(MonoBehaviour b)
        {
            if (b.m_Destroyed || (object)b.m_GameObject == null)
                return;
            if (s_DeferDepth > 0)
            {
                Defer(b);
                return;
            }
            GameObject go = b.m_GameObject;
            bool active = go.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                SendMessage(b, "Awake");
                if (b.m_Destroyed)
                    return;
                active = go.activeInHierarchy;
            }
            if (!active)
                CoroutineRunner.StopAll(b);
            bool wantEnabled = active && b.m_Enabled;
            if (wantEnabled && !b.m_EnabledState)
            {
                b.m_EnabledState = true;
                if (!b.m_Started && !b.m_StartQueued)
                {
                    b.m_StartQueued = true;
                    s_StartQueue.Add(b);
                }
                SendMessage(b, "OnEnable");
            }
            else if (!wantEnabled && b.m_EnabledState)
            {
                b.m_EnabledState = false;
                SendMessage(b, "OnDisable");
            }
        }

        /// <summary>Re-syncs every behaviour in the hierarchy under go after an activation or parent change.</summary>
        internal static void SyncHierarchy(GameObject go)
        {
            if (go.m_Destroyed)
                return;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if ((object)mb != null)
                    Sync(mb);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                SyncHierarchy(child.m_GameObject);
        }

        internal static void StartScriptableObject(ScriptableObject so)
        {
            if (so.m_Destroyed)
                return;
            if (s_DeferDepth > 0)
            {
                Defer(so);
                return;
            }
            if (!so.m_Awoken)
            {
                so.m_Awoken = true;
                SendMessage(so, "Awake");
            }
            if (!so.m_EnabledState && !so.m_Destroyed)
            {
                so.m_EnabledState = true;
                SendMessage(so, "OnEnable");
            }
        }

        // ---------------------------------------------------------------- destroy

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            PendingDestroy pending;
            pending.target = obj;
            pending.time = Time.time + Math.Max(0f, delay);
            s_PendingDestroys.Add(pending);
        }

        static void ProcessDestroys()
        {
            if (s_PendingDestroys.Count == 0)
                return;
            float now = Time.time;
            List<Object> due = new List<Object>();
            for (int i = 0; i < s_PendingDestroys.Count; i++)
            {
                if (s_PendingDestroys[i].time <= now)
                {
                    due.Add(s_PendingDestroys[i].target);
                    s_PendingDestroys.RemoveAt(i);
                    i--;
                }
            }
            foreach (Object o in due)
            {
                if (!o.m_Destroyed)
                    DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed)
                return;
            GameObject go = obj as GameObject;
            if ((object)go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Transform transform = obj as Transform;
            if ((object)transform != null)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
                return;
            }
            Component component = obj as Component;
            if ((object)component != null)
            {
                MonoBehaviour mb = component as MonoBehaviour;
                if ((object)mb != null)
                {
                    if (mb.m_EnabledState)
                    {
                        mb.m_EnabledState = false;
                        SendMessage(mb, "OnDisable");
                    }
                    if (mb.m_Awoken)
                        SendMessage(mb, "OnDestroy");
                }
                MarkComponentDestroyed(component);
                if ((object)component.m_GameObject != null)
                    component.m_GameObject.m_Components.Remove(component);
                return;
            }
            ScriptableObject so = obj as ScriptableObject;
            if ((object)so != null)
            {
                if (so.m_EnabledState)
                {
                    so.m_EnabledState = false;
                    SendMessage(so, "OnDisable");
                }
                SendMessage(so, "OnDestroy");
                s_ScriptableObjects.Remove(so);
            }
            obj.m_Destroyed = true;
            obj.OnInternalDestroy();
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> hierarchy = new List<GameObject>();
            CollectHierarchy(go, hierarchy);
            // OnDisable for the whole hierarchy first, then OnDestroy, as Unity does.
            foreach (GameObject g in hierarchy)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && mb.m_EnabledState && !mb.m_Destroyed)
                    {
                        mb.m_EnabledState = false;
                        CoroutineRunner.StopAll(mb);
                        SendMessage(mb, "OnDisable");
                    }
                }
            }
            foreach (GameObject g in hierarchy)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && mb.m_Awoken && !mb.m_Destroyed)
                        SendMessage(mb, "OnDestroy");
                }
            }
            Transform parent = go.m_Transform.m_Parent;
            if ((object)parent != null)
                parent.m_Children.Remove(go.m_Transform);
            go.m_Transform.m_Parent = null;
            foreach (GameObject g in hierarchy)
            {
                foreach (Component c in g.m_Components)
                    MarkComponentDestroyed(c);
                g.m_Destroyed = true;
                s_DeadGameObjects++;
                g.OnInternalDestroy();
            }
        }

        static void CollectHierarchy(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
                CollectHierarchy(child.m_GameObject, into);
        }

        static void MarkComponentDestroyed(Component c)
        {
            if (c.m_Destroyed)
                return;
            c.m_Destroyed = true;
            MonoBehaviour mb = c as MonoBehaviour;
            if ((object)mb != null)
            {
                CoroutineRunner.StopAll(mb);
                if (mb.m_Invokes != null)
                    mb.m_Invokes.Clear();
                s_DeadBehaviours++;
            }
            c.OnInternalDestroy();
        }

        /// <summary>Destroys every live object of the given scenes (scene load in single mode).</summary>
        internal static void DestroyScene(Predicate<int> sceneHandle)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.m_Destroyed && (object)go.m_Transform.m_Parent == null && sceneHandle(go.m_Scene))
                    DestroyNow(go);
            }
        }

        /// <summary>Hook for other stand-ins: raised each frame after Time and Input advance, before Start/Update.</summary>
        internal static event Action FrameStarted;

        /// <summary>Hook for other stand-ins: raised after each fixed step's FixedUpdate calls.</summary>
        internal static event Action FixedStepDone;

        static void RaiseHook(Action hook)
        {
            if (hook == null)
                return;
            try
            {
                hook();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Step(float deltaTime)
        {
            if (s_InStep)
                throw new InvalidOperationException("EngineHost.Step called from inside a frame.");
            s_InStep = true;
            try
            {
                SceneManager.ProcessPendingLoads();
                Time.BeginFrame(deltaTime);
                Input.BeginFrame();
                RaiseHook(FrameStarted);
                RunStarts();

                // fixed steps
                while (Time.NextFixedStep())
                {
                    foreach (MonoBehaviour b in Snapshot())
                    {
                        if (b.m_EnabledState && b.m_Started && !b.m_Destroyed)
                            CallFrameMessage(b, "FixedUpdate");
                    }
                    RaiseHook(FixedStepDone);
                    CoroutineRunner.Resume(CoroutineRunner.Phase.FixedUpdate);
                }
                Time.EndFixedSteps();

                foreach (MonoBehaviour b in Snapshot())
                {
                    if (b.m_EnabledState && b.m_Started && !b.m_Destroyed)
                        CallFrameMessage(b, "Update");
                }
                AsyncOperation.RaiseCompletions();
                RunInvokes();
                CoroutineRunner.Resume(CoroutineRunner.Phase.Update);

                foreach (MonoBehaviour b in Snapshot())
                {
                    if (b.m_EnabledState && b.m_Started && !b.m_Destroyed)
                        CallFrameMessage(b, "LateUpdate");
                }
                ProcessDestroys();
                CoroutineRunner.Resume(CoroutineRunner.Phase.EndOfFrame);
                ProcessDestroys();

                // Quit does not end anything here. OnApplicationQuit goes out once, at the end of
                // the frame in which the flag was first seen, to every awoken behaviour that is
                // not destroyed. Later Steps still run until the host stops calling them, and only
                // Reset clears the flag. In a Unity player, Quit ends the application.
                if (EngineHost.QuitRequested && !s_QuitMessageSent)
                {
                    s_QuitMessageSent = true;
                    foreach (MonoBehaviour b in Snapshot())
                    {
                        if (!b.m_Destroyed && b.m_Awoken)
                            SendMessage(b, "OnApplicationQuit");
                    }
                }
                SceneManager.ProcessPendingLoads();
            }
            finally
            {
                s_InStep = false;
            }
        }

        static MonoBehaviour[] Snapshot()
        {
            CompactBehaviours();
            return s_Behaviours.ToArray();
        }

        static void CallFrameMessage(MonoBehaviour b, string name)
        {
            MethodInfo method = FindMethod(b.GetType(), name);
            if (method == null)
                return;
            try
            {
                InvokeMethod(method, b);
            }
            catch (Exception e)
            {
                Debug.LogException(e, b);
            }
        }

        static void RunStarts()
        {
            int guard = 0;
            while (s_StartQueue.Count > 0 && guard++ < 1000)
            {
                MonoBehaviour[] batch = s_StartQueue.ToArray();
                s_StartQueue.Clear();
                foreach (MonoBehaviour b in batch)
                {
                    b.m_StartQueued = false;
                    if (b.m_Destroyed || b.m_Started || !b.m_EnabledState)
                        continue;
                    b.m_Started = true;
                    object result = SendMessage(b, "Start");
                    IEnumerator routine = result as IEnumerator;
                    if (routine != null && !b.m_Destroyed)
                        CoroutineRunner.Start(b, routine);
                }
            }
        }

        static void RunInvokes()
        {
            if (s_Invokers.Count == 0)
                return;
            float now = Time.time;
            foreach (MonoBehaviour b in s_Invokers.ToArray())
            {
                if (b.m_Destroyed || b.m_Invokes == null || b.m_Invokes.Count == 0)
                {
                    s_Invokers.Remove(b);
                    continue;
                }
                foreach (MonoBehaviour.InvokeEntry entry in b.m_Invokes.ToArray())
                {
                    if (entry.cancelled || entry.dueTime > now)
                        continue;
                    if (entry.repeatRate > 0f)
                        entry.dueTime += entry.repeatRate;
                    else
                        b.m_Invokes.Remove(entry);
                    MethodInfo method = FindMethod(b.GetType(), entry.methodName);
                    if (method == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + b.GetType().Name + "." + entry.methodName + " couldn't be called.");
                        continue;
                    }
                    try
                    {
                        InvokeMethod(method, b);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e, b);
                    }
                    if (b.m_Destroyed)
                        break;
                }
            }
        }

        // ---------------------------------------------------------------- reset

        internal static void Reset()
        {
            foreach (GameObject go in s_GameObjects)
            {
                foreach (Component c in go.m_Components)
                {
                    c.m_Destroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if ((object)mb != null && mb.m_Invokes != null)
                        mb.m_Invokes.Clear();
                }
                go.m_Destroyed = true;
            }
            foreach (ScriptableObject so in s_ScriptableObjects)
                so.m_Destroyed = true;
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_ScriptableObjects.Clear();
            s_Invokers.Clear();
            s_StartQueue.Clear();
            s_PendingDestroys.Clear();
            s_Deferred.Clear();
            s_DeferredSet.Clear();
            s_DeferDepth = 0;
            s_DeadGameObjects = 0;
            s_DeadBehaviours = 0;
            s_QuitMessageSent = false;
            AssetDepth = 0;
            CoroutineRunner.Reset();
            Time.Reset();
            Input.ResetState();
            SceneManager.Reset();
            PlayerPrefs.ResetCache();
            EngineHost.QuitRequested = false;
        }
    }
}
