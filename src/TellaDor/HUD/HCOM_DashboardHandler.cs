/*
 * Feeds a gauge dial's DashboardHandler with the ignition key, engine and light state from the
 * DataBus. Engine and key changes are stored and then re-evaluated, while five light keys share
 * one handler that only re-evaluates. Each change passes the engine flag, key state and
 * any-light-on result to the dashboard handler, which closing the panel destroys after the base
 * closes.
 */
using Zenject;
using TellaDor.Services;

namespace TellaDor.HUD
{
    /// <summary>
    /// Componente de una esfera de aguja del vehículo local: entrega al DashboardHandler el estado del contacto, del motor
    /// y de las luces que lee del DataBus.
    /// </summary>
    public abstract class HCOM_DashboardHandler : GenericPanelHandler
    {
        /// <summary>
        /// Zenject leaves this field null when no binding exists, so it may be null here.
        /// </summary>
        [InjectOptional]
        protected IDriverTargetService _driverTargetService;

        protected DashboardHandler _dashboardHandler;
        protected VehicleDatabase.UserVehicleHelper userVehicleHelper;

        /// <summary>
        /// The vehicle's static info is read before the base initialization, so it is already set
        /// while that runs.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            userVehicleHelper = vehicleService.StaticInfo;
            base.InitializeComponent(screen, descriptor);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.PositionLights, OnLights);
            databus.SubscribeOnChangeValue(DataBusKey.BeamLights, OnLights);
            databus.SubscribeOnChangeValue(DataBusKey.FullBeamLights, OnLights);
            databus.SubscribeOnChangeValue(DataBusKey.FrontFogLights, OnLights);
            databus.SubscribeOnChangeValue(DataBusKey.RearFogLights, OnLights);
        }

        /// <summary>
        /// Must mirror SubscribeToBus key for key with the same handler, or a light handler stays
        /// registered after unsubscribing.
        /// </summary>
        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.PositionLights, OnLights);
            databus.UnsubscribeOnChangeValue(DataBusKey.BeamLights, OnLights);
            databus.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, OnLights);
            databus.UnsubscribeOnChangeValue(DataBusKey.FrontFogLights, OnLights);
            databus.UnsubscribeOnChangeValue(DataBusKey.RearFogLights, OnLights);
        }

        protected override void OnEngineRunning(DataBusObject dataBusObject)
        {
            // The cast throws InvalidCastException if the bus value is not a boxed bool, and the
            // int cast for the key state works the same way.
            IsEngineRunning = (bool)dataBusObject.Value;
            CheckState();
        }

        protected override void OnIgnitionKey(DataBusObject dataBusObject)
        {
            KeyState = (int)dataBusObject.Value;
            CheckState();
        }

        private void OnLights(DataBusObject dataBusObject)
        {
            CheckState();
        }

        private void CheckState()
        {
            // Nothing in this class assigns _dashboardHandler, so state changes are dropped until
            // a subclass sets it.
            if (_dashboardHandler != null)
            {
                _dashboardHandler.CheckState(IsEngineRunning, KeyState, IsAnyLightOn());
            }
        }

        protected override void Close()
        {
            base.Close();
            if (_dashboardHandler != null)
            {
                _dashboardHandler.OnDestroy();
            }
        }
    }
}
