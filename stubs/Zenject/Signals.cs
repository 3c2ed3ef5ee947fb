// Stand-in for Zenject 4/5 signals: Signal<TDerived> and Signal<TDerived, TParam...> with Fire, Listen and
// Unlisten, and DiContainer.BindSignal<T>() which binds the signal class as a single.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public abstract class SignalBase
    {
        internal static void CheckListen<T>(List<T> listeners, T listener, Type signalType) where T : class
        {
            if (listener == null)
            {
                throw new ZenjectException("Tried to listen to signal '" + signalType.Name + "' with a null callback.");
            }
            if (listeners.Contains(listener))
            {
                throw new ZenjectException("Tried to add a callback to signal '" + signalType.Name + "' but it has already been added.");
            }
            listeners.Add(listener);
        }

        internal static void CheckUnlisten<T>(List<T> listeners, T listener, Type signalType) where T : class
        {
            if (!listeners.Remove(listener))
            {
                throw new ZenjectException("Called Unlisten for signal '" + signalType.Name + "' but could not find the given callback.");
            }
        }
    }

    public abstract class Signal<TDerived> : SignalBase
        where TDerived : Signal<TDerived>
    {
        private readonly List<Action> listeners = new List<Action>();

        public void Listen(Action listener)
        {
            CheckListen(listeners, listener, GetType());
        }

        public void Unlisten(Action listener)
        {
            CheckUnlisten(listeners, listener, GetType());
        }

        // Calls the listeners in the order they listened (a copy: they may unlisten while called).
        public void Fire()
        {
            foreach (var listener in listeners.ToArray())
            {
                listener();
            }
        }
    }

    public abstract class Signal<TDerived, TParam1> : SignalBase
        where TDerived : Signal<TDerived, TParam1>
    {
        private readonly List<Action<TParam1>> listeners = new List<Action<TParam1>>();

        public void Listen(Action<TParam1> listener)
        {
            CheckListen(listeners, listener, GetType());
        }

        public void Unlisten(Action<TParam1> listener)
        {
            CheckUnlisten(listeners, listener, GetType());
        }

        public void Fire(TParam1 p1)
        {
            foreach (var listener in listeners.ToArray())
            {
                listener(p1);
            }
        }
    }

    public abstract class Signal<TDerived, TParam1, TParam2> : SignalBase
        where TDerived : Signal<TDerived, TParam1, TParam2>
    {
        private readonly List<Action<TParam1, TParam2>> listeners = new List<Action<TParam1, TParam2>>();

        public void Listen(Action<TParam1, TParam2> listener)
        {
            CheckListen(listeners, listener, GetType());
        }

        public void Unlisten(Action<TParam1, TParam2> listener)
        {
            CheckUnlisten(listeners, listener, GetType());
        }

        public void Fire(TParam1 p1, TParam2 p2)
        {
            foreach (var listener in listeners.ToArray())
            {
                listener(p1, p2);
            }
        }
    }

    public partial class DiContainer
    {
        // Binds the signal class as a single: every object of this container gets the same signal.
        public ConditionCopyNonLazyBinder BindSignal<TSignal>() where TSignal : SignalBase
        {
            var info = AddBinding(new[] { typeof(TSignal) });
            info.Scope = ScopeKind.Single;
            return new ConditionCopyNonLazyBinder(info);
        }
    }
}
