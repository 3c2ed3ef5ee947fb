/*
 * Simplified feedback for motorcycles. Every frame it sends normalized speed as steering torque,
 * plus local acceleration, rotation and engine vibration, with vibration cut to zero while the
 * rider has fallen off. It has no load or respawn gating: readiness is set as soon as the vehicle
 * is ready.
 */
using TellaDor.Services;
using VehicleDynamics;

namespace TellaDor.Feedback
{
    /// <summary>
    /// Forcefeedback para motocicletas, es una version simplificada del FFB.
    /// </summary>
    internal class MotorcycleForcefeedbackHardwareConnection : BaseForcefeedbackHardwareConnection
    {
        private IFallOff fallOffController;
        private IVehicleInput vehicleInput;

        public override void Init()
        {
            fallOffController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IFallOff>();
            vehicleInput = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IVehicleInput>();
            StartFeelingOutput();
        }

        protected override void OnVehicleReady()
        {
            // Set before the base call, which fetches the sensor controller and runs Init, so
            // Update starts sending on the following frames.
            isReady = true;
            base.OnVehicleReady();
        }

        private void StartFeelingOutput()
        {
            hardwareConnection.StartFeelingOutput();
            hardwareConnection.PlatformToInitialPosition();
        }

        public override void UpdateHardwareFeedback()
        {
            var rotationNormalized = mainVehicleSensorController.RotationNormalized;
            var accelerationsAsRotations = mainVehicleSensorController.LocalAccelerationForPlatform;
            var speed = mainVehicleSensorController.SpeedNormalized;
            var vibration = fallOffController.IsFallOff ? 0 : mainVehicleSensorController.EngineVibrationNormalized;
            
            hardwareConnection.UpdateSelfAligningTorque(speed);
            hardwareConnection.SetPlatformAcceleration(accelerationsAsRotations);
            hardwareConnection.SetPlatformRotation(rotationNormalized);
            hardwareConnection.RumbleOnSmoothTerrain(vibration);
        }

        public override void Finish()
        {
            // Stops per-frame output before zeroing the rotation and stopping the rumble.
            isReady = false;
            hardwareConnection.SetPlatformRotation(UnityEngine.Vector3.zero);
            hardwareConnection.StopRumbling();
        }
    }
}
