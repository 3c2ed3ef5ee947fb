// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): runtime listeners added by code, called in
// the order they were added by Invoke, after the inspector's (persistent) listeners. A persistent listener is
// a method of a Unity object, serialized with the event: Instantiate's copy calls it on the copied object.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        // Kept outside the instance, so that Instantiate's copy of a component starts with no runtime
        // listeners, as in Unity (they are not serialized).
        private static readonly ConditionalWeakTable<UnityEventBase, List<Delegate>> listeners = new ConditionalWeakTable<UnityEventBase, List<Delegate>>();

        internal List<Delegate> Calls
        {
            get { return listeners.GetValue(this, e => new List<Delegate>()); }
        }

        internal void AddCall(Delegate call)
        {
            if (call == null)
            {
                throw new ArgumentNullException("call");
            }
            Calls.Add(call);
        }

        internal void RemoveCall(Delegate call)
        {
            Calls.RemoveAll(c => c.Equals(call));
        }

        public void RemoveAllListeners()
        {
            Calls.Clear();
        }

        // The inspector's listeners (UnityEditor.Events.UnityEventTools sets them).
        private List<PersistentCall> persistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(Delegate call, PersistentListenerMode mode, bool boolArgument = false)
        {
            var target = call.Target as Object;
            if (target == null)
            {
                throw new ArgumentException("Could not register callback " + call.Method.Name + ": its target is not a UnityEngine.Object");
            }
            persistentCalls = persistentCalls ?? new List<PersistentCall>();
            persistentCalls.Add(new PersistentCall { target = target, method = call.Method, mode = mode, boolArgument = boolArgument });
        }

        // Calls the persistent listeners whose object is still there: with no argument, the set bool, or (through
        // withArguments, given the listener as a delegate of eventCallType) the event's arguments.
        internal void InvokePersistentCalls(Type eventCallType, Action<Delegate> withArguments)
        {
            foreach (var call in (persistentCalls ?? new List<PersistentCall>()).ToArray())
            {
                if (call.target == null)
                {
                    continue;
                }
                switch (call.mode)
                {
                    case PersistentListenerMode.Void:
                        ((UnityAction)call.method.CreateDelegate(typeof(UnityAction), call.target))();
                        break;
                    case PersistentListenerMode.Bool:
                        ((UnityAction<bool>)call.method.CreateDelegate(typeof(UnityAction<bool>), call.target))(call.boolArgument);
                        break;
                    default:
                        withArguments(call.method.CreateDelegate(eventCallType, call.target));
                        break;
                }
            }
        }
    }

    internal enum PersistentListenerMode
    {
        EventDefined,
        Void,
        Bool
    }

    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public MethodInfo method;
        public PersistentListenerMode mode;
        public bool boolArgument;
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction call)
        {
            RemoveCall(call);
        }

        public void Invoke()
        {
            InvokePersistentCalls(typeof(UnityAction), call => ((UnityAction)call)());
            foreach (UnityAction call in Calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls(typeof(UnityAction<T0>), call => ((UnityAction<T0>)call)(arg0));
            foreach (UnityAction<T0> call in Calls.ToArray())
            {
                call(arg0);
            }
        }
    }

    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call)
        {
            AddCall(call);
        }

        public void RemoveListener(UnityAction<T0, T1> call)
        {
            RemoveCall(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistentCalls(typeof(UnityAction<T0, T1>), call => ((UnityAction<T0, T1>)call)(arg0, arg1));
            foreach (UnityAction<T0, T1> call in Calls.ToArray())
            {
                call(arg0, arg1);
            }
        }
    }
}
