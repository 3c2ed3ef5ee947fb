/*
 * Publishes the engine and trip readings of the inherited sensor controller component to the data
 * bus on each Write. Scalar readings are rounded to two decimals and cast to float. The local
 * acceleration vector is rounded per axis to four decimals. The idle flag and engine inertia are
 * written as they are.
 */
using UnityEngine;
using VehicleDynamics.Sensor;

namespace TellaDor.Services.Bus
{
	public class SensorControllerWriter : ComponentWriter<ISensorController, SensorControllerWriter>, IBusWriter
	{
		public void Write()
		{
			bus.Write(DataBusKey.Velocity, (float)System.Math.Round(component.SpeedInKmPerHour, 2));
			bus.Write(DataBusKey.RpmNormalized, (float)System.Math.Round(component.RpmNormalized, 2));
			bus.Write(DataBusKey.VelocityNormalized, (float)System.Math.Round(component.SpeedNormalized, 2));
			bus.Write(DataBusKey.MotorOilTem, (float)System.Math.Round(component.OilTemperature, 2));
			// EngineTemperature is written under both the MotorWTem key and the EngineTemperature
			// key, so readers of either key see the same rounded value.
			bus.Write(DataBusKey.MotorWTem, (float)System.Math.Round(component.EngineTemperature, 2));
            bus.Write(DataBusKey.EngineTemperature, (float)System.Math.Round(component.EngineTemperature, 2));
            bus.Write(DataBusKey.Odometer, (float)System.Math.Round(component.DistanceRecorder, 2));
			bus.Write(DataBusKey.DistanceTraveled, (float)System.Math.Round(component.DistanceTraveledInKilometers, 2));
			bus.Write(DataBusKey.TimeTravelInSeconds, (float)System.Math.Round(component.TimeInSeconds, 2));
			bus.Write(DataBusKey.TimeTravelInMinutes, (float)System.Math.Round(component.TimeInMinutes, 2));
            bus.Write(DataBusKey.AverageVelocity, (float)System.Math.Round(component.MeanSpeedInKmPerHour, 2));
            bus.Write(DataBusKey.BrakePressure, (float)System.Math.Round(component.BrakePressure, 2));
			bus.Write(DataBusKey.LocalAcceleration, RoundValues(component.LocalAccelerationNormalized, 4));
            bus.Write(DataBusKey.EngineIdle, component.EngineIdling);
            bus.Write(DataBusKey.EngineInertia, component.EngineInertia);
        }

        public void Dispose()
		{

		}

		/// <summary>
		/// Rounds each axis on its own. Vector3 is a struct, so the caller's vector is not changed
		/// and the rounded copy is returned. For example, an x of 0.123456 with 4 decimals becomes
		/// 0.1235.
		/// </summary>
		private Vector3 RoundValues(Vector3 vec, int numDecimals)
		{
			vec.x = (float) System.Math.Round(vec.x, numDecimals);
			vec.y = (float) System.Math.Round(vec.y, numDecimals);
			vec.z = (float) System.Math.Round(vec.z, numDecimals);
			return vec;
		}
	}
}
