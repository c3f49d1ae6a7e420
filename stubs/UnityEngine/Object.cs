// Stand-in for UnityEngine.Object: instance ids, destroyed-equals-null, Instantiate, Destroy, DontDestroyOnLoad, FindObjectsOfType.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Objects take decreasing instance ids from a shared counter and compare equal to null once
    /// flagged destroyed. Instantiation, timed destruction and lookup are handed to Cloner and
    /// EngineCore, while DontDestroyOnLoad only moves a root GameObject's scene handle.
    /// </summary>
    public class Object
    {
        static int s_NextInstanceID;

        internal int m_InstanceID;
        internal string m_Name;
        internal bool m_Destroyed;

        /// <summary>
        /// Every object built with new gets an id and counts as alive here, whereas in Unity a
        /// component made with new has no native object and compares equal to null.
        /// </summary>
        public Object()
        {
            m_InstanceID = NewInstanceID();
        }

        internal static int NewInstanceID()
        {
            return Interlocked.Decrement(ref s_NextInstanceID);
        }

        public string name
        {
            get { return GetNameInternal(); }
            set { SetNameInternal(value); }
        }

        internal virtual string GetNameInternal()
        {
            return m_Name ?? string.Empty;
        }

        internal virtual void SetNameInternal(string value)
        {
            m_Name = value;
        }

        /// <summary>Hook for stand-ins of other modules: called once when the object is destroyed.</summary>
        internal virtual void OnInternalDestroy()
        {
        }

        public int GetInstanceID()
        {
            return m_InstanceID;
        }

        public override int GetHashCode()
        {
            return m_InstanceID;
        }

        public override bool Equals(object other)
        {
            Object otherObject = other as Object;
            if (otherObject == null && other != null)
                return false;
            return CompareBaseObjects(this, otherObject);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lhsNull = (object)lhs == null;
            bool rhsNull = (object)rhs == null;
            if (lhsNull && rhsNull)
                return true;
            if (rhsNull)
                return lhs.m_Destroyed;
            if (lhsNull)
                return rhs.m_Destroyed;
            return ReferenceEquals(lhs, rhs);
        }

        public static bool operator ==(Object x, Object y)
        {
            return CompareBaseObjects(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !CompareBaseObjects(x, y);
        }

        public static implicit operator bool(Object exists)
        {
            return !CompareBaseObjects(exists, null);
        }

        // ---------------------------------------------------------------- Instantiate

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, false, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, worldPositionStays, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, true, true, position, rotation);
        }

        // ---------------------------------------------------------------- Destroy

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if ((object)obj == null || obj.m_Destroyed)
                return;
            EngineCore.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if ((object)obj == null || obj.m_Destroyed)
                return;
            EngineCore.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if ((object)go == null && target is Component)
                go = ((Component)target).gameObject;
            if ((object)go == null || go.m_Destroyed)
                return;
            if ((object)go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_Scene = SceneManager.DontDestroyOnLoadSceneHandle;
        }

        // ---------------------------------------------------------------- Find

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            List<Object> found = EngineCore.FindObjects(type, true);
            return found.Count > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Object> found = EngineCore.FindObjects(typeof(T), false);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
                result[i] = (T)found[i];
            return result;
        }
    }
}
