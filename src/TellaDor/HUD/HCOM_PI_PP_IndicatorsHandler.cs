/*
 * Telemetry-polled version of the four-wheel-drive indicator panel. Update reads the transfer and
 * differential lock values each frame and forwards only changes to a PPIndicatorsHandler, which
 * does the drawing. The IsEngineRunning override copies every assignment to the handler so its
 * engine gating matches this component.
 */
using DataBus;
using TellaDor.Services.Telemetry;
using VehicleDynamics;

namespace TellaDor.HUD {
  public class HCOM_PI_PP_IndicatorsHandler : GenericPanelHandlerPI {
    private HDES_PP_Indicators _descriptor;
    private PPIndicatorsHandler _handler;
    private bool _isEngineRunning;
    private float _transferState;
    private float _differentialLock;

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
      AddSprite(TelemetryId.DifferentialLock, _descriptor.Differential);
      AddSprite(TelemetryId.DifferentialLock, _descriptor.Block1);
    }

    protected override void Update() {
      base.Update();
      
      float telemetryValue;
      if (_telemetryService.TryGetValue(TelemetryId.Transfer, out telemetryValue)) {
        // Comparing against the last value keeps the blink sequence from restarting every frame.
        // Because the stored state starts at 0, a first reading of 0 is never forwarded.
        if (_transferState != telemetryValue) {
          TransferPosition(telemetryValue);
        }
      }

      if (_telemetryService.TryGetValue(TelemetryId.DifferentialLock, out telemetryValue)) {
        if (_differentialLock != telemetryValue) {
          LockPosition(telemetryValue);
        }
      }
    }

    protected override void DisplayIndicators(bool state) {
      SetActive(_descriptor.Block1, GetValue<bool>(TelemetryId.DifferentialLock, state));
      SetActive(_descriptor.Differential, _handler.IsTransmissionBroken ||
                                          GetValue<bool>(TelemetryId.DifferentialLock, state));

      if (IsEngineRunning) {
        _handler.SetTransfer(true);
      }
    }

    protected override void ForceDisplayIndicators(bool state) {
      SetActive(_descriptor.Differential, state);
      SetActive(_descriptor.Block1, state);
      _handler.SetTransfer(state);
    }

    private void TransferPosition(float value) {
      _transferState = value;
      // The float is truncated to int before the enum cast, so 2.0 and 2.7 both map to the state
      // numbered 2.
      _handler.TransferPosition((TransferState) (int) _transferState);
    }

    public void LockPosition(float value) {
      _differentialLock = value;
      // Only an exact 1 counts as locked.
      _handler.SetLock(_differentialLock == 1f);
    }
  }
}
