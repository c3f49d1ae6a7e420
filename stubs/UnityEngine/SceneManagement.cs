// Stand-in for UnityEngine.SceneManagement: Scene and SceneManager; scenes are build actions the host registers by build index.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        /// <summary>
        /// Only Single exists in this stub; Unity also offers Additive, which keeps the loaded
        /// scenes.
        /// </summary>
        Single = 0
    }

    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        public string name
        {
            get
            {
                SceneManager.SceneData data = SceneManager.Data(m_Handle);
                return data == null ? null : data.name;
            }
        }

        public int buildIndex
        {
            get
            {
                SceneManager.SceneData data = SceneManager.Data(m_Handle);
                return data == null ? -1 : data.buildIndex;
            }
        }
    }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            internal int handle;
            internal string name;
            internal int buildIndex;
        }

        sealed class Registration
        {
            internal int buildIndex;
            internal string name;
            internal Action build;
        }

        sealed class PendingLoad
        {
            internal int buildIndex;
            internal AsyncOperation operation;
        }

        internal const int DontDestroyOnLoadSceneHandle = 1;

        static readonly Dictionary<int, SceneData> s_Scenes = new Dictionary<int, SceneData>();
        static readonly Dictionary<int, Registration> s_Registered = new Dictionary<int, Registration>();
        static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        static int s_NextHandle;
        static int s_ActiveHandle;
        static int s_LoadingHandle;

        public static event Action<Scene, Scene> activeSceneChanged;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        static SceneManager()
        {
            Reset();
        }

        /// <summary>Host: registers the scene of a build index; build creates its objects when it loads.</summary>
        public static void RegisterScene(int buildIndex, string name, Action build)
        {
            Registration r = new Registration();
            r.buildIndex = buildIndex;
            r.name = name;
            r.build = build;
            s_Registered[buildIndex] = r;
        }

        internal static SceneData Data(int handle)
        {
            SceneData data;
            return s_Scenes.TryGetValue(handle, out data) ? data : null;
        }

        internal static int SceneHandleForNewObjects
        {
            get { return s_LoadingHandle != 0 ? s_LoadingHandle : s_ActiveHandle; }
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_ActiveHandle);
        }

        /// <summary>Loads the scene at the end of this frame (or at the start of the next step when called
        /// between frames): every object not kept by DontDestroyOnLoad is destroyed, then the scene is built.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Enqueue(sceneBuildIndex, null);
        }

        static bool Enqueue(int buildIndex, AsyncOperation op)
        {
            if (!s_Registered.ContainsKey(buildIndex))
            {
                Debug.LogError("Scene with build index " + (buildIndex == int.MinValue ? "(unknown name)" : buildIndex.ToString())
                    + " couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            PendingLoad p = new PendingLoad();
            p.buildIndex = buildIndex;
            p.operation = op;
            s_Pending.Add(p);
            return true;
        }

        /// <summary>
        /// Loads run in queue order, and one whose operation still holds back activation stops
        /// every load queued behind it until it is allowed.
        /// </summary>
        internal static void ProcessPendingLoads()
        {
            while (s_Pending.Count > 0)
            {
                PendingLoad p = s_Pending[0];
                if (p.operation != null && !p.operation.allowSceneActivation)
                {
                    p.operation.SetProgress(0.9f);
                    return;
                }
                s_Pending.RemoveAt(0);
                Load(s_Registered[p.buildIndex]);
                if (p.operation != null)
                    p.operation.MarkDone();
            }
        }

        static void Load(Registration registration)
        {
            Scene previous = GetActiveScene();
            // Objects are destroyed before any build delegate runs, so nothing from the old scene
            // is alive while the new one is built, except objects in the DontDestroyOnLoad scene.
            EngineCore.DestroyScene(handle => handle != DontDestroyOnLoadSceneHandle);
            List<int> stale = new List<int>();
            foreach (int handle in s_Scenes.Keys)
            {
                if (handle != DontDestroyOnLoadSceneHandle)
                    stale.Add(handle);
            }
            foreach (int handle in stale)
                s_Scenes.Remove(handle);

            SceneData data = new SceneData();
            data.handle = ++s_NextHandle;
            data.name = registration.name;
            data.buildIndex = registration.buildIndex;
            s_Scenes[data.handle] = data;
            s_ActiveHandle = data.handle;
            s_LoadingHandle = data.handle;
            EngineCore.BeginDefer();
            try
            {
                if (registration.build != null)
                    registration.build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                EngineCore.EndDefer();
                s_LoadingHandle = 0;
            }
            Scene loaded = new Scene(data.handle);
            Raise(activeSceneChanged, previous, loaded);
            if (sceneLoaded != null)
            {
                foreach (Action<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                {
                    try
                    {
                        handler(loaded, LoadSceneMode.Single);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }

        static void Raise(Action<Scene, Scene> callback, Scene a, Scene b)
        {
            if (callback == null)
                return;
            foreach (Action<Scene, Scene> handler in callback.GetInvocationList())
            {
                try
                {
                    handler(a, b);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Registered.Clear();
            s_Pending.Clear();
            activeSceneChanged = null;
            sceneLoaded = null;
            SceneData ddol = new SceneData();
            ddol.handle = DontDestroyOnLoadSceneHandle;
            ddol.name = "DontDestroyOnLoad";
            ddol.buildIndex = -1;
            s_Scenes[ddol.handle] = ddol;
            SceneData initial = new SceneData();
            // The stub starts in an unnamed scene with build index -1 until the host loads a
            // registered one, whereas a Unity player opens the first scene of the build settings
            // at startup.
            initial.handle = 2;
            initial.name = string.Empty;
            initial.buildIndex = -1;
            s_Scenes[initial.handle] = initial;
            s_NextHandle = 2;
            s_ActiveHandle = initial.handle;
            s_LoadingHandle = 0;
        }
    }
}
