using System.Collections;
using TellaDor.Avatar;
using VehicleDynamics;

/// <summary>
/// Root component of a forklift user vehicle: a motor user vehicle whose forklift animation handler, made once the
/// vehicle is ready from the fork of its physics vehicle and the ForkliftDescriptor of its graphic model, moves the
/// mast, the rail piston and the fork of the graphic model after the physics fork every frame.
/// </summary>
public class UserVehicleForklift : UserVehicleMotor
{
    public ForkliftAnimationHandler forkliftAnimationHandler;

    private IEnumerator Start()
    {
        while (!IsReady)
        {
            yield return null;
        }

        forkliftAnimationHandler = new ForkliftAnimationHandler(Dynamics.GetInteriorComponent<IFork>(), GetComponentInVehicle<ForkliftDescriptor>());

        while (true)
        {
            if (IsReady)
            {
                forkliftAnimationHandler.OnUpdate();
            }
            yield return null;
        }
    }
}
