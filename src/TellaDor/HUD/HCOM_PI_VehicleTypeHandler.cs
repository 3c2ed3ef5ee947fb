/*
 * Telemetry-polling version of the vehicle-type panel. It shows the current vehicle's image and,
 * for buses, door, stop-brake and ramp indicators through a VehicleTypeHandler. Initialization
 * waits for the vehicle service's static info, the dashboard sprite atlas and a non-empty
 * VEHICLE_TYPE_SIM context variable, and the service-ready callback retries it. Each Update reads
 * telemetry, caches each signal and sends only changes to the On* methods. Those methods gate
 * output on engine and key state, and DisplayIndicators replays the remembered values when the
 * base panel redraws.
 */
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.U2D;
using VehicleDatabase;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
	public class HCOM_PI_VehicleTypeHandler : GenericPanelHandlerPI
	{
		[Inject] private TellaDor.Services.IContextService _contextService;
		[Inject] private IConfiguration configurationService;
		[Inject] private IVehicleService _vehicleService;

		protected HDES_TP_VehicleType _descriptor;
		private VehicleTypeHandler _vehicleTypeHandler;
		private UserVehicleHelper _userVehicleHelper;
		private SpriteAtlas _vehicleScenesAtlas;
		private IHScreen _screen;

		/// <summary>
		/// Last ramp status received, starting at -1 (hidden), so DisplayIndicators can replay it.
		/// </summary>
		private int _currentRampStatus = -1;
		/// <summary>
		/// Last stop-brake state received, replayed by DisplayIndicators.
		/// </summary>
		private bool _isActiveStopBrake = false;
		private bool _isBusFrontDoor;
		private bool _isBusBackDoors;
		private bool _isStopBrake;
		/// <summary>
		/// Change-detection cache for the ramp telemetry. It starts at 0, so a first reading of 0
		/// triggers no call.
		/// </summary>
		private int _isStatusRamp;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_TP_VehicleType) descriptor;
			_screen = screen;

			if (_vehicleService.IsServiceReady)
				_userVehicleHelper = _vehicleService.RemoteStaticInfo;
			else
				_vehicleService.OnServiceReady += VehicleServiceOnServiceReady;

			_vehicleScenesAtlas = _guiService.GetSpriteAtlas("HUD_VehicleDashboardAtlas.spriteatlas", HandleOnAtlasReady);
			var vehicleType = _contextService.GetVariableValue<string>("VEHICLE_TYPE_SIM");
			if (_userVehicleHelper != null && _vehicleScenesAtlas && vehicleType != string.Empty)
			{
				_vehicleTypeHandler = new VehicleTypeHandler(_descriptor, _userVehicleHelper, _vehicleScenesAtlas, vehicleType, configurationService);
				base.InitializeComponent(screen, descriptor);
				Initialized = true;
			}
		}

		/// <summary>
		/// Runs once: it unsubscribes itself, then retries initialization only if that has not yet
		/// succeeded and a descriptor was already received.
		/// </summary>
		private void VehicleServiceOnServiceReady(IService service)
		{
			_vehicleService.OnServiceReady -= VehicleServiceOnServiceReady;
			_userVehicleHelper = _vehicleService.RemoteStaticInfo;
			if (!Initialized && _descriptor != null)
				InitializeComponent(_screen, _descriptor);
		}

		/// <summary>
		/// Only stores the atlas; initialization is not retried from here.
		/// </summary>
		private void HandleOnAtlasReady(object atlas)
		{
			_vehicleScenesAtlas = (SpriteAtlas) atlas;
		}

		protected override void Update()
		{
			base.Update();
			if (_vehicleTypeHandler == null || !_vehicleTypeHandler.IsBus)
				return;
			// Telemetry values are floats, and only exactly 1 counts as true. Both door flags are
			// sent together, so a change in one re-applies both doors.
			if (_telemetryService.TryGetValue(TelemetryId.BusFrontDoor, out var busFrontDoorFloat))
			{
				var busFrontDoor = busFrontDoorFloat == 1;
				if (_isBusFrontDoor != busFrontDoor)
				{
					_isBusFrontDoor = busFrontDoor;
					OnDoors(_isBusFrontDoor, _isBusBackDoors);
				}
			}

			if (_telemetryService.TryGetValue(TelemetryId.BusBackDoors, out var busBackDoorsFloat))
			{
				var busBackDoors = busBackDoorsFloat == 1;
				if (_isBusBackDoors != busBackDoors)
				{
					_isBusBackDoors = busBackDoors;
					OnDoors(_isBusFrontDoor, _isBusBackDoors);
				}
			}

			if (_telemetryService.TryGetValue(TelemetryId.StopBrake, out var isStopBrakeFloat))
			{
				var isStopBrake = isStopBrakeFloat == 1;
				if (_isStopBrake != isStopBrake)
				{
					_isStopBrake = isStopBrake;
					OnStopBrake(_isStopBrake);
				}
			}

			// The float is truncated to an int status. For example, 2.0 becomes 2, which
			// VehicleTypeHandler shows as the unfolded ramp.
			if (_vehicleTypeHandler.HasRamp && _telemetryService.TryGetValue(TelemetryId.StatusRamp, out var statusRampFloat))
			{
				var statusRamp = (int) statusRampFloat;
				if (_isStatusRamp != statusRamp)
				{
					_isStatusRamp = statusRamp;
					OnStatusRamp(_isStatusRamp);
				}
			}
		}
		
		protected override void OnEngineRunning(bool isEngineRunning)
		{
			base.OnEngineRunning(isEngineRunning);
			 _vehicleTypeHandler.OnEngineRunning(IsEngineRunning);
		}

		protected override void OnIgnitionKey(int keyState)
		{
			base.OnIgnitionKey(keyState);
			_vehicleTypeHandler.OnIgnitionKey(KeyState);
		}

		protected override void DisplayIndicators(bool state)
		{
			base.DisplayIndicators(state);

			UpdateDisplayIndicators();
			// Replays current state after the base redraw: doors from telemetry (false when
			// missing), then the last ramp and stop-brake values.
			OnDoors(this.GetValue(TelemetryId.BusFrontDoor, false), this.GetValue(TelemetryId.BusBackDoors, false));
			OnStatusRamp(_currentRampStatus);
			OnStopBrake(_isActiveStopBrake);
		}

		protected override void ForceDisplayIndicators(bool state)
		{
			base.ForceDisplayIndicators(state);
			UpdateDisplayIndicators();
			if (ObjectUtil.IsNotNull(_descriptor.BusFrontDoor) && ObjectUtil.IsNotNull(_descriptor.BusBackDoor))
			{
				// Forces both doors to the given state; for example, true shows both as open.
				_vehicleTypeHandler.ApplyEventOpenDoors(new[] {state, state});
			}
		}

		public void UpdateDisplayIndicators()
		{
			// The vehicle image is visible only while the engine runs and the initial animation
			// has finished.
			if (IsEngineRunning && !IsInitialAnimation)
			{
				_vehicleTypeHandler.SetActiveVehicleImage(true);
				OnDoors(this.GetValue(TelemetryId.BusFrontDoor, false), this.GetValue(TelemetryId.BusBackDoors, false));
			}
			else
			{
				_vehicleTypeHandler.SetActiveVehicleImage(false);
			}
		}

		private void OnDoors(bool isBusFrontDoor, bool isBusBackDoors)
		{
			if (ObjectUtil.IsNotNull(_descriptor.BusFrontDoor) && ObjectUtil.IsNotNull(_descriptor.BusBackDoor))
			{
				// Equivalent to engine running or key state 0. Otherwise, or during the initial
				// animation, an empty array makes VehicleTypeHandler hide every door.
				if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
				{
					if (!IsInitialAnimation)
					{
						_vehicleTypeHandler.ApplyEventOpenDoors(new[]
						{
							isBusFrontDoor,
							isBusBackDoors
						});
						return;
					}
				}

				_vehicleTypeHandler.ApplyEventOpenDoors(new bool[0]);
			}
		}

		private void OnStopBrake(bool isActiveStopBrake)
		{
			// Stored before the gating check so a later DisplayIndicators can restore it.
			_isActiveStopBrake = isActiveStopBrake;
			if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
			{
				if (!IsInitialAnimation)
				{
					_vehicleTypeHandler.ApplyStatusStopBrake(_isActiveStopBrake);
					return;
				}
			}

			_vehicleTypeHandler.ApplyStatusStopBrake(false);
		}

		private void OnStatusRamp(int currentRampStatus)
		{
			_currentRampStatus = currentRampStatus;
			if (IsEngineRunning || (KeyState == 0 && !IsEngineRunning))
			{
				if (!IsInitialAnimation)
				{
					_vehicleTypeHandler.ApplyStatusRamp(_currentRampStatus);
					return;
				}
			}

			// -1 falls to the default case in ApplyStatusRamp, which hides the ramp.
			_vehicleTypeHandler.ApplyStatusRamp(-1);
		}
	}
}
