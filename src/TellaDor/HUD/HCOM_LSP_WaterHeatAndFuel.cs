/*
 * Shows engine water temperature and fuel as bars drawn inversely, with fillAmount set to one
 * minus the fraction, and tints each icon with WarningColor past a descriptor threshold. While the
 * key is Off, the value handlers return early and both bars sit at 1. When the key leaves Off,
 * HandleIgnition reads the current bus values to replay the updates that were skipped.
 */
using DataBus;
using VehicleDynamics;

namespace TellaDor.HUD {
  public class HCOM_LSP_WaterHeatAndFuel : GenericPanelHandler {
    static UnityEngine.Color WarningColor = UnityEngine.Color.HSVToRGB(0f, 76f, 100f);
    HDES_LSP_WaterHeatAndFuel _descriptor;
    IgnitionState _keyState;


    public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
      base.InitializeComponent(screen, descriptor);
      _descriptor = (HDES_LSP_WaterHeatAndFuel) ComponentDescriptor;
    }

    protected override void SubscribeToBus() {
      databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
      databus.SubscribeOnChangeValue(DataBusKey.MotorWTem, ChangeTemperatureBar);
      databus.SubscribeOnChangeValue(DataBusKey.FillRate, ChangeFuelBar);
    }

    void HandleIgnition(DataBusObject obj) {
      _keyState = (VehicleDynamics.IgnitionState) ((int) obj.Value);
      // True when the key is anywhere other than Off, in which case the icons and labels are
      // shown.
      bool isIgnitionOff = _keyState != VehicleDynamics.IgnitionState.Off;
      SetActive(_descriptor.FuelIcon, isIgnitionOff);
      SetActive(_descriptor.WaterIcon, isIgnitionOff);
      SetImagesActive(_descriptor.LabelImages, isIgnitionOff);
      if (_keyState == VehicleDynamics.IgnitionState.Off) {
        _descriptor.WaterTemperatureBar.fillAmount = 1f;
        _descriptor.FuelBar.fillAmount = 1f;
      }
      else {
        ChangeFuelBar(databus.Read(DataBusKey.FillRate));
        ChangeTemperatureBar(databus.Read(DataBusKey.MotorWTem));
      }
    }

    protected override void UnsubscribeToBus() {
      databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
      databus.UnsubscribeOnChangeValue(DataBusKey.MotorWTem, ChangeTemperatureBar);
      databus.UnsubscribeOnChangeValue(DataBusKey.FillRate, ChangeFuelBar);
    }

    void ChangeTemperatureBar(DataBusObject obj) {
      if (_keyState == VehicleDynamics.IgnitionState.Off) {
        return;
      }

      if (obj.Value != null) {
        var newTemp = (float) obj.Value;
        // For a maximum of 120 and a reading of 90, the fraction is 0.75, giving fillAmount 0.25.
        // Above WaterWarningTemperature the icon turns WarningColor.
        var tempInTermsOfMax = newTemp / _descriptor.MaxWaterTemperature;
        _descriptor.WaterTemperatureBar.fillAmount = 1 - tempInTermsOfMax;
        UnityEngine.Color waterColor =
          newTemp > _descriptor.WaterWarningTemperature ? WarningColor : UnityEngine.Color.white;
        _descriptor.WaterIcon.color = waterColor;
      }
    }

    void ChangeFuelBar(DataBusObject obj) {
      if (_keyState == VehicleDynamics.IgnitionState.Off) {
        return;
      }

      if (obj.Value != null) {
        var currentFuel = (float) obj.Value;
        // The value is treated as a 0..1 fraction, so 0.3 gives fillAmount 0.7. The icon warns
        // only when the value is strictly below FuelWarningLevel.
        _descriptor.FuelBar.fillAmount = 1f - currentFuel;
        UnityEngine.Color fuelColor =
          currentFuel <
          _descriptor.FuelWarningLevel
            ? WarningColor
            : UnityEngine.Color.white;
        _descriptor.FuelIcon.color = fuelColor;
      }
    }
  }
}
