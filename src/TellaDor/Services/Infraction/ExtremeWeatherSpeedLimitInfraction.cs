/*
 * Flags driving too fast for heavy bad weather. An environment configuration of high intensity
 * rain, storm or thunderstorm arms the check and lowers the allowed speed to a fraction of the
 * user's lane speed; any other configuration disarms it. Init subscribes to vehicle readiness and
 * to environment changes. Once the vehicle is ready, each frame feeds a speed-over-limit flag into
 * a FilteredSignalEdge, whose OnHigh event raises the infraction.
 */
using TellaDor.Services.EnvironmentService;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class ExtremeWeatherSpeedLimitInfraction : InfractionMonobehaviour
    {
        /// <summary>
        /// Fraction of the lane speed allowed in high intensity bad weather; the inspector clamps
        /// it to 0..1.
        /// </summary>
        [Range(0, 1), SerializeField] private float _highIntensityPercent = 0.5f;

        private IEnvironmentService _environmentService;
        private IVehicleService _vehicleService;
        private ITrafficService _trafficService;
        private IVehicleRigidbody _vehicleRigidbody;
        private FilteredSignalEdge _flankedSettedSpeedLimit;
        /// <summary>
        /// Multiplier applied to the lane speed. It is 1 whenever the weather does not arm the
        /// check.
        /// </summary>
        private float _speedPercent = 1;
        /// <summary>
        /// Set only by EnviroConfigHandler, and true only for high intensity rain, storm or
        /// thunderstorm. While false, Update does nothing.
        /// </summary>
        private bool _badweather = false;

        [Inject]
        private void Inject(IVehicleService vehicleService, ITrafficService trafficService,IEnvironmentService environmentService)
        {
            // Keeps Update from running until OnVehicleReady has created the rigidbody reference
            // and the edge.
            enabled = false;
            _environmentService = environmentService;
            _vehicleService = vehicleService;
            _trafficService = trafficService;
        }

        public override bool IsInfringing()
        {
            // Stays false until OnVehicleReady has built the edge.
            return _flankedSettedSpeedLimit != null && _flankedSettedSpeedLimit.RawSignal;
        }

        public override void Init()
        {
            _vehicleService.SubscribeVehicleReady(OnVehicleReady);
            _environmentService.OnEnvConfiguration += EnviroConfigHandler;
        }

        
        private void Update()
        {
            // Both guards are needed: _initialized waits for the vehicle, and _badweather limits
            // the check to the armed weather.
            if (!_initialized || !_badweather)
                return;

            // Abs counts reverse speed as well. For example, with a lane speed of 100 and a
            // fraction of 0.5 the limit is 50, so -60 km/h counts as exceeded.
            bool exceededSpeedLimit = Mathf.Abs(_vehicleRigidbody.SpeedInKilometersPerHour()) > _speedPercent * _trafficService.GetUserLaneSpeed();

            _flankedSettedSpeedLimit.Update(exceededSpeedLimit);
        }

        private void EnviroConfigHandler(IEnvironmentConfiguration environmentconfiguration)
        {   
            EnvironmentParams.TWeather weather = environmentconfiguration.CurrentWeather;
            switch (weather)
            {
                case EnvironmentParams.TWeather.RAINY:
                case EnvironmentParams.TWeather.STORM:
                case EnvironmentParams.TWeather.THUNDERSTORM:
                    // Moderate and low intensity fall to the same branch as any unlisted
                    // intensity, which leaves the check disarmed. The moderate weather infraction
                    // covers those cases.
                    switch (environmentconfiguration.CurrentIntensity)
                    {
                        case EnvironmentParams.TIntensity.HIGH:
                            _speedPercent = _highIntensityPercent;
                            _badweather = true;
                            break;
                        case EnvironmentParams.TIntensity.MODERATE:
                        case EnvironmentParams.TIntensity.LOW:
                        default:
                            _speedPercent = 1;
                            _badweather = false;
                            break;
                    }
                    break;
                default:
                    _speedPercent = 1;
                    _badweather = false;
                    break;
            }
        }

        private void OnVehicleReady()
        {
            _vehicleRigidbody = _vehicleService.MainVehicle.Dynamics.VehicleRigidbody;
            // The edge is built here rather than in Init because it must exist before Update is
            // enabled on the next line.
            _flankedSettedSpeedLimit = new FilteredSignalEdge(0.1f, 0.1f);
            _flankedSettedSpeedLimit.OnHigh += OnSettedSpeedLimitDetected;


            enabled = true;
            _initialized = true;
        }

        private void OnSettedSpeedLimitDetected()
        {
            FireInfractionEvent();
        }

        public override void Dispose()
        {
            if (_initialized)
            {
                // Unsubscribes only when initialized, because before OnVehicleReady the edge is
                // still null.
                _flankedSettedSpeedLimit.OnHigh -= OnSettedSpeedLimitDetected;

                _environmentService.OnEnvConfiguration -= EnviroConfigHandler;

            }

            base.Dispose();
        }
    }
}
