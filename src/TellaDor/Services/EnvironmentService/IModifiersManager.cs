using System.Collections.Generic;
using TellaDor.Services.EnvironmentService.Shadow;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Class drived for each TModifierEnvironment.Works in each environment scene to configurate visually.
    /// </summary>

    public interface IModifiersManager
    {
        /// <summary>
        /// Typed as TModifiers, the same enum as IModifierEnvironment.ModifierType. The service's
        /// SetModifier takes the separate TModifier.
        /// </summary>
        EnvironmentParams.TModifiers ModifiersType { get; }

        void SetPresetDefault(IModifierEnvironment modifier);
        /// <summary>
        /// Takes the same override parameters as Apply, which is documented as called only once.
        /// </summary>
        void Initialize(EnvironmentConfigurationParams environmentConfigurationOverride);

        /// <summary>
        /// Apply to scene with the configurated parameters from constructor.
        /// Must be called one time.
        /// Recommended from EnvironmentOrchestrator.
        /// </summary>
        void Apply(EnvironmentConfigurationParams environmentConfigurationOverride);
        /// <summary>
        /// In state EnabledMode, it disables interactivity from user in a environment preset or event.
        /// In state DisabledMode it restore the configuration in the interactivity mode.
        /// </summary>
        void Revert();

        /// <summary>
        /// Is being destructed from EnvironmentOrchestrator
        /// Restore the scene.
        /// </summary>
        void Dispose();

        List<ModifierEnvironment> SetModifier(IModifierEnvironment modifierEnvironment, EnvironmentParams.TIntensity intensity);

        /// <summary>
        /// C# requires implementations to assign intensity on every normal return, whatever the
        /// bool result.
        /// </summary>
        bool UpIntensity(EnvironmentConfigurationParams environmentConfigurationOverride, out EnvironmentParams.TIntensity intensity);
        bool DownIntensity(EnvironmentConfigurationParams environmentConfigurationOverride, out EnvironmentParams.TIntensity intensity);
    }
}
