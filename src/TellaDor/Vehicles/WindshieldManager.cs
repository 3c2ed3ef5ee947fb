/*
 * Connects a vehicle's glass materials to the weather. GetGlassMaterial scans the skinned mesh's
 * shared materials, picks a shader family by shader name and records it in static state. Init then
 * builds the matching GlassHelper, which receives every weather and intensity change. Injection
 * wires the environment and vehicle services either immediately or when they report ready, and
 * ceiling changes from the perception controller toggle rain before the weather is re-applied.
 * Because the detected shader type is static, the first vehicle scanned decides it for all
 * instances until Dispose resets the flag.
 */
using DynamicWaterNative;
using Perception;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.EnvironmentService;
using static TellaDor.Services.EnvironmentService.EnvironmentService;
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Vehicles
{
    public class WindshieldManager : MonoBehaviour, IWindshield
    {
        public WindshieldConfig _windshieldConfig;

        private IEnvironmentService _environmentService;
        private IVehicleService _vehicleService;
        private GlassHelper _glassHelper;
        private EnvironmentSetting _setting;
        private SkinnedMeshRenderer _vehicleSkinnedMesh;

        /// <summary>
        /// This flag is shared by all instances. Once it is set, GetGlassMaterial skips scanning
        /// and ShaderImpl keeps its earlier value.
        /// </summary>
        private static bool _materialInitialized = false;
        private bool _initialized;
        public static bool EnabledAmplify { get; private set; }
        public static ShaderType ShaderImpl { get; private set; }

        private IVehiclePerceptionController _vehiclePerceptionController;

        /// <summary>
        /// These strings are used as case-insensitive regex patterns matched anywhere in a shader
        /// name, so each one also matches longer names that contain it.
        /// </summary>
        private const string RegularExpression = "CustomShaders/Vehicles/SMKGlass";
        private const string RegularExpressionAmp = "CustomShaders/Vehicles/Glass";
        private const string RegularExpressionRainyGlass = "CustomShaders/Vehicles/Windshield";

        public GlassHelper GlassHelper => _glassHelper;
        public WindshieldConfig WindshieldConfig => _windshieldConfig;

        public enum ShaderType
        {
            SMK,
            AMP,
            Windshield3
        }

        [Zenject.Inject]
        private void Inject(IEnvironmentService environmentService, IVehicleService vehicleService, IConfiguration configuration)
        {
            _environmentService = environmentService;
            _vehicleService = vehicleService;
            _setting = configuration.GetSetting<EnvironmentSetting>();

            // Each service is handled immediately if it is ready, and otherwise on its ready
            // event. Both paths pass null as the service argument, which the handlers do not read.
            if (_environmentService.IsServiceReady)
                OnEnvironmentServiceReady(null);
            else
                _environmentService.OnServiceReady += OnEnvironmentServiceReady;

            if (_vehicleService.IsServiceReady)
                OnVehicleServiceReady(null);
            else
                _vehicleService.OnServiceReady += OnVehicleServiceReady;
        }

        private void OnVehicleServiceReady(IService service)
        {
            // Without a perception controller, ceiling events are never subscribed.
            if (_vehicleService.MainVehicle.PerceptionController == null)
                return;

            _vehiclePerceptionController = _vehicleService.MainVehicle.PerceptionController;
            _vehiclePerceptionController.OnCeilingChanged += OnCeilingChanged;
        }

        private void OnCeilingChanged(bool b)
        {
            // Under a ceiling, rain is disallowed. The current weather is then re-applied so the
            // helper picks up the change.
            _glassHelper.RainFallAllowed = !b;
            OnWeather(_environmentService.EnvironmentConfig.CurrentWeather); //Pa restablecer el shader de la lluvia;
        }

        private void OnEnvironmentServiceReady(IService service)
        {
            _environmentService.OnWeather += OnWeather;
            _environmentService.OnIntensity += OnIntensity;

            // Before Init this returns early because no helper exists yet. Init re-applies the
            // weather afterwards.
            OnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
        }

        public void Init(GameObject model)
        {
            // Repeat calls do nothing. Dispose leaves _initialized set, so Init also does nothing
            // on a disposed instance.
            if (_initialized)
            {
                return;
            }

            _vehicleSkinnedMesh = model.GetComponent<VehicleMeshDescriptor>().mainSkinnedMesh;

            // The result is ignored. If no material matches, ShaderImpl keeps its previous value,
            // which is SMK on first use because SMK is the enum's default.
            GetGlassMaterial(_vehicleSkinnedMesh);

            // Only the Windshield3 helper receives the config, while the other two receive this
            // GameObject instead.
            switch (ShaderImpl)
            {
                case ShaderType.SMK:
                    _glassHelper = new SMKGlassHelper(_environmentService, gameObject, _vehicleSkinnedMesh, _setting);
                    break;
                case ShaderType.AMP:
                    _glassHelper = new CustomGlassHelper(_environmentService, gameObject, _vehicleSkinnedMesh, _setting);
                    break;
                case ShaderType.Windshield3:
                    _glassHelper = new WindshieldHelper(_environmentService, _vehicleSkinnedMesh, _setting, WindshieldConfig);
                    break;
            }

            _initialized = true;

            // Weather is pushed here as well, to cover an environment service that became ready
            // before the helper existed.
            if (_environmentService != null && _environmentService.IsServiceReady)
                OnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
        }

        private void OnWeather(EnvironmentParams.TWeather weather)
        {
            if (_glassHelper == null)
                return;
            GlassHelper.OnWeather(weather);
        }

        private void OnIntensity(EnvironmentParams.TIntensity value)
        {
            if (_glassHelper == null)
                return;
            // An intensity change re-sends the whole current weather rather than the intensity
            // value itself.
            GlassHelper.OnWeather(_environmentService.EnvironmentConfig.CurrentWeather);
        }

        public void Dispose()
        {
            // Resetting the static flag makes the next GetGlassMaterial call rescan, which may
            // pick a different shader type.
            _materialInitialized = false;
            _environmentService.OnWeather -= OnWeather;
            _environmentService.OnIntensity -= OnIntensity;

            if (_vehiclePerceptionController != null)
                _vehiclePerceptionController.OnCeilingChanged -= OnCeilingChanged;

            GlassHelper.DisabledOnWeather();

            Camera camera = GetComponentInChildren<Camera>();

            // If a child camera has a render texture, it is released and detached.
            if (camera != null && camera.targetTexture != null)
            {
                camera.targetTexture.Release();
                camera.targetTexture = null;
            }

            _glassHelper = null;
        }

        public void SetInteriorGlassState(GLASS_STATE glassState)
        {
            GlassHelper.SetInteriorGlassState(glassState);
        }

        public static bool GetGlassMaterial(SkinnedMeshRenderer meshRenderer)
        {
            // Only a match ever sets this flag, so once any instance has found one, the method
            // returns true without scanning.
            if (_materialInitialized)
            {
                return _materialInitialized;
            }

            try
            {
                Regex regexPattern = new Regex(RegularExpression, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                Regex regexPatternAmp = new Regex(RegularExpressionAmp, RegexOptions.IgnoreCase | RegexOptions.Singleline);
                Regex regexPatternAmpRainyGlass = new Regex(RegularExpressionRainyGlass, RegexOptions.IgnoreCase | RegexOptions.Singleline);

                // Materials are checked in order, and each is tested against SMK, then AMP, then
                // Windshield3, and the first match wins. For example, a shader named
                // CustomShaders/Vehicles/Glass fails the SMK pattern and then matches AMP.
                foreach (var c in meshRenderer.sharedMaterials)
                {
                    // Null material slots are logged and skipped, so they do not stop the scan.
                    if (ObjectUtil.IsNull(c))
                    {
                        Debug.LogError("Hay materiales nulos en " + meshRenderer.name);
                        continue;
                    }


                    Match match = regexPattern.Match(c.shader.name);

                    if (match.Success)
                    {
                        _materialInitialized = true;
                        ShaderImpl = ShaderType.SMK;
                        return _materialInitialized;
                    }

                    match = regexPatternAmp.Match(c.shader.name);

                    if (match.Success)
                    {
                        _materialInitialized = true;
                        ShaderImpl = ShaderType.AMP;
                        return _materialInitialized;
                    }

                    match = regexPatternAmpRainyGlass.Match(c.shader.name);


                    if (match.Success)
                    {
                        _materialInitialized = true;
                        ShaderImpl = ShaderType.Windshield3;
                        return _materialInitialized;
                    }
                }

                // Returns false when nothing matched, and ShaderImpl is left unchanged.
                return _materialInitialized;
            }
            catch (Exception exception)
            {
                // Logs the exception with the renderer as context, then rethrows it so the caller
                // still sees the failure.
                Debug.LogException(exception, meshRenderer);

                throw;
            }
        }
    }
}
