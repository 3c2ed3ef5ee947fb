/*
 * A speedometer component fed by telemetry. InitializeComponent stores the descriptor, and once
 * the vehicle service is ready a SpeedometerHandler is built from the remote static vehicle info.
 * That handler becomes the shared dashboard handler, is started with the telemetry and coroutine
 * services, and only then is the component flagged Initialized.
 */
using TellaDor;
using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services;
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
	public class HCOM_PI_SpeedometerHandler : HCOM_PI_DashboardHandler
	{
		private SpeedometerHandler _speedometerHandler;
		private HDES_Speedometer   _descriptor;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_Speedometer) descriptor;
			base.InitializeComponent(screen, descriptor);
		}

		protected override void OnVehicleServiceReady()
		{
			// The vehicle helper comes from the remote static info, not from a local vehicle.
			userVehicleHelper = _vehicleService.RemoteStaticInfo;

			_speedometerHandler = new SpeedometerHandler(_descriptor, userVehicleHelper);
			_dashboardHandler = _speedometerHandler;
			_speedometerHandler.InitializeComponent(_telemetryService, coroutineService);
			Initialized = true;

		}

		public override void ShowComponent(object screenData)
		{
			
		}
	}
}
