using System;
using System.Collections.Generic;
using TellaDor.Services.Bus;
using VehicleDynamics;
using VehicleDynamics.ComponentBasedModel;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Data bus of the simulation: the user vehicle and the scene services write their live values, the HUD and the
    /// other services read them or subscribe to their writes and changes. A scene service of the scene's prefab. Once
    /// the user vehicle is ready, the bus writers of its parts, its input and its lights write its values each frame.
    /// </summary>
    public class LiveDataBusService : MonoService, IDataBusService
    {
        private readonly DataBusTable _table = new DataBusTable();
        private readonly List<IBusWriter> _writers = new List<IBusWriter>();

        [Inject] private IVehicleService _vehicleService;
        [InjectOptional] private IInputService _inputService;
        [InjectOptional] private IMiningOperationsService _miningOperationsService;
        [Inject] private IVehicleLightsController _lightsController;

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        public Dictionary<DataBusKey, DataBusObject> BusInfo
        {
            get { return _table.BusInfo; }
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // A second instance fails with group 0x13 and code 1, then returns without
            // subscribing, so it never becomes ready.
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                {
                    OnServiceFailed(this, 0x13, 1, string.Format("Service {0} has been instanced twice", ServiceName));
                }
                return;
            }

            // The writers exist only once the vehicle is ready. The bus reports ready before that,
            // so until then only the other services' writes reach it.
            _vehicleService.SubscribeVehicleReady(CreateWriters);
            IsServiceReady = true;
            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
        }

        private void CreateWriters()
        {
            // The main vehicle is read when the callback runs, not when the service initializes.
            IVehicle vehicle = _vehicleService.MainVehicle.Dynamics;
            IBusWriter[] writers =
            {
                EngineWriter.Create(this, vehicle), IgnitionWriter.Create(this, vehicle), GearboxWriter.Create(this, vehicle),
                FuelTankWriter.Create(this, vehicle), AidsWriter.Create(this, vehicle), BrakesWriter.Create(this, vehicle),
                SensorControllerWriter.Create(this, vehicle), SpeedControlDeviceWriter.Create(this, vehicle),
                TransferWriter.Create(this, vehicle), StabilizersWriter.Create(this, vehicle), WheelLoaderWriter.Create(this, vehicle),
                SnowPlowWriter.Create(this, vehicle), WindWriter.Create(this, vehicle), AccelerometerWriter.Create(this, vehicle),
                LiftAGXSensorWriter.Create(this, vehicle), LifterWriter.Create(this, vehicle),
                RabbitTurtleWriter.Create(this, vehicle), BrakeAssistantWriter.Create(this, vehicle), BreakdownWriter.Create(this, vehicle),
                VehicleInputWriter.Create(this, _vehicleService, _inputService),
                LightsWriter.Create(this, _lightsController),
                SceneryCargoManagerWriter.Create(this, _miningOperationsService)
            };
            // A Create may return null, and the optional input and mining services may be null
            // when passed in. Only the non-null writers are kept and written each frame.
            _writers.AddRange(Array.FindAll(writers, writer => writer != null));
        }

        /// <summary>
        /// Runs each frame while the component is enabled, writing in the order the array lists the
        /// writers.
        /// </summary>
        private void Update()
        {
            foreach (IBusWriter writer in _writers)
            {
                writer.Write();
            }
        }

        public void FinalizeInScene()
        {
            // After this, Update writes nothing until writers are added again.
            _writers.ForEach(writer => writer.Dispose());
            _writers.Clear();
            _table.Clear();
            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        public DataBusObject Read(DataBusKey id) { return _table.Read(id); }
        public T Read<T>(DataBusKey id) { return _table.Read<T>(id); }
        public bool TryRead(DataBusKey id, out DataBusObject data) { return _table.TryRead(id, out data); }
        public bool TryRead<T>(DataBusKey id, out T data) { return _table.TryRead(id, out data); }
        public bool TryRead(string key, out DataBusObject data) { return _table.TryRead(key, out data); }
        /// <summary>
        /// The flag given to the table picks the event: false for every write, true only for writes
        /// that change the value.
        /// </summary>
        public void SubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback) { _table.Subscribe(false, id, callback); }
        public void UnsubscribeOnWriteValue(DataBusKey id, Action<DataBusObject> callback) { _table.Unsubscribe(false, id, callback); }
        public void SubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback) { _table.Subscribe(true, id, callback); }
        public void UnsubscribeOnChangeValue(DataBusKey id, Action<DataBusObject> callback) { _table.Unsubscribe(true, id, callback); }
        public void Write(DataBusKey id, object data) { _table.Write(id, data); }
    }
}
