using System;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Interface for the post-processing controller in the scene.
    /// </summary>
    public interface IPostProcessingManager
    {
        /// <summary>
        /// Applies post-processin settings depending in the day-time.
        /// </summary>
        /// <param name="currentDaytime">Param to decide what to apply.</param>
        void Apply(EnvironmentParams.TDaytime currentDaytime);
        /// <summary>
        /// Action fired by the HUD button to avoid post-processing.
        /// </summary>
        /// <param name="isOn"></param>
        void OnValueChanged(bool isOn);
    }
}
