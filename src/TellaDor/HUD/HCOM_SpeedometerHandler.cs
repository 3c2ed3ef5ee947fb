/*
 * A host-side speedometer: after base initialization, it wraps the descriptor in a
 * SpeedometerHandler driven by the data bus, the coroutine service and the driver target service.
 */
using UnityEngine;
using UnityEngine.UI;
using TellaDor;
using TellaDor.Services;

namespace TellaDor.HUD
{
	public class HCOM_SpeedometerHandler : HCOM_DashboardHandler
	{
		private SpeedometerHandler _speedometerHandler;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent(screen, descriptor);

			_speedometerHandler = new SpeedometerHandler((HDES_Speedometer) descriptor, userVehicleHelper);
			_dashboardHandler = _speedometerHandler;
			_speedometerHandler.InitializeComponent(databus, coroutineService, _driverTargetService);
			Initialized = true;
		}

		

		public override void ShowComponent(object screenData)
		{
			
		}
	}
}
