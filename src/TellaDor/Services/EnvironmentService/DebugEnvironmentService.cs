/*
 * A minimal environment service that satisfies IEnvironmentService without running weather or
 * daytime. InitializeInScene builds a fixed preset list, creates a fresh EnvironmentConfiguration,
 * marks the service ready and raises OnServiceReady; EnvironmentConfig then returns that
 * configuration. Most control and query methods throw NotSupportedException, so callers must not
 * drive weather, intensity, wind, modifiers or quality through it. IsLowVisibility returns false,
 * and the other events declared here are not raised by any shown code.
 */
using System;
using System.Collections.Generic;
using DynamicWaterNativeWrapper;
using Entities;
using PlayerManager;
using TellaDor.Services.TeleporterService;
using TellaDor.Services.VR;
using SRNetwork;
using SRNetwork.Networking;
using UnityEngine;
using VehicleDynamics;
using ioc.Core;

namespace TellaDor.Services.EnvironmentService
{
    public class DebugEnvironmentService : MonoService, IEnvironmentService
    {
        public override string ServiceName => "IEnvironmentService";
        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        private Light sunLight;
        /// <summary>
        /// Backing field for IsServiceReady; it stays false until InitializeInScene finishes.
        /// </summary>
        private bool _IsServiceReady;
        /// <summary>
        /// Filled by CreateEnvironmentPresets during InitializeInScene; it is null before that.
        /// </summary>
        private List<DebugEnvironmentPreset> debugPresets;
        /// <summary>
        /// Created empty in InitializeInScene and exposed through EnvironmentConfig; it is null
        /// before initialization.
        /// </summary>
        private EnvironmentConfiguration _currentEnvironmentConfig;

        public EnvironmentParams.TDaytime CurrentDaytime { get; private set;}
        public EnvironmentParams.TWeather CurrentWeather { get;private set; }
        public EnvironmentParams.TIntensity CurrentIntensity { get; private set; }
        public EnvironmentParams.TIntensity CurrentIntensityWind { get; private set; }
        /// <summary>
        /// Getter-only with no initializer, so it keeps the enum's default value.
        /// </summary>
        public EnvironmentParams.TDirection CurrentDirectionWind { get; }
        /// <summary>
        /// Has no initializer or setter, so it is always null.
        /// </summary>
        public List<EnvironmentParams.TModifier> CurrentModifierEvents { get; }
        /// <summary>
        /// Throws on every call, like the other modifier queries below, so modifier state cannot be
        /// read from this service.
        /// </summary>
        public IModifierEnvironment GetModifierEnabled(EnvironmentParams.TModifiers modifiersType)
        {
          throw new NotSupportedException();
        }

        public List<EnvironmentParams.TModifiers> GetTypesEnabled()
        {
            throw new NotSupportedException();
        }

        public List<IModifierEnvironment> GetModifiersEnabled()
        {
            throw new NotSupportedException();
        }

        public int CurrentIntensityLists { get; set; }
        public List<IModifierEnvironment> ModifiersApplied { get; private set; }

        public event EnvironmentConfig OnEnvConfiguration;
        public event Daytime OnDaytime;
        public event Weather OnWeather;
        public event EnvModifier OnEnvModifier;
        public event Intensity OnIntensity;

        public IEnvironmentConfiguration EnvironmentConfig
        {
            get { return _currentEnvironmentConfig; }
        }
        /// <summary>
        /// Getter-only with no initializer, so it stays at the type's default.
        /// </summary>
        public EnvironmentConditions Conditions { get; }
        /// <summary>
        /// Ignores exerciseConfiguration. The presets and configuration are created before
        /// IsServiceReady turns true and listeners are notified, so a listener that reads
        /// EnvironmentConfig in its handler gets a non-null object.
        /// </summary>
        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            CreateEnvironmentPresets();

            _currentEnvironmentConfig = new EnvironmentConfiguration();

            IsServiceReady = true;
            // Raises OnServiceReady only when ObjectUtil.IsNotNull accepts the event field.
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        /// <summary>
        /// Has nothing to release, because the service holds no subscriptions or scene objects.
        /// </summary>
        public void FinalizeInScene()
        {
            
        }

        public void OnExerciseEndInScene()
        {
            
        }

        public bool IsServiceReady
        {
            get { return _IsServiceReady; }
            private set { _IsServiceReady = value; }
        }

        /// <summary>
        /// Builds a new list on each call, so a repeated initialization does not duplicate entries.
        /// It adds one sunny preset with 0 and three rainy presets with 0, 0.5 and 1.
        /// </summary>
        private void CreateEnvironmentPresets()
        {
            debugPresets = new List<DebugEnvironmentPreset>();
            debugPresets.Add(new DebugEnvironmentPreset(EnvironmentParams.TWeather.SUNNY, 0));
            debugPresets.Add(new DebugEnvironmentPreset(EnvironmentParams.TWeather.RAINY, 0));
            debugPresets.Add(new DebugEnvironmentPreset(EnvironmentParams.TWeather.RAINY, 0.5f));
            debugPresets.Add(new DebugEnvironmentPreset(EnvironmentParams.TWeather.RAINY, 1));
        }

        /// <summary>
        /// Throws, like every weather, intensity, wind, bridge and quality method below. Only the
        /// property getters, InitializeInScene and IsLowVisibility return without an exception.
        /// </summary>
        public void NextDaytime()
        {
            throw new NotSupportedException();
        }

        public void NextWeather()
        {
            throw new NotSupportedException();
        }

        public void SetModifier(EnvironmentParams.TDaytime daytime)
        {
            throw new NotSupportedException();
        }

        public void SetModifier(EnvironmentParams.TWeather sunny)
        {
            throw new NotSupportedException();
        }

        public void OverrideModifier(EnvironmentParams.TWeather overrideWeather, EnvironmentParams.TIntensity overrideIntensity)
        {
            throw new NotSupportedException();
        }

        public void SetModifier(EnvironmentParams.TModifier modifierEnvironment)
        {
            throw new NotSupportedException();
        }

        public void SetModifier(EnvironmentParams.TModifier modifierEnvironment, bool toBeEnabled)
        {
            throw new NotSupportedException();
        }

        public void SetModifier(IModifierEnvironment modifierEnvironment, EnvironmentParams.TIntensity intensity)
        {
            throw new NotSupportedException();
        }

        public void UpIntensity()
        {
            throw new NotSupportedException();
        }

        public void DownIntensity()
        {
            throw new NotSupportedException();
        }

        public void SetIntensity(EnvironmentParams.TIntensity intensity)
        {
            throw new NotSupportedException();
        }

        public void SetModifier(EnvironmentParams.TModifiers modifierEnvironment)
        {
            throw new NotSupportedException();
        }

        public event ModifierChange OnModifierEnabled;
        public event ModifierChange OnModifierDisabled;
        public event ModifierValidate OnValidateFail;
        
        public EnvironmentParams.TIntensity GetIntensity()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns a fixed false, unlike most queries on this service, which throw.
        /// </summary>
        public bool IsLowVisibility()
        {
            return false;
        }

        public void SetActiveBridgeManager(bool isOn)
        {
            throw new NotSupportedException();
        }

        public event WindConfig OnWindConfiguration;
        public void SetWindIntensity(EnvironmentParams.TIntensity intensity)
        {
            throw new NotSupportedException();
        }

        public void SetWindDirection(EnvironmentParams.TDirection direction)
        {
            throw new NotSupportedException();
        }

        public void DownWindIntensity()
        {
            throw new NotSupportedException();
        }

        public void UpWindIntensity()
        {
            throw new NotSupportedException();
        }

        public void UpdatedQuality()
        {
            throw new NotSupportedException();
        }

        public void UpdateQualityOut()
        {
            throw new NotSupportedException();
        }
    }
}
