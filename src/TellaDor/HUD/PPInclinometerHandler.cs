/*
 * Turns the pitch and roll needles from bus values, clamped to ±50 degrees with the sign inverted.
 * If the main vehicle's pickup has no inclinometer, initialization destroys this object and
 * returns before subscribing. Otherwise it subscribes itself, and OnDisable unsubscribes.
 */
using DataBus;
using TellaDor.Vehicles;
using UnityEngine;

namespace TellaDor.HUD {
  public class PPInclinometerHandler : GenericPanelHandler {
    HDES_IG_InclinometerPanel _descInclinometerPanel;

    public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
      base.InitializeComponent(screen, descriptor);
      if (!vehicleService.MainVehicle.GetComponentInVehicle<UserVehiclePickup>().activeInclinometer) {
        Destroy(gameObject);
        return;
      }
      _descInclinometerPanel = (HDES_IG_InclinometerPanel) descriptor;
      SubscribeToBus();
      SetInitialValues();
    }

    /// <summary>
    /// Left empty, so the needles get no initial values before the first Pitching or Rolling event.
    /// </summary>
    protected override void SetInitialValues() {
    }

    protected override void SubscribeToBus() {
      base.SubscribeToBus();
      databus.SubscribeOnChangeValue(DataBusKey.Pitching, SetPitching);
      databus.SubscribeOnChangeValue(DataBusKey.Rolling, SetRolling);
    }

    protected override void UnsubscribeToBus() {
      base.UnsubscribeToBus();
      databus.UnsubscribeOnChangeValue(DataBusKey.Pitching, SetPitching);
      databus.UnsubscribeOnChangeValue(DataBusKey.Rolling, SetRolling);
    }

    private void SetPitching(DataBusObject dataBusObject) {
      float value = (float) dataBusObject.Value;
      // A pitch of 72 is clamped to 50 and drawn as a z rotation of -50, while -10 becomes +10.
      if (value > 50) {
        value = 50;
      }
      else if (value < -50) {
        value = -50;
      }
      _descInclinometerPanel.Pitching.transform.rotation = Quaternion.Euler(new Vector3(0, 0, value*-1));
    }
    private void SetRolling(DataBusObject dataBusObject) {
      float value = (float) dataBusObject.Value;
      if (value > 50) {
        value = 50;
      }
      else if (value < -50) {
        value = -50;
      }

      _descInclinometerPanel.Rolling.rectTransform.rotation = Quaternion.Euler(new Vector3(0, 0, value *-1));
    }
    
    void OnDisable()
    {
      UnsubscribeToBus();
    }
  }
}
