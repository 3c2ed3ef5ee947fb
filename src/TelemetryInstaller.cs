/*
 * Binds the telemetry service for the current simulator mode into the Zenject container. With
 * installTelemetry off, only the dummy service is bound. Otherwise each mode check runs on its
 * own, binding the instructor, replay or standard service, with the standard one built from a
 * prefab.
 */
using TellaDor.SimulatorModes;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Zenject;

public class TelemetryInstaller : JALTALORMonoInstaller
{
    public bool installTelemetry = true;
    public GameObject telemetryService;
    public GameObject piTelemetryService;

    public override void InstallBindings()
    {
        if (installTelemetry == false)
        {
            InstallFakeTelemetry();
            return;
        }

        if (SimMode.IsInstructorMode())
            InstallPITelemetry();

        if (SimMode.IsReplayMode())
            InstallReplayTelemetry();

        // Simulation and test-scene modes both get the prefab-based service.
        if (SimMode.IsSimulationMode())
            InstallTelemetry();

        if (SimMode.IsTestSceneMode())
            InstallTelemetry();
    }

    private void InstallTelemetry()
    {
        Container.BindAllInterfaces<TelemetryService>().FromPrefab(telemetryService).AsSingle();
    }

    private void InstallPITelemetry()
    {
        Container.BindAllInterfaces<PITelemetryService>().FromPrefab(piTelemetryService).AsSingle();
    }

    private void InstallReplayTelemetry()
    {        
        // Both interfaces resolve to one ReplayTelemetryService instance, since AsSingle shares
        // the instance by concrete type.
        Container.Bind<ITelemetryService>().To<ReplayTelemetryService>().AsSingle();
        Container.Bind<TellaDor.Services.ISceneService>().To<ReplayTelemetryService>().AsSingle();
    }

    private void InstallFakeTelemetry()
    {
        Container.BindAllInterfaces<DummyTelemetryService>().AsSingle();
    }
}
