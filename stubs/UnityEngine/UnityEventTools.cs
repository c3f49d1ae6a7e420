// Stand-in for UnityEditor.Events.UnityEventTools: sets an inspector (persistent) listener, as the scene's editor does.
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener<T0>(UnityEvent<T0> unityEvent, UnityAction<T0> call)
        {
            unityEvent.AddPersistentDelegate(call);
        }

        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument)
        {
            unityEvent.AddPersistentBoolDelegate(call, argument);
        }
    }
}
