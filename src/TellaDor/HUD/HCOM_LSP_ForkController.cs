/*
 * Shows a forklift's lift height and loaded mass as four single-digit text fields each, plus a
 * count of moved cargo, all fed by data bus change events. Visibility depends only on the key
 * state kept by the ignition handler. Both the ignition and engine-running handlers show the mass
 * icon, the height icon and every text in AllTexts when the key is anywhere but Off, and hide them
 * otherwise. InitDict allocates the two four-slot digit buffers that the mass and lift handlers
 * fill before copying them into the descriptor's texts.
 */
using DataBus;
using VehicleDynamics;

namespace TellaDor.HUD {
  public class HCOM_LSP_ForkController : GenericPanelHandler {
    private string _currentVehicle;
    private bool _isIgnitionKey;
    private IgnitionState _keyState;
    private HDES_LSP_ForkInfo _descForkController;
    private int[] _massNumbers;
    private int[] _heightNumbers;

    protected override void InitDict() {
      base.InitDict();
      _massNumbers = new int[4];
      _heightNumbers = new int[4];
    }

    public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor) {
      _descForkController = GetComponent<HDES_LSP_ForkInfo>();
      base.InitializeComponent(screen, descriptor);
    }

    protected override void SubscribeToBus() {
      databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
      databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
      databus.SubscribeOnChangeValue(DataBusKey.Lift, SetLiftValue);
      databus.SubscribeOnChangeValue(DataBusKey.MassLoaded, SetMass);
      databus.SubscribeOnChangeValue(DataBusKey.CargosMoved, SetCargos);
    }

    private void SetCargos(DataBusObject obj) {
      if (_descForkController.SuccessLoads != null) {
        _descForkController.SuccessLoads.text = obj.Value.ToString();
      }
    }

    private void SetLiftValue(DataBusObject dataBusObject) {
      // The lift value is scaled by 100 and truncated, so 1.237 becomes 123 and shows as the
      // digits 0, 1, 2, 3 from thousands down.
      float height = (float) dataBusObject.Value * 100;
      NumberToArray((int) height, ref _heightNumbers);
      for (int index = 0; index < _descForkController.MassNumbers.Length; index++) {
        _descForkController.HeightNumbers[index].text = _heightNumbers[index].ToString();
      }
    }

    private void SetMass(DataBusObject dataBusObject) {
      // The bus value must be a boxed float for this unboxing cast, and the int cast drops any
      // fraction, so 742.9 shows as 742.
      float mass = (float) dataBusObject.Value;
      NumberToArray((int) mass, ref _massNumbers);
      for (int index = 0; index < _descForkController.MassNumbers.Length; index++) {
        _descForkController.MassNumbers[index].text = _massNumbers[index].ToString();
      }
    }

    /// <summary>
    /// Splits a non-negative number into digits, with index 0 as units and index 3 as thousands, so
    /// 1234 gives [4,3,2,1]. Values of 10000 or more keep the whole quotient in index 3, so 12345
    /// gives [5,4,3,12]. The array must have at least four slots.
    /// </summary>
    void NumberToArray(int number, ref int[] numbers) {
      int currentNumber = number % 1000;

      int thousand = number / 1000;
      int hundred = currentNumber / 100;
      int ten = (currentNumber % 100) / 10;
      int unit = (currentNumber % 100) % 10;
      
      numbers[3] = thousand;
      numbers[2] = hundred;
      numbers[1] = ten;
      numbers[0] = unit;
    }

    protected override void UnsubscribeToBus() {
      databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, IsEngineRunning);
      databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, HandleIgnition);
      databus.UnsubscribeOnChangeValue(DataBusKey.Lift, SetLiftValue);
      databus.UnsubscribeOnChangeValue(DataBusKey.MassLoaded, SetMass);
      databus.UnsubscribeOnChangeValue(DataBusKey.CargosMoved, SetCargos);
    }

    protected override void SetInitialValues() {
      IsEngineRunning(new DataBusObject(DataBusKey.EngineRunning, false));
      DisplayIndicators(false);
    }

    private void HandleIgnition(DataBusObject dataBusObject) {
      int newValue = (int) dataBusObject.Value;
      _keyState = (IgnitionState) newValue;
      DisplayIndicators(_keyState != IgnitionState.Off);
    }

    private void IsEngineRunning(DataBusObject dataBusObject) {
      // Ignores the engine value carried by the event and reapplies visibility from the stored key
      // state alone.
      DisplayIndicators(_keyState != IgnitionState.Off);
    }

    private void DisplayIndicators(bool state) {
      SetForkInfoImageState(state);
      SetActive(_descForkController.MassIcon, state);
      SetActive(_descForkController.HeightIcon, state);
    }

    private void SetForkInfoImageState(bool state) {
      foreach (var hForkInfo in _descForkController.AllTexts) {
        SetActive(hForkInfo, state);
      }
    }
  }
}
