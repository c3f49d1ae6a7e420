// Stand-in for UnityEngine.Events: UnityEvent, UnityEvent<T0>, UnityAction, UnityAction<T0> (inspector-set and runtime listeners, real invocation).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Listener list shared by the UnityEvent forms. (Instantiate copies engine stand-ins whole, so a
    /// clone keeps the listeners, remapped into the clone, as inspector-set listeners are in Unity.)</summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private List<Delegate> runtimeListeners;
        // The listeners set in the inspector (Unity's persistent calls), added by UnityEventTools.
        private List<Delegate> persistentListeners;
        // Those set there with a bool argument of their own (Unity's static parameter), and those bools.
        private List<UnityAction<bool>> persistentBoolListeners;
        private List<bool> persistentBoolArguments;

        private List<Delegate> Listeners
        {
            get { return runtimeListeners ?? (runtimeListeners = new List<Delegate>()); }
        }

        protected void AddDelegate(Delegate call)
        {
            if (call != null)
            {
                Listeners.Add(call);
            }
        }

        protected void RemoveDelegate(Delegate call)
        {
            if (call == null || runtimeListeners == null)
            {
                return;
            }
            // Unity removes every registration of the same target and method.
            runtimeListeners.RemoveAll(d => d.Method == call.Method && Equals(d.Target, call.Target));
        }

        internal void AddPersistentDelegate(Delegate call)
        {
            (persistentListeners ?? (persistentListeners = new List<Delegate>())).Add(call);
        }

        internal void AddPersistentBoolDelegate(UnityAction<bool> call, bool argument)
        {
            (persistentBoolListeners ?? (persistentBoolListeners = new List<UnityAction<bool>>())).Add(call);
            (persistentBoolArguments ?? (persistentBoolArguments = new List<bool>())).Add(argument);
        }

        public int GetPersistentEventCount()
        {
            return (persistentListeners == null ? 0 : persistentListeners.Count) + (persistentBoolListeners == null ? 0 : persistentBoolListeners.Count);
        }

        /// <summary>Calls the inspector listeners that take their own bool argument.</summary>
        protected void InvokePersistentBoolCalls()
        {
            for (int i = 0; persistentBoolListeners != null && i < persistentBoolListeners.Count; i++)
            {
                persistentBoolListeners[i](persistentBoolArguments[i]);
            }
        }

        public void RemoveAllListeners()
        {
            runtimeListeners?.Clear();
        }

        /// <summary>A snapshot, inspector-set listeners first, so listeners added or removed during Invoke take effect next time.</summary>
        protected Delegate[] GetCalls()
        {
            List<Delegate> calls = new List<Delegate>();
            if (persistentListeners != null)
            {
                calls.AddRange(persistentListeners);
            }
            if (runtimeListeners != null)
            {
                calls.AddRange(runtimeListeners);
            }
            return calls.ToArray();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddDelegate(call); }
        public void RemoveListener(UnityAction call) { RemoveDelegate(call); }

        public void Invoke()
        {
            InvokePersistentBoolCalls();
            foreach (Delegate d in GetCalls())
            {
                ((UnityAction)d)();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddDelegate(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveDelegate(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistentBoolCalls();
            foreach (Delegate d in GetCalls())
            {
                ((UnityAction<T0>)d)(arg0);
            }
        }
    }
}
