/*
 * Holds the handlebar transform and a maximum angle, 45 by default.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;

[DisallowMultipleComponent]
public class HandlebarDescriptor : BaseVehicleDescriptor
{
	public Transform handlebar;

	IVehicleService vehicleService;
	IVehicleInput vehicleInput;
	
	[SerializeField]
	public float maxAngle = 45;
}
