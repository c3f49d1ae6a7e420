using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace SYLALIAUnityEvents
{
    /// <summary>
    /// A UnityEvent that also keeps the listeners added through SYLALIAAddListener, so a caller can
    /// skip gathering data that nobody listens for (ListenerCount, with the inspector-set ones).
    /// </summary>
    [Serializable]
    public class SYLALIAUnityEvent<T> : UnityEvent<T>
    {
        private readonly List<UnityAction<T>> sylaliaListeners = new List<UnityAction<T>>();

        public int ListenerCount => GetPersistentEventCount() + sylaliaListeners.Count;

        public void SYLALIAAddListener(UnityAction<T> call)
        {
            AddListener(call);
            sylaliaListeners.Add(call);
        }

        public void SYLALIARemoveListener(UnityAction<T> call)
        {
            RemoveListener(call);
            sylaliaListeners.Remove(call);
        }
    }
}
