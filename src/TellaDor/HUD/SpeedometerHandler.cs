/*
 * A speedometer built on DashboardHandler. The constructor stores the descriptor in both its own
 * field and the shared base field. The target key is set after base initialization, the speed
 * settings are swapped into the shared settings before the base reads them, and dials that have a
 * target are capped at 140. The needle reads velocity from the data bus when running as host, and
 * from telemetry otherwise.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using VehicleDatabase;
using static VehicleDynamics.SpeedSerializedSettings;
using System;
using TellaDor.Networking;
using TellaDor.SimulatorModes;
using TellaDor.Services;
using ProSimuladorDLL.Sufix;
using Object = UnityEngine.Object;

namespace TellaDor.HUD
{
	public class SpeedometerHandler : DashboardHandler
	{
		private HDES_Speedometer   _speedOMeterDescriptor;
		private Settings           _speedSettings;

		public SpeedometerHandler(HDES_Speedometer descriptor, UserVehicleHelper userVehicleHelper)
		{
			_speedOMeterDescriptor = descriptor;
			_dashboardDescriptor = _speedOMeterDescriptor;
			_userVehicleHelper = userVehicleHelper;
		}

		public override void InitializeComponent(IDataBusService dataBusService, ICoroutineService coroutineService, IDriverTargetService driverTargetService)
		{
			base.InitializeComponent(dataBusService, coroutineService, driverTargetService);
			_targetKey = DriverTargetService.TargetKey.Speedometer;
		}

		public override void InitializeComponent(ITelemetryService telemetryService, ICoroutineService coroutineService)
		{
			base.InitializeComponent(telemetryService, coroutineService);
			_targetKey = DriverTargetService.TargetKey.Speedometer;
		}


		/// <summary>
		/// The shared settings are assigned before the base call so it works on the speed settings.
		/// For example, ValueMax 220 on a dial with a target gives _valueMax 140, while ValueMax
		/// 120 keeps whatever the base computed.
		/// </summary>
		public override void GetSerializedSetting()
		{
			_speedSettings = _userVehicleHelper.MotorVehicle.SerializedSettings.SpeedSettings;
			_dashboardSettings = _speedSettings;
			base.GetSerializedSetting();
			if (_dashboardDescriptor._hasTarget && _dashboardSettings.ValueMax > 140)
			{
				_valueMax = 140;
			}
		}

		/// <summary>
		/// Both modes use the non-wrapping coroutine, so the mapped angle is applied without being
		/// folded into ±180.
		/// </summary>
		protected override void OverwriteAndRegisterNeedle(AbstractHComponentDescriptor.Needle needle, Mode simMode)
		{
			if (simMode == Mode.Host)
			{
				_needleHandler.RegisterNeedleInBounds(needle, () => { return _needleHandler.NeedleValueFor(DataBusKey.Velocity); });
			}
			else
			{
				_needleHandler.RegisterNeedleInBounds(needle, () => { return _needleHandler.NeedleValueFor(TelemetryId.Velocity); });
			} 
		}
	}
}
