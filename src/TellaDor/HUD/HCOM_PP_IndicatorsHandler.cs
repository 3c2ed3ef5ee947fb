/*
 * Data bus version of the four-wheel-drive indicator panel. Change events for transfer and
 * differential lock go straight to a PPIndicatorsHandler, which does the drawing, and the base
 * subscriptions stay in place. DisplayIndicators reloads the transmission-broken flag from the
 * main vehicle's pickup component on every call.
 */
using DataBus;
using VehicleDynamics;

namespace TellaDor.HUD {
  public class HCOM_PP_IndicatorsHandler : GenericPanelHandler {
    private HDES_PP_Indicators _descriptor;
    private PPIndicatorsHandler _handler;
    private bool _isEngineRunning;
    private bool _differentialLock;

    protected override bool IsEngineRunning {
      get { return _isEngineRunning; }
      set {
        _isEngineRunning = value;
        _handler.IsEngineRunning = _isEngineRunning;
      }
    }


    /// <summary>
    /// The handler is built before base initialization so that it exists before anything assigns
    /// IsEngineRunning, whose setter dereferences it.
    /// </summary>
    public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
      _descriptor = (HDES_PP_Indicators) descriptor;
      _handler = new PPIndicatorsHandler(_descriptor, coroutineService);
      base.InitializeComponent(screen, descriptor);
      Initialized = true;
    }

    protected override void InitDict() {
      AddSprite(DataBusKey.DifferentialLock, _descriptor.Differential);
      AddSprite(DataBusKey.DifferentialLock, _descriptor.Block1);
    }

    protected override void SubscribeToBus() {
      base.SubscribeToBus();
      databus.SubscribeOnChangeValue(DataBusKey.Transfer, TransferPosition);
      databus.SubscribeOnChangeValue(DataBusKey.DifferentialLock, LockPosition);
    }

    public void LockPosition(DataBusObject dataBusObject) {
      _differentialLock = (bool) dataBusObject.Value;
      _handler.SetLock(_differentialLock);
    }

    void TransferPosition(DataBusObject obj) {
      _handler.TransferPosition((TransferState) obj.Value);
    }

    protected override void UnsubscribeToBus() {
      base.UnsubscribeToBus();
      databus.UnsubscribeOnChangeValue(DataBusKey.Transfer, TransferPosition);
      databus.UnsubscribeOnChangeValue(DataBusKey.DifferentialLock, LockPosition);
    }


    protected override void DisplayIndicators(bool state) {
      _handler.IsTransmissionBroken = vehicleService.MainVehicle.GetComponentInVehicle<UserVehiclePickup>().IsTransmissionBroken;
      SetActive(_descriptor.Block1, GetValue<bool>(DataBusKey.DifferentialLock, state));
      SetActive(_descriptor.Differential,
        _handler.IsTransmissionBroken || GetValue<bool>(DataBusKey.DifferentialLock, state));

      // SetTransfer(true) is reapplied only while the engine runs; with the engine stopped, the
      // transfer lamps keep their last state.
      if (IsEngineRunning) {
        _handler.SetTransfer(true);
      }
    }

    protected override void ForceDisplayIndicators(bool state) {
      // Sets the two lock lamps without engine gating. The final SetLock inside SetTransfer is
      // still gated, so with the engine stopped it leaves them as set here.
      SetActive(_descriptor.Differential, state);
      SetActive(_descriptor.Block1, state);
      _handler.SetTransfer(state);
    }
  }
}
