/*
 * A cargo container that stays disabled until the injected vehicle service reports the vehicle
 * ready, then finds the parent user container, which sets its maximum and ratio. Each SetCargo
 * recomputes the maximum, clamps, raises change events when the amount changed, and passes the
 * removed amount to any unload zones the checker holds. A respawn resets the cargo to zero.
 */
using UnityEngine;
using Zenject;

public class CMaterialContainer : CCargoContainer
{
	public delegate void CargoVariation(float previousCargo, float newCargo, CargoType tcargo);
	public event CargoVariation OnCargoVariation = (float a, float b, CargoType c) => { };
	public event CargoVariation OnRatioVariation = (float a, float b, CargoType c) => { };

	[System.NonSerialized] public TContainerState _containerState;
	protected VehicleDynamics.IVehicleService vehicleService;

	[SerializeField]
	protected UnloadZoneChecker _checker;
	protected UserCargoContainer _userContainer;
	[System.NonSerialized] public CargoType tCargo;

	[Inject]
	private void Init(VehicleDynamics.IVehicleService vehicleService)
	{
		this.vehicleService = vehicleService;

		this.enabled = false;

		vehicleService.SubscribeVehicleReady(OnVehicleReady);
	}

	public virtual bool IsInRightZone()
	{ return false; }
	public bool IsUnloading()
	{
		// Compares against the previous amount and then overwrites it, so a second call without a
		// new SetCargo returns false.
		bool toBeDumped = _cargo < _prevCargo;
		_prevCargo = _cargo;
		return toBeDumped;
	}

	protected virtual void OnVehicleReady()
    {
		_userContainer = GetComponentsInParent<UserCargoContainer>(true)[0];
		this.enabled = true;
		vehicleService.OnCompletedSpawn += OnRespawn;
	}

	protected void UpdateUnloadZone(float previousCargo, float newCargo)
	{

		if (ObjectUtil.IsNotNull(_checker._unloadZoneContainers))
		{
			foreach (UnloadZoneContainer zoneContainer in _checker._unloadZoneContainers)
			{
				zoneContainer.AddCargo((previousCargo - newCargo) * _userContainer.cargoMultiplier, tCargo);
			}
		}

		if (_checker._isInRemoteZone && ObjectUtil.IsNotNull(_checker.remoteUnloadZone))
		{
			_checker.remoteUnloadZone.AddRemoteCargo(previousCargo - newCargo, tCargo);
		}
	}

	public float GetMaxCargo()
	{
		// The maximum is the user container's remaining capacity plus what this container already
		// holds; for example, 30 left and 20 held gives 50.
		maxCargo = _userContainer.LeftCargo() + GetCargo();
		return MaxCargo;
	}

	private void OnRespawn()
    {
		if(_userContainer != null)
        {
			SetCargo(0);
        }
    }

	public override void SetCargo(float newCargo)
	{
		GetMaxCargo();

		base.SetCargo(newCargo);
		// Replaces the base ratio, which is taken against this container's own maximum, with one
		// taken against the user container's total maximum.
		_ratio = _cargo / _userContainer.MaxCargo;

		if (_prevCargo != _cargo)
		{
			OnCargoVariation(_prevCargo, _cargo, tCargo);
			OnRatioVariation(_prevRatio, _ratio, tCargo);
		}

		UpdateUnloadZone(_prevCargo, _cargo);
	} // end setCargo

	public virtual void SetCargoRatio(float cargoRatio)
	{ }

	private void OnDestroy()
    {
		vehicleService.OnCompletedSpawn -= OnRespawn;
    }
}
