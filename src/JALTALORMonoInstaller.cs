/*
 * Base for the scene installers. It holds the static configuration and simulator-mode objects that
 * every subclass reads, and picks the custom services definition for the current vehicle. Both
 * statics must be assigned before any subclass installs or before this method runs.
 */
using UnityEngine;
using Zenject;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.SimulatorModes;

public abstract class JALTALORMonoInstaller : MonoInstaller
{
    static public IConfiguration Configuration;
    static public ISimulatorModes SimMode;

    static public CustomServicesDefinition CustomServicesDefinition(DiContainer container)
    {
        // Both services are resolved before the mode check, so the container must provide them
        // even in replay and training-manager modes, which return null.
        IContextService context = container.Resolve<IContextService>();
        IVehicleDatabaseService vehicleDatabase = container.Resolve<IVehicleDatabaseService>();


        if (SimMode.IsReplayMode())
        {
            return null;
        }
        else if (SimMode.IsTrainingManagerMode())
        {
            return null;
        }
        else
        {
            string vehicleType = string.Empty;
            if (SimMode.IsInstructorMode())
            {
                vehicleType = Configuration.ConfigurationInstructor.ProductInstructorVehicle;
            }
            else
            {
                vehicleType = context.OriginalExerciseParameteres["VEHICLE_TYPE"];
            }
            return vehicleDatabase.GetByMenuKey(vehicleType).CustomServiceImpl;
        }
    }
}
