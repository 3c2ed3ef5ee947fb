/*
 * A tachometer component fed by telemetry. Once the vehicle service is ready, it builds a
 * TachometerHandler from the remote static vehicle info and installs it as the dashboard handler.
 * The handler is initialized with the telemetry and coroutine services before Initialized is set.
 */
using TellaDor;
using UnityEngine;
using UnityEngine.UI;
using TellaDor.Services;

namespace TellaDor.HUD
{
	public class HCOM_PI_TachometerHandler : HCOM_PI_DashboardHandler
	{
		private TachometerHandler _tachometerHandler;
		private HDES_Tachometer   _descriptor;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_Tachometer) descriptor;
			base.InitializeComponent(screen, descriptor);
		}

		protected override void OnVehicleServiceReady()
		{
			// The helper is assigned before the constructor, which stores it for reading settings
			// later.
			userVehicleHelper = _vehicleService.RemoteStaticInfo;

			_tachometerHandler = new TachometerHandler(_descriptor, userVehicleHelper);
			_dashboardHandler = _tachometerHandler;
			_tachometerHandler.InitializeComponent(_telemetryService, coroutineService);
			Initialized = true;

		}

		public override void ShowComponent(object screenData)
		{
			
		}
	}
}
