/*
 * Flags leaving the road with too large a share of the wheels. At injection it subscribes to the
 * vehicle's offroad controller, if there is one, and Init picks the allowed share of wheels from
 * the user's vehicle type. Each offroad report compares the share of wheels off the road with that
 * threshold. It fires once when the share is exceeded and re-arms when the share falls back or the
 * vehicle is reported on the road.
 */
using System.Linq;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Infraction
{
    public class OffroadInfraction : InfractionMonobehaviour
    {

        /// <summary>
        /// Allowed fractions of wheels off the road, chosen by vehicle type in
        /// CalculateWheelsPercentByVehicleType.
        /// </summary>
        public float wheelsPercentForLightVehicles = 0.1f;
        public float wheelsPercentForMediumVehicles = 0.25f;
        public float wheelsPercentForHeavyVehicles = 0.50f;
        private IVehicleService vehicleService;
        private VehicleDynamics.IVehicle query;
        private IOffroad offroadController;
        private bool _isInfringing;

        /// <summary>
        /// Fraction that must be strictly exceeded. Init sets it.
        /// </summary>
        private float _wheelsPercentOffroadForInfraction;

        [Inject]
        private void Resolve(IVehicleService vehicleService)
        {
            this.vehicleService = vehicleService;
            // Subscribing at injection rather than in Init means reports may arrive as soon as the
            // controller raises them. Vehicles without an offroad controller never receive
            // reports.
            offroadController = this.vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IOffroad>();

            if (offroadController != null)
            {
                offroadController.OnOffroad += OnOffroadDetected;
                offroadController.OnOnroad += OnOnroad;
            }
        }

        public override void Init()
        {
            // OnOffroadDetected divides by this vehicle's wheel count.
            query = vehicleService.MainVehicle.Dynamics;
            CalculateWheelsPercentByVehicleType();
        }

        private void CalculateWheelsPercentByVehicleType()
        {
            switch (vehicleService.StaticInfo.HudConfigurationParameters.UserVehicleType)
            {
                case UserVehicleType.Light:
                    _wheelsPercentOffroadForInfraction = wheelsPercentForLightVehicles;
                    break;
                case UserVehicleType.Medium:
                    _wheelsPercentOffroadForInfraction = wheelsPercentForMediumVehicles;
                    break;
                case UserVehicleType.Heavy:
                    _wheelsPercentOffroadForInfraction = wheelsPercentForHeavyVehicles;
                    break;
                default:
                    // Any unlisted vehicle type uses the light vehicle default.
                    _wheelsPercentOffroadForInfraction = 0.1f;
                    break;
            }
        }

        private void OnOffroadDetected(int numWheelsOffroad)
        {
            // The float cast avoids integer division. For example, with 4 wheels and the medium
            // 0.25 threshold, 1 wheel gives 0.25, which does not exceed the threshold, while 2
            // wheels give 0.5 and fire.
            if (numWheelsOffroad / (float)query.Wheels.WheelStates().Count() > _wheelsPercentOffroadForInfraction)
            {
                // Repeated reports while still over the threshold do not fire again.
                if (_isInfringing)
                    return;

                _isInfringing = true;
                FireInfractionEvent();
            }
            else
            {
                // Dropping to or below the threshold re-arms the infraction for the next
                // excursion.
                _isInfringing = false;
            }
        }

        private void OnOnroad()
        {
            _isInfringing = false;
        }

        public override bool IsInfringing()
        {
            return _isInfringing;
        }

        public override void Dispose()
        {
            // Only unhooks the handlers that were added, because Resolve subscribes only when the
            // controller exists. This override does not call base.Dispose.
            if (offroadController != null)
            {
                offroadController.OnOffroad -= OnOffroadDetected;
                offroadController.OnOnroad -= OnOnroad;
            }
        }
    }
}
