/*
 * Drives dashboard warning lamps from data bus values and shows any lamp only while the ignition
 * key is not Off. InitDict maps bus keys to lamp images that ApplyOnPanel toggles on boolean
 * change events. It reads _descLightIndicators, which InitializeComponent assigns before base
 * initialization. Separate handlers cover the slow-speed and seat belt lamps. The ignition and
 * engine handlers together light the motor failure, battery, temperature and oil lamps when the
 * key is in Accesories with the engine stopped.
 */
using DataBus;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD {
  public class HCOM_LSP_LightIndicators : GenericPanelHandler {
    private IInputService _inputService;
    bool _isEngineRunning;
    bool _initialStateBelt;
    bool _initialStateBattery;
    bool _initialStateRotatory;

    HDES_LSP_LightIndicators _descLightIndicators;
    IEnumerator<float> _coroutine;
    int _failuresActive;

    [Inject]
    void Construct(IInputService inputService) {
      _inputService = inputService;
    }

    protected override void InitDict() {
      base.InitDict();
      // MotorOilTem and Belt are registered here as well, though this class subscribes
      // ApplyOnPanel only to the hand brake, warning, oil pressure and battery keys.
      AddSprite(DataBusKey.HandBrake, _descLightIndicators.ParkingBreak);
      AddSprite(DataBusKey.WarningLights, _descLightIndicators.Warning);
      AddSprite(DataBusKey.MotorOilPressure, _descLightIndicators.OilPressure);
      AddSprite(DataBusKey.BatteryFailure, _descLightIndicators.Battery);
      AddSprite(DataBusKey.MotorOilTem, _descLightIndicators.HighTemperature);
      AddSprite(DataBusKey.Belt, _descLightIndicators.SeatBelt);
    }

    public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
      _descLightIndicators = GetComponent<HDES_LSP_LightIndicators>();
      base.InitializeComponent(screen, descriptor);
    }

    protected override void SubscribeToBus() {
      databus.SubscribeOnWriteValue(DataBusKey.TurtleMode, HandleTurtleEvent);
      databus.SubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
      databus.SubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
      databus.SubscribeOnChangeValue(DataBusKey.MotorOilPressure, ApplyOnPanel);
      databus.SubscribeOnChangeValue(DataBusKey.BatteryFailure, ApplyOnPanel);
      databus.SubscribeOnWriteValue(DataBusKey.Belt, HandleBeltEvent);
      databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
      databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
      databus.SubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
    }

    /// <summary>
    /// Net effect: _isEngineRunning becomes false, and the engine handler briefly lights the motor
    /// failure lamp before DisplayIndicators(false) hides all eight lamps.
    /// </summary>
    protected override void SetInitialValues() {
      base.SetInitialValues();
      IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
      DisplayIndicators(false);
    }

    protected override void UnsubscribeToBus() {
      base.UnsubscribeToBus();
      databus.UnsubscribeOnWriteValue(DataBusKey.TurtleMode, HandleTurtleEvent);
      databus.UnsubscribeOnChangeValue(DataBusKey.HandBrake, ApplyOnPanel);
      databus.UnsubscribeOnChangeValue(DataBusKey.WarningLights, ApplyOnPanel);
      databus.UnsubscribeOnChangeValue(DataBusKey.MotorOilPressure, ApplyOnPanel);
      databus.UnsubscribeOnChangeValue(DataBusKey.BatteryFailure, ApplyOnPanel);
      databus.UnsubscribeOnWriteValue(DataBusKey.Belt, HandleBeltEvent);
      databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
      databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
      databus.UnsubscribeOnWriteValue(DataBusKey.Breakdown, OnVehicleBreakdown);
    }

    private void HandleTurtleEvent(DataBusObject obj) {
      bool value = (bool) obj.Value;
      SetActive(_descLightIndicators.SlowSpeedMode, value && _keyState != IgnitionState.Off);
    }

    void HandleBeltEvent(DataBusObject obj) {
      bool value = (bool) obj.Value;
      // The seat belt lamp is lit when the bus value is false and the key is not Off.
      SetActive(_descLightIndicators.SeatBelt, !value && _keyState != IgnitionState.Off);
    }

    /// <summary>
    /// Starts at Off so every gated lamp stays hidden until the first ignition event.
    /// </summary>
    VehicleDynamics.IgnitionState _keyState = VehicleDynamics.IgnitionState.Off;

    /// <summary>
    /// All four lamps use the same test, so moving the key to any state other than Accesories, or
    /// having the engine running, turns them all off. That includes battery and oil lamps lit
    /// earlier by ApplyOnPanel.
    /// </summary>
    void HandleIgnition(DataBusObject dataBusObject) {
      int newValue = (int) dataBusObject.Value;
      _keyState = (IgnitionState) newValue;
      SetActive(_descLightIndicators.MotorFailure, _keyState == IgnitionState.Accesories && !_isEngineRunning);
      SetActive(_descLightIndicators.Battery, _keyState == IgnitionState.Accesories && !_isEngineRunning);
      SetActive(_descLightIndicators.HighTemperature, _keyState == IgnitionState.Accesories && !_isEngineRunning);
      SetActive(_descLightIndicators.OilPressure, _keyState == IgnitionState.Accesories && !_isEngineRunning);
    }

    void IsEngineRunning(DataBusObject dataBusObject) {
      _isEngineRunning = (bool) dataBusObject.Value;
      // An engine stop lights the motor failure lamp whatever the key state. An engine start
      // leaves that lamp as it was until the next ignition event.
      if (!_isEngineRunning) {
        SetActive(_descLightIndicators.MotorFailure, true);
      }
    }

    protected override void ApplyOnPanel(DataBusObject dataBusObject) {
      foreach (Image sprite in sprites[dataBusObject.Id]) {
        // Each image registered under the event's key follows the boxed bool value, masked by the
        // key state.
        SetActive(sprite, (bool) dataBusObject.Value && _keyState != VehicleDynamics.IgnitionState.Off);
      }
    }

    private void DisplayIndicators(bool state) {
      // Passing true still shows nothing while the key is Off.
      bool showComponents = state && _keyState != VehicleDynamics.IgnitionState.Off;

      SetActive(_descLightIndicators.ParkingBreak, showComponents);
      SetActive(_descLightIndicators.Warning, showComponents);
      SetActive(_descLightIndicators.MotorFailure, showComponents);
      SetActive(_descLightIndicators.HighTemperature, showComponents);
      SetActive(_descLightIndicators.OilPressure, showComponents);
      SetActive(_descLightIndicators.Battery, showComponents);
      SetActive(_descLightIndicators.SlowSpeedMode, showComponents);
      SetActive(_descLightIndicators.SeatBelt, showComponents);
    }

    void TurtleEvent(InputEventData inputEventData) {
      SetActive(_descLightIndicators.SlowSpeedMode,
        _keyState != IgnitionState.Off && inputEventData.GetButton());
    }

    void OnVehicleBreakdown(DataBusObject dataBusObject) {
      VehicleDynamics.Breakdown.Breakdown breakdown = (VehicleDynamics.Breakdown.Breakdown) dataBusObject.Value;
    }
  }
}
