// Stand-in for Zenject's installers: MonoInstaller (a MonoBehaviour) and ScriptableObjectInstaller<TDerived>
// (a ScriptableObject), each with the Container it installs into and InstallBindings. A context injects
// each installer with its container, then calls InstallBindings, in order.
using System;
using UnityEngine;

namespace Zenject
{
    internal interface IInstaller
    {
        void InstallBindings();
    }

    public class MonoInstaller : MonoBehaviour, IInstaller
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public virtual void InstallBindings()
        {
            throw new NotImplementedException("Installer '" + GetType().FullName + "' does not override InstallBindings.");
        }

        // As Zenject's: defined so that installers may override it (Unity then shows their enabled box).
        public virtual void Start()
        {
        }
    }

    public class ScriptableObjectInstaller : ScriptableObject, IInstaller
    {
        [Inject]
        protected DiContainer Container { get; set; }

        public virtual void InstallBindings()
        {
            throw new NotImplementedException("Installer '" + GetType().FullName + "' does not override InstallBindings.");
        }
    }

    public class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller
        where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }
}
