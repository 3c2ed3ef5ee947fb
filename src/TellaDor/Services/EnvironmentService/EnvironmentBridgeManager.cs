/*
 * Gives subclasses a one-time hook for when the scenery service gets ready. The hook is subscribed
 * only if a scenery service was injected and was not yet ready at Initialize. When it is absent or
 * already ready, the base class never calls OnSceneryServiceReady. SendBridgeReady sets the ready
 * flag and notifies listeners. The Apply and SetActive overloads do nothing here, so subclasses
 * override only what they carry.
 */
using System;
using TellaDor.Services.SceneryService;
using UnityEngine;
using Zenject;
using IConfiguration = TellaDor.Configuration.IConfiguration;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// Base of the managers that carry the environment to other systems of the scene (post-processing, shadows ...).
    /// Their settings come with the scenery: when the scenery service gets ready after Initialize, OnSceneryServiceReady reads them again.
    /// </summary>
    public abstract class EnvironmentBridgeManager : IEnvironmentBridgeManager
    {
        /// <summary>
        /// Optional injection: the field stays null when no scenery service is bound, which is why
        /// every use checks it first.
        /// </summary>
        [InjectOptional]
        protected ISceneryService _sceneryService;

        protected IConfiguration _configuration;

        public bool IsBridgeReady { get; private set; }
        public event Action OnBridgeReady;

        protected EnvironmentBridgeManager(IConfiguration configuration)
        {
            _configuration = configuration;
        }

        public virtual void Initialize(Transform transform)
        {
            if (ObjectUtil.IsNotNull(_sceneryService) && !_sceneryService.IsServiceReady)
            {
                _sceneryService.OnServiceReady += SceneryServiceReady;
            }
        }

        private void SceneryServiceReady(IService service)
        {
            // Unsubscribing before forwarding keeps a later ready event from running the subclass
            // hook a second time.
            _sceneryService.OnServiceReady -= SceneryServiceReady;
            OnSceneryServiceReady(service);
        }

        protected abstract void OnSceneryServiceReady(IService service);

        protected void SendBridgeReady()
        {
            // The flag is set before the event, so listeners that read IsBridgeReady already see
            // true.
            IsBridgeReady = true;
            if (ObjectUtil.IsNotNull(OnBridgeReady))
            {
                OnBridgeReady();
            }
        }

        public virtual void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
        {
        }

        public virtual void Apply(EnvironmentParams.TDaytime daytime)
        {
        }

        public virtual void Apply(EnvironmentParams.TWeather weather, EnvironmentParams.TIntensity intensity)
        {
        }

        public virtual void SetActive(bool isOn)
        {
        }

        public virtual void Dispose()
        {
            // Removing a handler that was never added is harmless for C# events, so Dispose does
            // not need to know whether Initialize subscribed.
            if (ObjectUtil.IsNotNull(_sceneryService))
            {
                _sceneryService.OnServiceReady -= SceneryServiceReady;
            }
        }
    }
}
