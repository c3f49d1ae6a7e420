// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour (coroutines, Invoke) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject
        {
            get { return m_GameObject; }
        }

        public Transform transform
        {
            get { return (object)m_GameObject == null ? null : m_GameObject.m_Transform; }
        }

        public string tag
        {
            get { return m_GameObject.tag; }
            set { m_GameObject.tag = value; }
        }

        internal override string GetNameInternal()
        {
            return (object)m_GameObject == null ? base.GetNameInternal() : m_GameObject.GetNameInternal();
        }

        internal override void SetNameInternal(string value)
        {
            if ((object)m_GameObject == null)
                base.SetNameInternal(value);
            else
                m_GameObject.SetNameInternal(value);
        }

        /// <summary>Hook for stand-ins of other modules: called when the component joins its GameObject.</summary>
        internal virtual void OnAddedToGameObject()
        {
        }

        public bool CompareTag(string tag)
        {
            return m_GameObject.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return m_GameObject.GetComponent<T>();
        }

        public T[] GetComponents<T>()
        {
            return m_GameObject.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            return m_GameObject.GetComponentInParent<T>(includeInactive);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if ((object)mb != null)
                    EngineCore.Sync(mb);
            }
        }

        public bool isActiveAndEnabled
        {
            get
            {
                MonoBehaviour mb = this as MonoBehaviour;
                if ((object)mb != null)
                    return mb.m_EnabledState;
                return m_Enabled && (object)m_GameObject != null && m_GameObject.activeInHierarchy;
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_EnabledState;
        internal bool m_Started;
        internal bool m_StartQueued;
        internal List<InvokeEntry> m_Invokes;
        internal List<Coroutine> m_Coroutines;

        internal sealed class InvokeEntry
        {
            internal string methodName;
            internal float dueTime;
            internal float repeatRate;
            internal bool cancelled;
        }

        // ---------------------------------------------------------------- coroutines

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                throw new NullReferenceException("routine is null");
            return CoroutineRunner.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            System.Reflection.MethodInfo method = EngineCore.FindMethod(GetType(), methodName);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)EngineCore.InvokeMethod(method, this);
            return CoroutineRunner.Start(this, routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            CoroutineRunner.Stop(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            CoroutineRunner.Stop(this, routine);
        }

        public void StopAllCoroutines()
        {
            CoroutineRunner.StopAll(this);
        }

        // ---------------------------------------------------------------- Invoke

        public void Invoke(string methodName, float time)
        {
            AddInvoke(methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (repeatRate <= 0.00001f && repeatRate != 0f)
                throw new ArgumentException("Invoke repeat rate has to be larger than 0.00001F");
            AddInvoke(methodName, time, repeatRate);
        }

        void AddInvoke(string methodName, float time, float repeatRate)
        {
            if (m_Invokes == null)
                m_Invokes = new List<InvokeEntry>();
            InvokeEntry entry = new InvokeEntry();
            entry.methodName = methodName;
            entry.dueTime = Time.time + Math.Max(0f, time);
            entry.repeatRate = repeatRate;
            m_Invokes.Add(entry);
            EngineCore.RegisterInvoker(this);
        }

        public void CancelInvoke(string methodName)
        {
            if (m_Invokes == null)
                return;
            for (int i = m_Invokes.Count - 1; i >= 0; i--)
            {
                if (m_Invokes[i].methodName == methodName)
                {
                    m_Invokes[i].cancelled = true;
                    m_Invokes.RemoveAt(i);
                }
            }
        }
    }

    public class ScriptableObject : Object
    {
        internal bool m_Awoken;
        internal bool m_EnabledState;

        /// <summary>
        /// Creating the object with new registers it with EngineCore but logs nothing. Unity warns
        /// that CreateInstance should be used instead. Only CreateInstance goes on to
        /// EngineCore.StartScriptableObject.
        /// </summary>
        public ScriptableObject()
        {
            EngineCore.RegisterScriptableObject(this);
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type + " couldn't be created.");
                return null;
            }
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineCore.StartScriptableObject(so);
            return so;
        }

        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }
    }
}
