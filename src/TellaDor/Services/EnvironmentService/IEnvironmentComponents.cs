using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Contains the list of environment components to be initialized from initializator.
    /// </summary>
    public interface IEnvironmentComponents
    {
        /// <summary>
        /// Read IsReady when subscribing to OnReady. A handler added after the event fired never
        /// hears it.
        /// </summary>
        event Action OnReady;
        bool IsReady { get; }
        void Initialize(Transform transform);
        DustCloudEnvironment DustCloudEnvironment { get; }
        IDeformableSurfaceEnvironment DeformableSurfaceEnvironment { get; }
        GameObject EnvEvents { get; }

        void SetGraphicVehicle(GameObject vehicle);
    }
}
