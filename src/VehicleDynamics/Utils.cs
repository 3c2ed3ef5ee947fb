/*
 * Static helpers that convert units and read vehicle state. Data-bus integers become floats by
 * dividing by a resolution, 1000 by default and 10000 for the brake and clutch inputs. Engine
 * values come from the vehicle's engine object when it has one and fall back to a default given by
 * the caller, and a theoretical top speed and braking distance are derived from these.
 */
using System.Linq;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics {
	public static class Utils {

		public const float MeterPerSecond2KilometerPerHour = 3.6f;
		/// <summary>
		/// Approximately 1/3.6.
		/// </summary>
		public const float KilometerPerHour2MeterPerSecond = 0.277f;
		/// <summary>
		/// About 2π/60.
		/// </summary>
		public const float Rpm2RadPerSecond = 0.1047f;

		/// <summary>
		/// Example: 12345 at the default resolution gives 12.345.
		/// </summary>
		public static float ODBII2Float(int ODBIIValueFormat, float resolution = 1000f) {
			return (float) ODBIIValueFormat / resolution;
		}

		public static int Float2ODBII(float floatValueFormat, float resolution = 1000f) {
			// The cast truncates toward zero: 1.2345 gives 1234.
			return (int) (floatValueFormat * resolution);
		}

		public static float SpeedInMeterPerSecond(VehicleBase vehicle) {
			return ODBII2Float(vehicle.data.Get(Channel.Vehicle, VehicleData.Speed));
        }

		/// <summary>
		/// Only a VPVehicleController supplies the gearbox data this needs; any other vehicle
		/// returns the default.
		/// </summary>
		public static float MaxSpeedInKmPerHour(VehicleBase vehicle, float defautlValue) {
            var vpVehicleController = vehicle as VPVehicleController;
            if (vpVehicleController != null) {
                return MaxSpeedInKmPerHour(vpVehicleController);
            }
			return defautlValue;
        }
        
		public static float GetMaxRpm(VehicleBase vehicle, float defaultValue)
		{
			var engine = (VehiclePhysics.Engine)vehicle.GetInternalObject(typeof(VehiclePhysics.Engine));
			if (engine != null)
			{
				// With the limiter on, the limiter's upper value is used as the maximum.
				if (!engine.settings.rpmLimiter)
				{
					return engine.settings.maxRpm;
				}
				else
				{
					return engine.settings.rpmLimiterMax;
				}
			}
			else
			{
				return defaultValue;
			}
		}

        public static float GetIdleRpm(VehicleBase vehicle, float defaultValue)
        {
            var engine = (VehiclePhysics.Engine)vehicle.GetInternalObject(typeof(VehiclePhysics.Engine));
            if (engine != null) {
                return engine.settings.idleRpm;
            } else {
                return defaultValue;
            }
        }

        public static float GetMinRpm(VehicleBase vehicle, float defaultValue)
        {
            var engine = (VehiclePhysics.Engine)vehicle.GetInternalObject(typeof(VehiclePhysics.Engine));
            if (engine != null) {
                // Example: idle 800 and stallBias 0.5 give 400.
                return engine.settings.idleRpm * engine.settings.stallBias;
            } else {
                return defaultValue;
            }
        }
        public static float MaxSpeedInKmPerHour(VPVehicleController vehicle)
		{
			var wheelRadius = vehicle.wheelState[0].wheelCol.radius;
			var differentialRatio = vehicle.differential.gearRatio;
			// Top speed is taken in the last forward gear, with the wheel radius of the first
			// wheel; Last throws on an empty ratio array.
			var lastGearRatio = vehicle.gearbox.forwardGearRatios.Last();
			var maxRpm = vehicle.engine.maxRpm;

			return MaxSpeedInKmPerHour(wheelRadius, differentialRatio, lastGearRatio, maxRpm);
		}

		public static float MaxSpeedInKmPerHour(float wheelRadius, float differentialRatio, float lastGearRatio, float maxRpm) {
			var radPerSecond = maxRpm * Rpm2RadPerSecond;
			// Example: radius 0.3, maxRpm 6000, differential 3.5, last gear 0.8 give 0.3 × 628.2 /
			// 2.8 ≈ 67.3 m/s, about 242 km/h.
			return (wheelRadius * radPerSecond) / (differentialRatio * lastGearRatio) * MeterPerSecond2KilometerPerHour;
		}

		public static float TheoricalBrakingDistanceInMeters(VehicleBase vehicle) {
			var speed = SpeedInMeterPerSecond (vehicle);
			// Holds the pitch angle in radians, not a sine. localEulerAngles.x lies in 0..360, and
			// the cosine of 355 degrees equals that of -5.
			float sinAlpha = vehicle.transform.localEulerAngles.x*Mathf.Deg2Rad;
			float friction = 0.65f;
			var gravity = 9.807f;

			// v² / (2 μ g cos θ): 20 m/s on level ground gives 400 / 12.75 ≈ 31.4 m.
			return (speed * speed) / (2 * friction * gravity * Mathf.Cos(sinAlpha)); ;
		}

		public static float GetBraking(VehicleBase vehicle) {
			return ODBII2Float(vehicle.data.Get(Channel.Input, InputData.Brake), 10000f);
		}

		public static bool IsBraking(VehicleBase vehicle) {
			// Any brake input above 5% counts as braking.
			return GetBraking(vehicle) > 0.05f;
		}

		public static int GetGearboxGear(VehicleBase vehicle) {
			return vehicle.data.Get(Channel.Vehicle, VehicleData.GearboxGear);
		}

		public static bool IsGearboxShifting(VehicleBase vehicle) {
			return (vehicle.data.Get(Channel.Vehicle, VehicleData.GearboxShifting) == 1);
		}

		public static float GetRpm(VehicleBase vehicle) {
			return ODBII2Float(vehicle.data.Get(Channel.Vehicle, VehicleData.EngineRpm));
		}

		public static float GetEngineTorque(VehicleBase vehicle) {
			return ODBII2Float(vehicle.data.Get(Channel.Vehicle, VehicleData.EngineTorque));
		}

		public static float GetEnginePower(VehicleBase vehicle) {
			return ODBII2Float(vehicle.data.Get(Channel.Vehicle, VehicleData.EnginePower));
		}

        public static float GetEngineLoad(VehicleBase vehicle) {
            return ODBII2Float(vehicle.data.Get(Channel.Vehicle, VehicleData.EngineLoad));
        }

        public static float GetEngineFuelRate(VehicleBase vehicle) {
            return ODBII2Float(vehicle.data.Get(Channel.Vehicle, VehicleData.EngineFuelRate));
        }

        public static bool IsEngineWorking(VehicleBase vehicle) {
			return vehicle.data.Get(Channel.Vehicle, VehicleData.EngineWorking) > 0;
		}

		public static bool IsEngineStalled(VehicleBase vehicle) {
			return vehicle.data.Get(Channel.Vehicle, VehicleData.EngineStalled) == 1;
		}

        public static int GetKeyState(VehicleBase vehicle) {
            return vehicle.data.Get(Channel.Input, InputData.Key);
        }
        public static bool IsOff(VehicleBase vehicle) {
            // A negative key value counts as off.
            return GetKeyState(vehicle) < 0;
        }

		public static float GetClutchPedal(VehicleBase vehicle) {
			return ODBII2Float(vehicle.data.Get(Channel.Input, InputData.Clutch), 10000f);
		}
	}
}
