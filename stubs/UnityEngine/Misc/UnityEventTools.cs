// Stand-in for UnityEditor.Events.UnityEventTools (Unity editor): what the inspector sets on an event of a prefab
// or a scene, which the host sets in its place: a persistent listener, serialized with the event.
using UnityEngine.Events;

namespace UnityEditor.Events
{
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call)
        {
            unityEvent.AddPersistentCall(call, PersistentListenerMode.EventDefined);
        }

        // A method without arguments on an event that has some.
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call)
        {
            unityEvent.AddPersistentCall(call, PersistentListenerMode.Void);
        }

        public static void AddBoolPersistentListener(UnityEventBase unityEvent, UnityAction<bool> call, bool argument)
        {
            unityEvent.AddPersistentCall(call, PersistentListenerMode.Bool, argument);
        }
    }
}
