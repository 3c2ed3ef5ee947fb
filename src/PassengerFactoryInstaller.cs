/*
 * Chooses at install time which passenger services the Zenject container provides. Only in
 * simulation mode with a bus exercise are the real factory, passengers service and bus-stop
 * managers bound from the prefab. In every other case the dummy implementations are bound.
 * InstallBindings reads the injected fields, so they must be filled before it runs.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services.Passengers;
using TellaDor.Services.Passengers.Managers;
using TellaDor.Services;
using TellaDor;
using TellaDor.SimulatorModes;

public class PassengerFactoryInstaller : JALTALORMonoInstaller
{
    [SerializeField] GameObject _passengerFactoryService;

    [Inject] IVehicleDatabaseService _vehicleDb;
    [Inject] ISimulatorModes _simulatorModes;
    [Inject] IContextService _contextService;

    public override void InstallBindings()
    {
        // The && short-circuits, so the vehicle database lookup happens only in simulation mode.
        if (_simulatorModes.IsSimulationMode() && InstallAsBus())
        {
            Container.Bind<IPassengerFactoryService>().To<PassengerFactoryService>().FromPrefab(_passengerFactoryService).AsSingle();
            // The same concrete factory is bound a second time under ISceneService, so code that
            // drives scene services also reaches it.
            Container.Bind<ISceneService>().To<PassengerFactoryService>().FromPrefab(_passengerFactoryService).AsSingle();
            // The passengers service and its managers, on the same prefab.
            Container.Bind<IPassengersService>().To<BasicPassengersService>().FromPrefab(_passengerFactoryService).AsSingle();
            Container.Bind<ISceneService>().To<BasicPassengersService>().FromPrefab(_passengerFactoryService).AsSingle();
            Container.BindAllInterfaces<BusStopManager>().To<BusStopManager>().FromPrefab(_passengerFactoryService).AsSingle();
            Container.BindAllInterfaces<BusPassengers>().To<BusPassengers>().FromPrefab(_passengerFactoryService).AsSingle();
            Container.Bind<IBusStopPassengersManager>().To<BusStopPassengersManager>().FromPrefab(_passengerFactoryService).AsSingle();
            // This one is not taken from the prefab; the container builds it directly.
            Container.Bind<IBusTransformParent>().To<BusTransformParent>().AsSingle();
        }
        else
        {
            Container.Bind<IPassengerFactoryService>().To<DummyPassengerFactoryService>().AsSingle();
            Container.Bind<ISceneService>().To<DummyPassengerFactoryService>().AsSingle();
            Container.Bind<IPassengersService>().To<DummyPassengersService>().AsSingle();
        }
    }

    private bool InstallAsBus()
    {
        // The exercise's VEHICLE_TYPE parameter is used as a menu key to find the vehicle, which
        // is then asked whether it is a bus.
        return _vehicleDb.GetByMenuKey(_contextService.OriginalExerciseParameteres["VEHICLE_TYPE"]).IsBus();
    }
}
