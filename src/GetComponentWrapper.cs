/*
 * Answers vehicle component lookups from the Unity hierarchy instead of from itself. InitMyself
 * caches the enclosing user vehicle and a nearby IVehicle, and both lookups search those.
 */
using VehicleDynamics;
using TellaDor.Vehicles;
using UnityEngine;

public class GetComponentWrapper : BaseUserVehicleBehaviour
{
	private IUserVehicle baseUserVehicle;
	private IVehicle vehicle;

	public override void InitMyself()
	{
		baseUserVehicle = GetComponentInParent<IUserVehicle>();
		// Children are searched first, and the parent chain is the fallback.
		vehicle = GetComponentInChildren<IVehicle>() ?? GetComponentInParent<IVehicle>();
	}


	public override T GetVehicleComponent<T>()
	{
		var first = ((MonoBehaviour)baseUserVehicle).GetComponentInChildren<T>();
		if (first != null)
		{
			return first;
		}

		// On a miss in the user vehicle's children, the vehicle interior is asked, and its answer
		// is returned even when it is null.
		first = vehicle.GetInteriorComponent<T>();

		return first;
	}

	public override T[] GetVehicleComponents<T>()
	{
		return ((MonoBehaviour)baseUserVehicle).GetComponentsInChildren<T>();
	}
}
