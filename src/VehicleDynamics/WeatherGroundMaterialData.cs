/*
 * Grip range and drag of one ground material under one weather.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using Utils;

namespace VehicleDynamics{

	[Serializable]
	public class WeatherGroundMaterialData {
		public enum Weather {
			Dry,
			Wet,
			Snowy,
            Icy,
            Snow15,
            Snow30,
            Snow40,
            Chains,
            Aquaplaning
        }

		public Weather weather;

        [Vector2Range(0f, 1f, true)]
        public Vector2 grip = Vector2.one;

		[Range(0f, 10f)]
		public float drag;

		public float GetGrip() {
			return GetGrip(0.5f); //El valor 0.5f es para un neutral
		}

		public float GetGrip(float intensity) {
			// Mathf.Lerp clamps intensity to 0..1: grip (0.4, 0.8) gives 0.6 at 0.5 and 0.4 at 0.
			return Mathf.Lerp(grip.x, grip.y, intensity);
		}

		public float GetDrag() {
			return drag;
        }

	}
}
