/*
 * Decides once, at global initialization, whether the simulator runs in VR, and serves the
 * calibrated pose of each cockpit piece from the player preferences. GlobalInitialization reads
 * the configuration flag into usesVR, logs the result and then marks the service ready. IsVR
 * combines that cached flag with the live XR setting on each call. Both calibration getters build
 * a preference key from the piece and share ReadCalibration, which turns a missing or malformed
 * value into INVALID_POSITION.
 */
using System;
using System.Globalization;
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.XR;
using Zenject;

namespace TellaDor.Services.VR
{
    /// <summary>
    /// Global virtual reality state. VR is on when the configuration asks for it (Configuration_Uses_VR) and the
    /// XR device is enabled. The calibration of each cockpit piece is kept in the player preferences as
    /// "VRCalibration_[piece]_Position" and "VRCalibration_[piece]_Rotation", three numbers "x;y;z".
    /// </summary>
    public class GlobalVRService : IGlobalVRService
    {
        /// <summary>
        /// Vector3 is a struct and cannot be null, so this far-off value is returned for both
        /// position and rotation when a piece has no usable calibration.
        /// </summary>
        private static readonly Vector3 INVALID_POSITION = new Vector3(5000, 5000, 5000);

        [Inject] private IConfiguration configuration;

        private readonly string logTag = typeof(GlobalVRService).Name;
        private bool usesVR;

        public string ServiceName { get { return GetType().ToString(); } }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public void GlobalInitialization()
        {
            try
            {
                // Any value other than 0 turns VR on. A missing key or any exception from the
                // configuration leaves it off, so initialization still reaches the ready event.
                usesVR = configuration.GetIntValue("Configuration_Uses_VR") != 0;
            }
            catch (Exception)
            {
                usesVR = false;
            }
            // The log goes through IsVR, so it reports off when the flag is set but XR is disabled
            // at this moment.
            Debug.Log($"{logTag} VR {(IsVR() ? "on" : "off")}");

            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        public bool IsVR()
        {
            // XRSettings.enabled is read on each call, so the answer can change after
            // initialization even though usesVR does not.
            return usesVR && XRSettings.enabled;
        }

        public Vector3 GetCalibratedPosition(CalibrableObject.CalibrablePiece piece)
        {
            return ReadCalibration("VRCalibration_" + piece + "_Position");
        }

        public Vector3 GetCalibratedRotation(CalibrableObject.CalibrablePiece piece)
        {
            return ReadCalibration("VRCalibration_" + piece + "_Rotation");
        }

        private Vector3 ReadCalibration(string key)
        {
            // An absent key gives the empty string, which splits into a single element and so
            // fails the length check below.
            var values = PlayerPrefs.GetString(key, string.Empty).Split(';');
            float x, y, z;
            // Exactly three invariant-culture numbers are needed: "1.5;0;-2" gives (1.5, 0, -2),
            // while "1,5;0;-2" or a fourth value returns the sentinel.
            if (values.Length != 3
                || !float.TryParse(values[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                || !float.TryParse(values[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
                || !float.TryParse(values[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z))
            {
                return INVALID_POSITION;
            }
            return new Vector3(x, y, z);
        }
    }
}
