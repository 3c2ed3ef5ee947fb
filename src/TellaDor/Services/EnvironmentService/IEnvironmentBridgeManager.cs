/*
 * Declares an environment bridge that is initialized with a Transform and reports readiness
 * through IsBridgeReady and OnBridgeReady. It takes configuration, daytime, or
 * weather-with-intensity updates through its Apply overloads.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public interface IEnvironmentBridgeManager
    {
        bool IsBridgeReady { get; }
        event Action OnBridgeReady;
        void Initialize(Transform transform);
        void Apply(EnvironmentConfigurationParams environmentConfigurationOverride);
        void Apply(EnvironmentParams.TDaytime daytime);
        void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity);
        void SetActive(bool isOn);
        void Dispose();
    }
}
