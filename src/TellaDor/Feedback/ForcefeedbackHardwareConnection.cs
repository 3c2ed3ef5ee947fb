/*
 * Sends the main vehicle's telemetry to the user's feedback platform: steering torque from speed,
 * platform acceleration and rotation, terrain or engine rumble, and brake pedal vibration. Init
 * stores the breakdown controller and subscribes to the orchestrator's load-complete event. That
 * handler subscribes to respawns and breakdown toggles, starts the output and resets the platform.
 * IsReady gates every frame's output and is cleared on each respawn.
 */
using System;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.Serialization;
using VehicleDynamics;
using VehicleDynamics.Breakdown;

namespace TellaDor.Feedback
{
    /// <summary>
    /// Clase que envia la telemetria a la plataforma Feedback del usuario
    /// </summary>
    public class ForcefeedbackHardwareConnection : BaseForcefeedbackHardwareConnection
    {
        private IBreakdownController mainVehicleBreakdownController;
        private bool isLoadCompleted;

        [Range(0, 1)]
        [FormerlySerializedAs("groundRumbleMinBoundary")]
        public float groundVibrationMinBoundary = 0.3f;

        public override void Init()
        {
            mainVehicleBreakdownController = vehicleService.MainVehicle.BreakdownController;
            orchestrator.OnLoadComplete += OnLoadComplete;
        }

        private void StartFeelingOutput()
        {
            hardwareConnection.StartFeelingOutput();
            hardwareConnection.SetDefaultFeeling();
            hardwareConnection.PlatformToInitialPosition();
        }

        public override void UpdateHardwareFeedback()
        {
            UpdateSelfAlignmentWheel();
            UpdatePlatformInertia();
            UpdatePlatformVibration();
            UpdateRotation();
            UpdatePedalsVibration();
        }

        private void UpdateSelfAlignmentWheel()
        {
            // Speed in km/h is mapped from 0–200 onto 0–1 through MathUtils.Scale, and any speed
            // of 200 or more gives full torque.
            var vel = mainVehicleSensorController.SpeedInKmPerHour;

            float selfAligningTorque = 0;
            selfAligningTorque = vel >= 200 ? 1 : MathUtils.Scale(vel, 0, 200, 0, 1);
            hardwareConnection.UpdateSelfAligningTorque(selfAligningTorque);
        }

        private void UpdatePlatformInertia()
        {
            var feedbackAccelerations = mainVehicleSensorController.LocalAccelerationForPlatform;
            hardwareConnection.SetPlatformAcceleration(feedbackAccelerations);
        }

        private void UpdatePlatformVibration()
        {
            var groundVibration = mainVehicleSensorController.GroundVibrationNormalized;
            var engineVibration = mainVehicleSensorController.EngineVibrationNormalized;
            // Only one rumble is sent per frame. With the default 0.3 boundary, ground 0.5 sends a
            // rough-terrain rumble of 0.5, while ground 0.2 or exactly 0.3 sends the engine
            // vibration as a smooth-terrain rumble.
            if (groundVibration > groundVibrationMinBoundary)
            {
                hardwareConnection.RumbleOnRoughTerrain(groundVibration);
            }
            else
            {
                hardwareConnection.RumbleOnSmoothTerrain(engineVibration);
            }
        }

        private void UpdateRotation()
        {
            Vector3 rotationNormalized = mainVehicleSensorController.RotationNormalized;

            hardwareConnection.SetPlatformRotation(rotationNormalized);
        }

        private void UpdatePedalsVibration()
        {
            // Brake pedal vibration follows the sensor's normalized ABS value.
            var absVibration = mainVehicleSensorController.AbsVibrationNormalized;
            hardwareConnection.RumbleBrakePedal(absVibration);
        }

        #region Handle Vehicle Respawn

        /// <summary>
        /// Subscriptions wait for load completion. The final call resets the platform and clears
        /// isReady, so output waits for IsReady again.
        /// </summary>
        private void OnLoadComplete()
        {
            vehicleService.OnCompletedSpawn += OnCompletedVehicleRespawn;
            mainVehicleBreakdownController.OnToggled += OnBreakdownToggled;

            isLoadCompleted = true;
            StartFeelingOutput();
            OnCompletedVehicleRespawn();
        }

        /// <summary>
        /// Each lock follows IsBrokenDown, so a repair releases it; any other id does nothing.
        /// </summary>
        private void OnBreakdownToggled(Breakdown breakdown)
        {
            if (breakdown.Id == Id.ClutchBroken)
            {
                hardwareConnection.LockGearbox(breakdown.IsBrokenDown);
            }

            if (breakdown.Id == Id.SteeringBroken)
            {
                hardwareConnection.LockSteering(breakdown.IsBrokenDown);
            }
        }

        private void OnCompletedVehicleRespawn()
        {
            isReady = false;
            ResetForceFeedback();
        }

        /// <summary>
        /// Latches true once loading is complete, both services are ready and the suspension is
        /// stable. It is not rechecked until a respawn or Finish sets it false.
        /// </summary>
        protected override bool IsReady()
        {
            if (!isReady)
            {
                isReady = isLoadCompleted && vehicleService.IsServiceReady && hardwareConnection.IsServiceReady && mainVehicleSensorController.IsSuspensionStable;
            }

            return isReady;
        }

        public void ResetForceFeedback()
        {
            hardwareConnection.SetPlatformRotation(Vector3.zero);
            hardwareConnection.StopRumbling();
        }
        #endregion

        /// <summary>
        /// Unlike a respawn, this also restores the default feeling and clears isLoadCompleted, so
        /// IsReady stays false afterwards.
        /// </summary>
        public override void Finish()
        {
            orchestrator.OnLoadComplete -= OnLoadComplete;
            vehicleService.OnCompletedSpawn -= OnCompletedVehicleRespawn;
            mainVehicleBreakdownController.OnToggled -= OnBreakdownToggled;
            ResetForceFeedback();
            SetDefaultFeeling();
            isLoadCompleted = false;
            isReady = false;
        }

        #region Output

        /// <summary>
        /// Public pass-throughs to the output service, usable regardless of IsReady.
        /// </summary>
        public void RumbleOnRoughTerrain(float intensty)
        {
            hardwareConnection.RumbleOnRoughTerrain(intensty);
        }
        
        public void SetWheelVibration(float intensity)
        {
            hardwareConnection.SetWheelVibration(intensity);
        }
        
        public void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock)
        {
            hardwareConnection.UpdateFBBDynamic(speed, leftLateralForce, leftShock, rightLateralForce, rightShock);
        }
        
        public void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType)
        {
            hardwareConnection.UpdateFBBWheel(leftPressure, rightPressure, wheelType);
        }
        
        public void UpdateRoad(float friction, float rugosity)
        {
            hardwareConnection.UpdateRoad(friction, rugosity);
        }

        public void SetDefaultFeeling()
        {
            hardwareConnection.SetDefaultFeeling();
        }

        #endregion
    }
}
