/*
 * Sends the main vehicle's sensor data to the feedback platform for the electric forklift. Init
 * stores the breakdown controller and waits for the orchestrator's load-complete event. That
 * handler subscribes to respawns and breakdown toggles, starts the hardware output and resets the
 * platform. Per-frame output starts only once IsReady latches true, and a respawn clears the latch
 * so feedback waits again. Finish removes the subscriptions, resets the platform and clears both
 * flags.
 */
using System;
using TellaDor.Services;
using UnityEngine;
using VehicleDynamics.Breakdown;

#pragma warning disable CS0618 // Type or member is obsolete

namespace TellaDor.Feedback
{
    /// <summary>
    /// Forcefeedback para el Forklift eléctrico, es una variante del FFB sin la vibración de los pedales.
    /// </summary>
    public class ElectricForkliftFFBHardwareConnection : BaseForcefeedbackHardwareConnection
    {
        private IBreakdownController mainVehicleBreakdownController;
        private bool isLoadCompleted;

        /// <summary>
        /// Runs from the base OnVehicleReady, so MainVehicle and the sensor controller are already
        /// set.
        /// </summary>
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

        [Range(0, 1)]
        [Tooltip("Porcentaje de la velocidad normalizada a partir del cual se envía vibracion a la plataforma")]
        public float RollingSpeedPercent = 0.25f;

        /// <summary>
        /// Called by the base Update only while IsReady returns true.
        /// </summary>
        public override void UpdateHardwareFeedback()
        {
            UpdateSelfAlignmentWheel();
            UpdatePlatformInertia();
            UpdatePlatformVibration();
            UpdateRotation();
        }

        private void UpdateSelfAlignmentWheel()
        {
            // The sign is dropped, so torque in either direction gives the same magnitude.
            var absSelfAlignmentTorqueNormalized = Mathf.Abs(mainVehicleSensorController.SelfAlignmentTorqueNormalized);
            hardwareConnection.UpdateSelfAligningTorque(absSelfAlignmentTorqueNormalized);
        }

        private void UpdatePlatformInertia()
        {
            var feedbackAccelerations = mainVehicleSensorController.LocalAccelerationForPlatform;
            hardwareConnection.SetPlatformAcceleration(feedbackAccelerations);
        }

        private void UpdatePlatformVibration()
        {
            float speed = mainVehicleSensorController.SpeedNormalized;

            // At or below the threshold no vibration is sent: with 0.25, a speed of 0.3 sends 0.3
            // and a speed of 0.25 sends 0.
            float vibrationEffect = speed > RollingSpeedPercent ? speed : 0f;
            hardwareConnection.RumbleOnIgnitionSituation(vibrationEffect);
        }

        private void UpdateRotation()
        {
            Vector3 rotationNormalized = mainVehicleSensorController.RotationNormalized;

            hardwareConnection.SetPlatformRotation(rotationNormalized);
        }

        #region Handle Vehicle Respawn

        /// <summary>
        /// Subscriptions are made here rather than in Init, so respawn and breakdown handling start
        /// only after loading.
        /// </summary>
        private void OnLoadComplete()
        {
            vehicleService.OnCompletedSpawn += OnCompletedVehicleRespawn;
            mainVehicleBreakdownController.OnToggled += OnBreakdownToggled;

            isLoadCompleted = true;
            StartFeelingOutput();
            // Clears isReady and zeros the platform, so output restarts only once IsReady is
            // satisfied again.
            OnCompletedVehicleRespawn();
        }

        private void OnBreakdownToggled(Breakdown breakdown)
        {
            // The lock follows IsBrokenDown, so a repair releases it; other breakdown ids are
            // ignored.
            switch (breakdown.Id)
            {
                case Id.ClutchBroken:
                    hardwareConnection.LockGearbox(breakdown.IsBrokenDown);
                    break;
                case Id.SteeringBroken:
                    hardwareConnection.LockSteering(breakdown.IsBrokenDown);
                    break;
            }
        }

        private void OnCompletedVehicleRespawn()
        {
            isReady = false;
            ResetForceFeedback();
        }

        /// <summary>
        /// Latches: once all four conditions hold, it stays true without rechecking until a respawn
        /// or Finish clears it. The suspension check makes output wait for the vehicle to settle.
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

        public override void Finish()
        {
            orchestrator.OnLoadComplete -= OnLoadComplete;
            vehicleService.OnCompletedSpawn -= OnCompletedVehicleRespawn;
            mainVehicleBreakdownController.OnToggled -= OnBreakdownToggled;
            ResetForceFeedback();
            isLoadCompleted = false;
            isReady = false;
        }

        /// <summary>
        /// These public methods forward straight to the output service without checking IsReady.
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
    }
}
