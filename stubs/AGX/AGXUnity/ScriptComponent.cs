// Stand-in for AGXUnity.ScriptComponent and AGXUnity.ScriptAsset (AGX Dynamics for Unity): the base of its
// components and assets. A component wakes up (OnAwake) and is initialized once, on the first GetInitialized or at
// the latest in Start; Initialize creates the native object. A plain stand-in without a solver.
using UnityEngine;

namespace AGXUnity
{
    public abstract class ScriptComponent : MonoBehaviour
    {
        public enum States
        {
            CONSTRUCTED,
            AWAKE,
            INITIALIZING,
            INITIALIZED
        }

        public States State { get; private set; }

        protected void Awake()
        {
            if (State == States.CONSTRUCTED)
            {
                State = States.AWAKE;
            }
            OnAwake();
        }

        protected void Start()
        {
            GetInitialized<ScriptComponent>();
        }

        // Initializes the component the first time (null when Initialize fails or is already running).
        public T GetInitialized<T>() where T : ScriptComponent
        {
            if (State == States.INITIALIZED)
            {
                return this as T;
            }
            if (State == States.INITIALIZING)
            {
                return null;
            }
            State = States.INITIALIZING;
            if (!Initialize())
            {
                State = States.AWAKE;
                return null;
            }
            State = States.INITIALIZED;
            return this as T;
        }

        protected virtual bool Initialize()
        {
            return true;
        }

        protected virtual void OnAwake()
        {
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnDestroy()
        {
        }
    }

    public abstract class ScriptAsset : ScriptableObject
    {
        private bool initialized;

        public T GetInitialized<T>() where T : ScriptAsset
        {
            if (!initialized)
            {
                initialized = Initialize();
            }
            return initialized ? this as T : null;
        }

        // The native simulation of the scene (the one of Simulation.Instance).
        public agxSDK.Simulation GetSimulation()
        {
            return Simulation.Instance.Native;
        }

        protected abstract bool Initialize();
    }
}
