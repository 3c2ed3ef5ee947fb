/*
 * Reads the simulator's display hardware settings from the injected configuration once, during
 * global initialization, and keeps them in fields for the getters. Each of the three values falls
 * back to a default when its read throws: "OpenVR" for the VR device, and 0 for the monitors angle
 * and the screen distance. After storing the values the service marks itself ready and raises
 * OnServiceReady, so the getters return null and zeros if called before GlobalInitialization. Only
 * the VR presence check queries the XR runtime each time it is called.
 */
using System;
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.XR;
using Zenject;

namespace TellaDor.Services.HardwareService
{
    /// <summary>
    /// Describes the simulator's display hardware from the configuration: the VR device, and the angle
    /// between the monitors and their distance from the driver.
    /// </summary>
    public class HardwareService : IHardwareService
    {
        private const string VRDeviceKey = "Configuration_VR_Device";
        private const string MonitorsAngleKey = "Configuration_Monitors_Angle";
        private const string ScreenDistanceKey = "Configuration_Screen_Distance";
        private const string DefaultVRDevice = "OpenVR";

        [Inject] private IConfiguration configuration;

        private readonly string logTag = typeof(HardwareService).Name;
        private string vrDevice;
        private float monitorsAngle;
        private float screenDistance;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            vrDevice = ReadValue(VRDeviceKey, configuration.GetStrValue, DefaultVRDevice);
            monitorsAngle = ReadValue(MonitorsAngleKey, configuration.GetFloatValue, 0f);
            screenDistance = ReadValue(ScreenDistanceKey, configuration.GetFloatValue, 0f);
            Debug.Log($"{logTag} VR device {vrDevice}, monitors angle {monitorsAngle}, screen distance {screenDistance} mm");

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// Generic wrapper so the string and float reads share one fallback path: an exception of
        /// any type from read counts as the key being unconfigured, and defaultValue is returned
        /// after a log line. For example, if GetFloatValue throws for the angle key, monitorsAngle
        /// becomes 0f and the other two reads still run.
        /// </summary>
        private T ReadValue<T>(string key, Func<string, T> read, T defaultValue)
        {
            try
            {
                return read(key);
            }
            catch (Exception)
            {
                Debug.Log($"{logTag} {key} is not configured: {defaultValue} is used");
                return defaultValue;
            }
        }

        public string GetVRDevice()
        {
            return vrDevice;
        }

        public bool IsVRActiveAndConnected()
        {
            // Not cached, so it reports whether XR is enabled and a headset is present at the
            // moment of the call, independent of the configured device name.
            return XRSettings.enabled && XRDevice.isPresent;
        }

        public float GetMonitorsAngle()
        {
            return monitorsAngle;
        }

        // Return distance In mm
        public float GetScreenDistanceFromDriver()
        {
            return screenDistance;
        }
    }
}
