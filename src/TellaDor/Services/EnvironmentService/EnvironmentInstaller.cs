using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Scene installer of the environment: binds the kind of environment of the scenery (its settings'
    /// EnvironmentType), which the scene services read to configure themselves for it (with Unity the rearview
    /// service sets up the Enviro sky on its cameras), the environment service from its prefab, and the environment
    /// components with the scenery's environment events prefab (if it has one). A Debug environment binds the debug
    /// environment service from the prefab and its empty components instead.
    /// </summary>
    public class EnvironmentInstaller : SMKMonoInstaller
    {
        public Settings settings;
        public GameObject environmentService;
        public GameObject environmentEvents;

        public override void InstallBindings()
        {
            Container.BindInstance(settings.environmentType);
            if (settings.environmentType == Settings.EnvironmentType.Debug)
            {
                Container.BindAllInterfaces<DebugEnvironmentService>().To<DebugEnvironmentService>().FromPrefab(environmentService).AsSingle();
                Container.Bind<IEnvironmentComponents>().To<DebugEnvironmentComponents>().AsSingle();
                return;
            }
            Container.BindAllInterfaces<EnvironmentService>().To<EnvironmentService>().FromPrefab(environmentService).AsSingle();
            Container.Bind<IEnvironmentComponents>().To<EnvironmentComponents>().AsSingle();
            if (environmentEvents != null)
            {
                Container.BindInstance(environmentEvents).WithId("environmentEvents").WhenInjectedInto<EnvironmentComponents>();
            }
        }

        [Serializable]
        public class Settings
        {
            public enum EnvironmentType
            {
                Unity,
                Debug
            }

            public EnvironmentType environmentType;
        }
    }
}
