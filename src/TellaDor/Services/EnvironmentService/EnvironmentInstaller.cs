using System;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Scene installer of the environment: binds the kind of environment of the scenery (its settings'
    /// EnvironmentType), which the scene services read to configure themselves for it (with Unity the rearview
    /// service sets up the Enviro sky on its cameras).
    /// </summary>
    public class EnvironmentInstaller : SMKMonoInstaller
    {
        public Settings settings;

        public override void InstallBindings()
        {
            Container.BindInstance(settings.environmentType);
        }

        [Serializable]
        public class Settings
        {
            public enum EnvironmentType
            {
                Unity
            }

            public EnvironmentType environmentType;
        }
    }
}
