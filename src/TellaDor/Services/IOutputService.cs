/*
 * Global, disposable contract for physical feedback output. It covers starting and resetting the
 * feel, wheel vibration, force and road parameters, self-aligning torque, platform position,
 * acceleration and rotation, situational rumbles with a stop call, gearbox and steering locks, and
 * a raw float write to a BabelSignal.
 */
using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{

    public interface IOutputService: IDisposable, IGlobalService
    {
        void StartFeelingOutput();
        void SetDefaultFeeling();
        void SetWheelVibration(float intensity);
        /// <summary>
        /// One speed value goes with a lateral force and a shock value for each of the left and
        /// right sides.
        /// </summary>
        void UpdateFBBDynamic(float speed, float leftLateralForce, float leftShock, float rightLateralForce, float rightShock);
        void UpdateFBBWheel(float leftPressure, float rightPressure, float wheelType);
        void UpdateRoad(float friction, float rugosity);
        void UpdateSelfAligningTorque(float intensity);
        void PlatformToInitialPosition();
        void SetPlatformAcceleration(Vector3 acceleration);
        void SetPlatformRotation(Vector3 normalizedRotation);
        void RumbleOnSmoothTerrain(float intensity);
        void RumbleOnRoughTerrain(float intensity);
        void RumbleOnStallSituation();
        void RumbleOnIgnitionSituation(float intensity);
        void RumbleBrakePedal(float intensity);
        void StopRumbling();
        void LockGearbox(bool isLocked);
        void LockSteering(bool isLocked);
        void WriteValue(BabelSignal signal, float value);

    }
}
