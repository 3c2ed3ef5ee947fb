/*
 * Asset holding a fuel's density, air-fuel ratio and CO2 factor, which BaseFuelTank reads for its
 * conversions.
 */
using UnityEngine;

namespace VehicleDynamics{
	public class Fuel : ScriptableObject
	{
		[SerializeField] private float density;
		[SerializeField] private float airFuelRatio;
		[SerializeField] private float co2;

		public float Density => density;

		public float AirFuelRatio => airFuelRatio;

		public float Co2 => co2;
	}
}
