/*
 * Shows the instructor's environment controls (daytime, weather and precipitation intensity) and
 * keeps them in step with the environment service. InitializeComponent reads which weathers the
 * product configuration offers, hides the weather buttons it lacks, decides whether the intensity
 * group applies, and applies the service's current daytime, weather and intensity. Afterwards it
 * follows OnEnvConfiguration events, and on an ENVIRONMENT network error it re-applies the
 * service's current configuration; OnDisable removes both subscriptions. ShowComponent removes the
 * intensity group when none of rain, snow or hail is offered.
 */
using System.Linq;
using JetBrains.Annotations;
using TellaDor.Events;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Event;
using TellaDor.Services.Network.Messages;
using TellaDor.Services.Telemetry;
using TellaDor.Services.Training;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_PI_Environment : InstructorHComponent
    {
        private HDES_PI_Environment _environmentDescriptor;
        [Inject] private IEnvironmentService environmentService;
        [Inject] private INetworkMessageService networkMessageService;
        [Inject] private TellaDor.Configuration.IConfiguration _configutation;
        
        /// <summary>
        /// Whether the product configuration lists each weather; filled by CheckItemsAvailability
        /// and read by FilterItems and the intensity check.
        /// </summary>
        private bool _containsRainy;
        private bool _containsCloudy;
        private bool _containsSunny;
        private bool _containsIcy;
        private bool _containsHail;
        private bool _containsSnow;

        /// <summary>
        /// True only when rain, snow or hail is offered; decides whether the intensity group
        /// survives ShowComponent and whether later changes update intensity.
        /// </summary>
        private bool _availableIntensityCategory;
        
        #region HComponent
        
        #region Implementations
        
        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);
            if (!_availableIntensityCategory)
            {
                RemoveIntensityCategory();
            }
        }

        private void RemoveIntensityCategory()
        {
            // Once the group has been destroyed, Unity's overloaded equality makes the destroyed
            // button compare equal to null, so later calls return here.
            if (_environmentDescriptor.LowIntensityButton == null)
            {
                return;
            }
            // The group is taken to be the button's great-grandparent. Deactivating it first hides
            // it at once, because Destroy only takes effect at the end of the frame.
            _environmentDescriptor.LowIntensityButton.transform.parent.parent.parent.gameObject.SetActive(false);
            Destroy(_environmentDescriptor.LowIntensityButton.transform.parent.parent.parent.gameObject);
        }

        /// <summary>
        /// Order matters: CheckItemsAvailability sets the flags that the intensity check and
        /// FilterItems read. Intensity is then applied from the service even when its group is
        /// unavailable, unlike in OnEnvironmentConfigurationChange.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _environmentDescriptor = (HDES_PI_Environment)descriptor;
            
            CheckItemsAvailability();
            CheckIntensityCategoryAvailability();
            FilterItems();
            
            SetDaytime(environmentService.EnvironmentConfig.CurrentDaytime);
            SetWeather(environmentService.EnvironmentConfig.CurrentWeather);
            SetIntensity(environmentService.EnvironmentConfig.CurrentIntensity);
            
            environmentService.OnEnvConfiguration += OnEnvironmentConfigurationChange;
            networkMessageService.onNetError += RestoreCurrentState;
        }

        private void FilterItems()
        {
            // Sets each weather button's parent object active only when the configuration lists
            // that weather, and hides it otherwise.
            _environmentDescriptor.SunnyButton.component.transform.parent.gameObject.SetActive(_containsSunny);
            _environmentDescriptor.CloudyButton.component.transform.parent.gameObject.SetActive(_containsCloudy);
            _environmentDescriptor.RainyButton.component.transform.parent.gameObject.SetActive(_containsRainy);
            _environmentDescriptor.FrozenButton.component.transform.parent.gameObject.SetActive(_containsIcy);
            _environmentDescriptor.HailButton.component.transform.parent.gameObject.SetActive(_containsHail);
            _environmentDescriptor.SnowButton.component.transform.parent.gameObject.SetActive(_containsSnow);
        }

        private void CheckItemsAvailability()
        {
            // Matches by enum name, so ProductWeathers entries must be spelled exactly like the
            // TWeather member names, for example RAINY.
            _containsRainy = _configutation.ProductWeathers.Contains(EnvironmentParams.TWeather.RAINY.ToString());
            _containsCloudy = _configutation.ProductWeathers.Contains(EnvironmentParams.TWeather.CLOUDY.ToString());
            _containsSunny = _configutation.ProductWeathers.Contains(EnvironmentParams.TWeather.SUNNY.ToString());
            _containsIcy = _configutation.ProductWeathers.Contains(EnvironmentParams.TWeather.ICY.ToString());
            _containsHail = _configutation.ProductWeathers.Contains(EnvironmentParams.TWeather.HAIL.ToString());
            _containsSnow = _configutation.ProductWeathers.Contains(EnvironmentParams.TWeather.SNOW.ToString());
        }
        
        private void CheckIntensityCategoryAvailability()
        {
            _availableIntensityCategory = _containsRainy || _containsSnow || _containsHail;
        }
        private void RestoreCurrentState(NetError obj)
        {
            // Other error kinds are ignored; for environment errors the controls are reset from
            // the service's stored configuration.
            if (obj.Equals(NetError.ENVIRONMENT))
            {
                OnEnvironmentConfigurationChange(environmentService.EnvironmentConfig);
            }
        }
        
        /// <summary>
        /// Shared by the service's change event and the network-error path, so both update the
        /// controls in the same way.
        /// </summary>
        private void OnEnvironmentConfigurationChange(IEnvironmentConfiguration environmentConfiguration)
        {
            SetDaytime(environmentConfiguration.CurrentDaytime);
            SetWeather(environmentConfiguration.CurrentWeather);
            if (_availableIntensityCategory)
            {
                SetIntensity(environmentConfiguration.CurrentIntensity);
            }
        }

        private void SetDaytime(EnvironmentParams.TDaytime daytime)
        {
            // Values without a case leave the toggles unchanged; DUSK maps to SunsetButton.
            switch (daytime)
            {
                case EnvironmentParams.TDaytime.DAWN:
                    (_environmentDescriptor.DawnButton as Toggle).isOn = true;
                    break;
                case EnvironmentParams.TDaytime.DAY:
                    (_environmentDescriptor.DayButton as Toggle).isOn = true;
                    break;
                case EnvironmentParams.TDaytime.DUSK:
                    (_environmentDescriptor.SunsetButton as Toggle).isOn = true;
                    break;
                case EnvironmentParams.TDaytime.NIGHT:
                    (_environmentDescriptor.NightButton as Toggle).isOn = true;
                    break;
            }
        }
        
        private void SetWeather(EnvironmentParams.TWeather weather)
        {
            switch (weather)
            {
                // Only the matching toggle is set on, and nothing here turns the others off.
                case EnvironmentParams.TWeather.SUNNY:
                    (_environmentDescriptor.SunnyButton.component as Toggle).isOn = true;
                    break;
                case EnvironmentParams.TWeather.CLOUDY:
                    (_environmentDescriptor.CloudyButton.component as Toggle).isOn = true;
                    break;
                case EnvironmentParams.TWeather.RAINY:
                    (_environmentDescriptor.RainyButton.component as Toggle).isOn = true;
                    break;
                case EnvironmentParams.TWeather.ICY:
                    (_environmentDescriptor.FrozenButton.component as Toggle).isOn = true;
                    break;
                case EnvironmentParams.TWeather.HAIL:
                    (_environmentDescriptor.HailButton.component as Toggle).isOn = true;
                    break;
                case EnvironmentParams.TWeather.SNOW:
                    (_environmentDescriptor.SnowButton.component as Toggle).isOn = true;
                    break;
            }
        }
        
        private void SetIntensity(EnvironmentParams.TIntensity intensity)
        {
            switch (intensity)
            {
                // Unlike daytime and weather, intensity sets the visual state of all three
                // buttons, so NONE clears every highlight.
                case EnvironmentParams.TIntensity.NONE:
                    ToggleVisualActivation(_environmentDescriptor.LowIntensityButton, false);
                    ToggleVisualActivation(_environmentDescriptor.ModerateIntensityButton, false);
                    ToggleVisualActivation(_environmentDescriptor.HighIntensityButton, false);
                    break;
                case EnvironmentParams.TIntensity.LOW:
                    ToggleVisualActivation(_environmentDescriptor.LowIntensityButton, true);
                    ToggleVisualActivation(_environmentDescriptor.ModerateIntensityButton, false);
                    ToggleVisualActivation(_environmentDescriptor.HighIntensityButton, false);
                    break;
                case EnvironmentParams.TIntensity.MODERATE:
                    ToggleVisualActivation(_environmentDescriptor.LowIntensityButton, false);
                    ToggleVisualActivation(_environmentDescriptor.ModerateIntensityButton, true);
                    ToggleVisualActivation(_environmentDescriptor.HighIntensityButton, false);
                    break;
                case EnvironmentParams.TIntensity.HIGH:
                    ToggleVisualActivation(_environmentDescriptor.LowIntensityButton, false);
                    ToggleVisualActivation(_environmentDescriptor.ModerateIntensityButton, false);
                    ToggleVisualActivation(_environmentDescriptor.HighIntensityButton, true);
                    break;
            }
        }

        #endregion
        #endregion
        
        void OnDisable()
        {
            // Removes the same handlers that InitializeComponent added.
            environmentService.OnEnvConfiguration -= OnEnvironmentConfigurationChange;
            networkMessageService.onNetError -= RestoreCurrentState;
        }
        
    }
}
