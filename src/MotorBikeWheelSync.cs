/*
 * Sends each wheel's angular position and angular velocity to the server by index, then closes the
 * batch with the timestamp.
 */
using UnityEngine.Networking;
using VehiclePhysics;

public class MotorBikeWheelSync : VehicleWheelSync
{
	protected override void SendWheels(float timeStamp)
	{
		for (int i = 0; i < wheels.Count; i++)
		{
			VPWheelCollider physicWheel = wheels[i].physicWheel;
			// The fourth argument is always 0 here.
			CmdSendWheel(i, physicWheel.angularPosition, physicWheel.angularVelocity, 0f);
		}
		CmdFinishStream(timeStamp);
	}

	protected override bool ShouldAddBehaviour()
	{
		return ObjectUtil.IsNotNull(GetComponent<MotorbikeWheelDescriptor>());
	}
}
