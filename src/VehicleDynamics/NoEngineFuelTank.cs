/*
 * Tank whose fuel rate is set per ignition state rather than read from an engine: a working rate,
 * an accessory rate when ignition is at Accesory or Ignite, and an off rate otherwise, each with
 * Perlin noise added. The engine receives the fill fraction as its fuel ratio. SetVehicle must
 * supply the vehicle, ignition controller and engine before FixedUpdate runs.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace VehicleDynamics{
	public class NoEngineFuelTank : BaseFuelTank,IVehicleReliant {
		private IIgnitionController ignitionController;
		private IEngine engine;
		private VehiclePhysics.VehicleBase vehicle;
		[SerializeField] private float offFuelRate;
		[FormerlySerializedAs("driveFuelRate")] [SerializeField] private float accesoryFuelRate;
		[FormerlySerializedAs("igniteFuelRate")] [SerializeField] private float workingFuelRate;
		[SerializeField] private ComplexNoise.Perlin noiseGenerator;
		
		protected override float GetMinSpeed() {
			return 0.5f;
		}
		
		protected override void Init() {
			
		}

		protected override float GetFuelRateFromVehicle(){
			// A running engine takes precedence over the ignition position when choosing the rate.
			var ans = 0f;
			if(engine.IsWorking()){
				ans = workingFuelRate;
			} else if(ignitionController.Status==IgnitionState.Accesory || ignitionController.Status==IgnitionState.Ignite){
				ans = accesoryFuelRate;
			} else {
				ans = offFuelRate;
			}
			ans = AddNoise(ans);
			
			return ans;
		}
		private float AddNoise(float fuelRate) {
			// Amplitude is 10% of the base rate and half of it is subtracted, e.g. a base of 2
			// gives amplitude 0.2 and subtracts 0.1 from the generator value.
			noiseGenerator.amplitude = fuelRate * 0.1f;
			noiseGenerator.Update(Time.time);
			float noise = noiseGenerator.value - 0.5f * noiseGenerator.amplitude;
			fuelRate += noise;
			return fuelRate;
		}

		protected override void SetFuelFlowToVehicle(){
			// The engine receives the fill fraction itself, not an all-or-nothing value.
			engine.SetFuelRatio(FillRate);
		}

		protected override float GetVehicleSpeed(){
			return Utils.SpeedInMeterPerSecond(vehicle);
		}

		protected override float GetVehicleSpeedInKmPerHour(){
			return Utils.SpeedInMeterPerSecond(vehicle) * Utils.MeterPerSecond2KilometerPerHour;
		}

		protected override bool IsVehicleOn() {
			// Any ignition state other than Off counts as on for the running means.
			return ignitionController.Status!=IgnitionState.Off;
		}

		public void SetVehicle(Vehicle v) {
			vehicle = v.VehicleBase;
			ignitionController = v.GetInteriorComponent<IIgnitionController>();
			engine=v.GetInteriorComponent<IEngine>();
		}
	}
}
