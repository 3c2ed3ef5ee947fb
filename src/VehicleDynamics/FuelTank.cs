/*
 * Tank bound to an engine-driven vehicle: the fuel rate and speed come from Utils on the
 * VehicleBase, and the engine receives full fuel flow unless the tank is empty. SetVehicle must
 * supply the vehicle and engine before FixedUpdate runs.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics{
	public class FuelTank : BaseFuelTank,IVehicleReliant
	{
		private VehicleBase vehicle;
		private IEngine engine;


		protected override void Init(){
		
		}

		protected override float GetMinSpeed(){
			return 3f;
		}

		protected override float GetFuelRateFromVehicle(){
			return Utils.GetEngineFuelRate(vehicle);
		}

		protected override void SetFuelFlowToVehicle(){
			// Fuel flow is all or nothing: any remaining fuel gives a ratio of 1, and an empty
			// tank gives 0.
			var fill = Mathf.Approximately(FillRate, 0f) ? 0f : 1f;
			engine.SetFuelRatio(fill);
		}

		protected override float GetVehicleSpeed(){
			return Utils.SpeedInMeterPerSecond(vehicle);
		}

		protected override float GetVehicleSpeedInKmPerHour(){
			return Utils.SpeedInMeterPerSecond(vehicle) * Utils.MeterPerSecond2KilometerPerHour;
		}

		protected override bool IsVehicleOn() {
			return !Utils.IsOff(vehicle);
		}

		public void SetVehicle(Vehicle v){
			this.vehicle = v.VehicleBase;
			engine=v.GetInteriorComponent<IEngine>();
		}
	}
}
