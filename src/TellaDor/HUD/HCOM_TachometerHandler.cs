/*
 * A host-side tachometer: after base initialization, it builds a TachometerHandler on the data
 * bus, the coroutine service and the driver-target service.
 */
using UnityEngine;
using UnityEngine.UI;
using TellaDor;
using TellaDor.Services;

namespace TellaDor.HUD
{
	public class HCOM_TachometerHandler : HCOM_DashboardHandler
	{
		private TachometerHandler _tachometerHandler;

		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			base.InitializeComponent(screen, descriptor);

			_tachometerHandler = new TachometerHandler((HDES_Tachometer) descriptor, userVehicleHelper);
			_dashboardHandler = _tachometerHandler;
			_tachometerHandler.InitializeComponent(databus, coroutineService, _driverTargetService);
			Initialized = true;
		}

		public override void ShowComponent(object screenData)
		{
			
		}
	}
}
