/*
 * Motorcycle variant of the two-wheeler that adds a manual gearbox and a gearbox state machine,
 * both assigned in the inspector. The gearbox is registered in the physics hook, and the state
 * machine is registered and given the vehicle in the vehicle hook.
 */
using UnityEngine;

namespace VehicleDynamics
{
	public class Motorcycle : TwoWheelsVehicle
	{
		[SerializeField] private GearboxController gearboxController;
		[SerializeField] private GearboxStateMachine gearboxStateMachine;
	
		protected override void InitVehiclePhysicsDependencyComponents()
		{
			base.InitVehiclePhysicsDependencyComponents();
			AddInteriorComponent(typeof(IGearbox), gearboxController);
			AddToInternalDependencies(gearboxController);
			InjectVehiclePhysics(gearboxController, false);
		}

		protected override void InitVehicleDependencyComponents()
		{
			base.InitVehicleDependencyComponents();
			AddInteriorComponent(typeof(IGearStateMachine), gearboxStateMachine);
			InjectVehicle(gearboxStateMachine, false);
		}
	}
}
