using System;

namespace TellaDor.Services.EnvironmentService
{
    // To be implemented from TEnvMod.
    /// <summary>
    /// Data object with parameters when controlling the activation of a modifier in the scene.
    /// </summary>
    public interface IModifierEnvironment
    {
        /// <summary>
        /// Configuration Id of the modifier enabled in current scene environment.
        /// </summary>
        String ConfigurationId { get; set; }

        /// <summary>
        /// ModifiersManager type of the modifier enabled in current scene environment.
        /// </summary>
        EnvironmentParams.TModifiers ModifierType { get; }
    }
}
