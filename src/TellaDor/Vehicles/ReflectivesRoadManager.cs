/*
 * Switches the EMISSION keyword on every distinct shared material under this object's renderers.
 * The keyword is on only when at least one of three data-bus light signals is on and the inspector
 * flag for the current daytime is set. Initialize, run by Zenject injection, gathers the materials
 * and then hooks the data bus and the environment service, either at once if each is ready or
 * later from its ready event. Light changes feed a counter and configuration events pick a daytime
 * flag; both paths end in UpdateMaterial.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using Zenject;

namespace TellaDor.Vehicles
{
    public class ReflectivesRoadManager : MonoBehaviour
    {
        private IDataBusService _dataBusService;
        private IEnvironmentService _environmentService;
        private bool _isEnabled;
        /// <summary>
        /// Number of light signals reported on: raised by each true value and lowered, never below
        /// zero, by each false one.
        /// </summary>
        private int _lightsEnabled;
        /// <summary>
        /// Shared materials, so a keyword change reaches every renderer that uses them, not only
        /// this object's.
        /// </summary>
        private List<Material> _material = new List<Material>();
        /// <summary>
        /// Flag for the current daytime; false until the first configuration event, so emission
        /// stays off until then.
        /// </summary>
        private bool _environmentCondition;
        
        /// <summary>
        /// Inspector switches: emission may show only in the daytimes whose flag is true.
        /// </summary>
        public bool _dawn;
        public bool _day;
        public bool _dusk;
        public bool _night;

        [Inject]
        private void Initialize(IDataBusService dataBusService, IEnvironmentService environmentService)
        {
            _dataBusService = dataBusService;
            _environmentService = environmentService;
            var renderers = GetComponentsInChildren<Renderer>();
            foreach (var item in renderers)
            {
                foreach (var material in item.sharedMaterials)
                {
                    // Skips materials already collected, since several renderers can share one.
                    if(!_material.Contains(material))
                        _material.Add(material);
                }
            }

            if (_dataBusService.IsServiceReady)
            {
                // The handler ignores its argument, so null is passed for the immediate call.
                OnServiceReady(null);
            }
            else
            {
                _dataBusService.OnServiceReady += OnServiceReady;
            }

            if (_environmentService.IsServiceReady)
            {
                EnvironmentServiceOnServiceReady(null);
            }
            else
            {
                _environmentService.OnServiceReady += EnvironmentServiceOnServiceReady;
            }
        }

        private void OnServiceReady(IService service)
        {
            // All three keys share one handler, so the counter sums them: beam on gives 1, fog on
            // gives 2, and beam off gives 1, which still allows emission.
            _dataBusService.SubscribeOnChangeValue(DataBusKey.BeamLights, OnLights);
            _dataBusService.SubscribeOnChangeValue(DataBusKey.FullBeamLights, OnLights);
            _dataBusService.SubscribeOnChangeValue(DataBusKey.FrontFogLights, OnLights);
        }

        private void EnvironmentServiceOnServiceReady(IService service)
        {
            // No daytime is read here, so the condition changes only when a configuration event
            // arrives.
            _environmentService.OnEnvConfiguration += EnvironmentServiceOnEnvConfiguration;
        }
        
        private void EnvironmentServiceOnEnvConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            // A daytime outside these four cases keeps the previous flag, but the materials are
            // still refreshed.
            switch (environmentConfiguration.CurrentDaytime)
            {
                 case EnvironmentParams.TDaytime.DAWN:
                    _environmentCondition = _dawn;
                    break;
                 case EnvironmentParams.TDaytime.DAY:
                     _environmentCondition = _day;
                    break;
                 case EnvironmentParams.TDaytime.DUSK:
                     _environmentCondition = _dusk;
                     break;
                 case EnvironmentParams.TDaytime.NIGHT:
                     _environmentCondition = _night;
                     break;
            }
            UpdateMaterial();
        }

        private void OnLights(DataBusObject data)
        {            
            // The value must be a boxed bool, or the cast throws.
            if ((bool)data.Value)
                _lightsEnabled += 1;
            else
            {
                if (_lightsEnabled > 0)
                    _lightsEnabled -= 1;
            }
            
            _isEnabled = _lightsEnabled != 0;
            
            UpdateMaterial();
        }

        private void UpdateMaterial()
        {
            foreach (var item in _material)
            {
                // Both the lights and the daytime flag must allow emission; otherwise the keyword
                // is turned off.
                if (_isEnabled && _environmentCondition)
                    item.EnableKeyword("EMISSION");
                else
                    item.DisableKeyword("EMISSION");
            }
        }

        private void OnDestroy()
        {
            Destroy();
        }

        private void Destroy()
        {
            // Removing a handler that was never added, such as the ready handler when a service
            // was already ready, has no effect.
            _dataBusService.OnServiceReady -= OnServiceReady;
            _environmentService.OnServiceReady -= EnvironmentServiceOnServiceReady;
            _environmentService.OnEnvConfiguration -= EnvironmentServiceOnEnvConfiguration;
            UnsubscribeToLights();
        }

        private void UnsubscribeToLights()
        {
            if (ObjectUtil.IsNotNull(_dataBusService))
            {
                _dataBusService.UnsubscribeOnChangeValue(DataBusKey.BeamLights, OnLights);
                _dataBusService.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, OnLights);
                _dataBusService.UnsubscribeOnChangeValue(DataBusKey.FrontFogLights, OnLights);
            }
        }
    }
}
