/*
 * Lets buttons set the main vehicle's cargo ratio to 0, 25, 50, 75 or 100. Init only subscribes to
 * the vehicle-ready notification. When the vehicle is ready, OnVehicleReady finds the vehicle's
 * material container, builds the five delegates around it and sets the ready flag. Tick, which is
 * gated on that flag, then polls the five input actions.
 */
using VehicleDynamics;
using Zenject;

//<summary>
//Cargo input for MineSim only!!!
//</summary>
public class MineSimCargoInput : BasicPIInputProxy {
    [Inject]
    private IVehicleService _vehicleService;
    [Inject]
    private TellaDor.Services.INetworkMessageService _netService;
    private System.Action _weight0;
    private System.Action _weight25;
    private System.Action _weight50;
    private System.Action _weight75;
    private System.Action _weight100;
    /// <summary>
    /// Stays false until OnVehicleReady has built the delegates; this keeps Tick from invoking null
    /// actions.
    /// </summary>
    private bool _isReady;

    protected override void Init() {
        _vehicleService.SubscribeVehicleReady (OnVehicleReady);
    }

    protected override bool IsReady() {
        return _isReady;
    }

    /// <summary>
    /// The enum members map in order to the values 0, 25, 50, 75 and 100 set by the matching
    /// delegates.
    /// </summary>
    protected override void Tick() {
        CheckInputAndDo((int)MineSimCargoActions.LOW, _weight0);
        CheckInputAndDo((int)MineSimCargoActions.TWICE, _weight25);
        CheckInputAndDo((int)MineSimCargoActions.MEDIUM, _weight50);
        CheckInputAndDo((int)MineSimCargoActions.LOADED, _weight75);
        CheckInputAndDo((int)MineSimCargoActions.FULL, _weight100);
    }

    private void OnVehicleReady () {
        // All five delegates capture this one container instance, looked up when the vehicle is
        // ready rather than at each press.
        CMaterialContainer MaterialContainer = _vehicleService.MainVehicle.GetComponentInVehicle<CMaterialContainer> ();
        _weight0 = delegate {
            MaterialContainer.SetCargoRatio (0);
        };
        _weight25 = delegate {
            MaterialContainer.SetCargoRatio (25);
        };
        _weight50 = delegate {
            MaterialContainer.SetCargoRatio (50);
        };
        _weight75 = delegate {
            MaterialContainer.SetCargoRatio (75);
        };
        _weight100 = delegate {
            MaterialContainer.SetCargoRatio (100);
        };
        _isReady = true;
    }

}
