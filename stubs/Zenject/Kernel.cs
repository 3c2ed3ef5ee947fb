// Stand-in for Zenject's lifecycle interfaces (IInitializable, ITickable, ILateTickable, IFixedTickable)
// and its kernel (MonoKernel with the Initializable/Tickable/Disposable managers): a MonoBehaviour on a
// context's GameObject that runs them from the player loop.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public interface IInitializable
    {
        void Initialize();
    }

    public interface ITickable
    {
        void Tick();
    }

    public interface ILateTickable
    {
        void LateTick();
    }

    public interface IFixedTickable
    {
        void FixedTick();
    }

    // Takes the IInitializable, ITickable, ILateTickable, IFixedTickable and IDisposable bindings of one
    // container (its own, unconditional, without Id; each object once, in binding order): Initialize once,
    // Tick in Update, LateTick in LateUpdate, FixedTick in FixedUpdate, Dispose in OnDestroy (or at quit).
    internal sealed class ContextKernel : MonoBehaviour
    {
        private List<IInitializable> initializables = new List<IInitializable>();
        private List<ITickable> tickables = new List<ITickable>();
        private List<ILateTickable> lateTickables = new List<ILateTickable>();
        private List<IFixedTickable> fixedTickables = new List<IFixedTickable>();
        private List<IDisposable> disposables = new List<IDisposable>();
        private bool initialized;
        private bool disposed;

        internal void Setup(DiContainer container)
        {
            initializables = Distinct(container.ResolveAllLocal<IInitializable>());
            tickables = Distinct(container.ResolveAllLocal<ITickable>());
            lateTickables = Distinct(container.ResolveAllLocal<ILateTickable>());
            fixedTickables = Distinct(container.ResolveAllLocal<IFixedTickable>());
            disposables = Distinct(container.ResolveAllLocal<IDisposable>());
        }

        private static List<T> Distinct<T>(List<T> items)
        {
            return items.Cast<object>().Where(i => i != null).Distinct(ReferenceEqualityComparer.Instance).Cast<T>().ToList();
        }

        internal void InitializeAll()
        {
            if (initialized)
            {
                return;
            }
            initialized = true;
            foreach (var initializable in initializables)
            {
                try
                {
                    initializable.Initialize();
                }
                catch (Exception e)
                {
                    throw new ZenjectException("Error occurred while initializing IInitializable with type '" + initializable.GetType().FullName + "'", e);
                }
            }
        }

        // As Zenject's MonoKernel: the initializables run at Start, after the scene's objects woke up.
        private void Start()
        {
            InitializeAll();
        }

        private void Update()
        {
            foreach (var tickable in tickables.ToArray())
            {
                tickable.Tick();
            }
        }

        private void FixedUpdate()
        {
            foreach (var tickable in fixedTickables.ToArray())
            {
                tickable.FixedTick();
            }
        }

        private void LateUpdate()
        {
            foreach (var tickable in lateTickables.ToArray())
            {
                tickable.LateTick();
            }
        }

        private void OnDestroy()
        {
            DisposeAll();
        }

        private void OnApplicationQuit()
        {
            DisposeAll();
        }

        private void DisposeAll()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            foreach (var disposable in disposables)
            {
                try
                {
                    disposable.Dispose();
                }
                catch (Exception e)
                {
                    Debug.LogException(new ZenjectException("Error occurred while disposing IDisposable with type '" + disposable.GetType().FullName + "'", e));
                }
            }
        }
    }
}
