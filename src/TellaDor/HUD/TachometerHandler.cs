/*
 * A tachometer built on DashboardHandler. After either initialization path it sets the target key
 * and writes the units label, and it draws the green, orange and red arcs when the descriptor has
 * circles. GetSerializedSetting swaps in the RPM settings before the base call. The needle reads
 * RPM from the data bus when running as host, and from telemetry otherwise.
 */
using TellaDor.Services.Telemetry;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.UI;
using VehicleDatabase;
using static VehicleDynamics.RPMSerializedSettings;
using System;
using TellaDor.Networking;
using TellaDor.Services;
using ProSimuladorDLL.Sufix;
using Object = UnityEngine.Object;

namespace TellaDor.HUD
{
	public class TachometerHandler : DashboardHandler
	{
		private readonly HDES_Tachometer _tachometerDescriptor;

		private Settings _tacometerSettings;

		public TachometerHandler(HDES_Tachometer descriptor, UserVehicleHelper userVehicleHelper)
		{
			_tachometerDescriptor = descriptor;
			_dashboardDescriptor = _tachometerDescriptor;
			_userVehicleHelper = userVehicleHelper;
		}

		public override void InitializeComponent(IDataBusService dataBusService, ICoroutineService coroutineService, IDriverTargetService driverTargetService)
		{
			base.InitializeComponent(dataBusService, coroutineService, driverTargetService);
			Initialize();
		}

		public override void InitializeComponent(ITelemetryService telemetryService, ICoroutineService coroutineService)
		{
			base.InitializeComponent(telemetryService, coroutineService);
			Initialize();
		}

		/// <summary>
		/// Runs after base initialization in both paths. With a TextPercentage of 1000, the label
		/// reads "rpm", a new line, then "x1000".
		/// </summary>
		private void Initialize()
		{
			_targetKey = DriverTargetService.TargetKey.Tachometer;

			_tachometerDescriptor._unitsText.text = "rpm" + Environment.NewLine + "x" + _dashboardSettings.TextPercentage;
			if (_tachometerDescriptor._hasCircles) CreateRPMLabels();
		}
		
		/// <summary>
		/// The RPM settings are kept in their own field as well, because CreateRPMLabels reads the
		/// range limits from them.
		/// </summary>
		public override void GetSerializedSetting()
		{
			_tacometerSettings = _userVehicleHelper.MotorVehicle.SerializedSettings.RPMSettings;
			_dashboardSettings = _tacometerSettings;
			base.GetSerializedSetting();
		}

		protected override void OverwriteAndRegisterNeedle(AbstractHComponentDescriptor.Needle needle, Mode simMode)
		{
			if (simMode == Mode.Host)
			{
				_needleHandler.RegisterNeedleInBounds(needle, () => { return _needleHandler.NeedleValueFor(DataBusKey.RPM); });
			}
			else
			{
				_needleHandler.RegisterNeedleInBounds(needle, () => { return _needleHandler.NeedleValueFor(TelemetryId.RPM); });
			} 
		}

		/// <summary>
		/// Divides each range limit by _percentage to get dial units, and multiplies by
		/// _sectorAngle to get degrees. Each arc is rotated to start where the previous one ended,
		/// and its fill is its span divided by 360. For example, with _percentage 1000,
		/// _sectorAngle 30, green 1000, orange 5000, red 6000 and max 8000: the G arc sits at
		/// ZeroValueAngle + 60 with fill 120/360, the O arc at ZeroValueAngle - 60 with fill
		/// 30/360, and the R arc at ZeroValueAngle - 90 with fill 60/360.
		/// </summary>
		public void CreateRPMLabels()
		{
			var originGreenRange = _tacometerSettings.OriginGreenRange / _percentage;
			var originOrangeRange = _tacometerSettings.OriginOrangeRange / _percentage;
			var originRedRange = _tacometerSettings.OriginRedRange / _percentage;
			var valueMax = _tacometerSettings.ValueMax / _percentage;
			var rotacion = _sectorAngle * originGreenRange;
			var euler = _tachometerDescriptor._circleGTransform.eulerAngles;
			euler.z = _tacometerSettings.ZeroValueAngle + 90 - rotacion;
			// Keeps the arc's position and replaces only its rotation. The base z is the zero
			// angle plus 90, minus the green offset.
			_tachometerDescriptor._circleGTransform.SetPositionAndRotation(_tachometerDescriptor._circleGTransform.position, Quaternion.Euler(euler));
			rotacion = _sectorAngle * (originOrangeRange - originGreenRange);
			_tachometerDescriptor._circleGTransform.GetComponent<Image>().fillAmount = rotacion / 360f;
			euler.z -= rotacion;
			_tachometerDescriptor._circleOTransform.SetPositionAndRotation(_tachometerDescriptor._circleOTransform.position, Quaternion.Euler(euler));
			rotacion = _sectorAngle * (originRedRange - originOrangeRange);
			_tachometerDescriptor._circleOTransform.GetComponent<Image>().fillAmount = rotacion / 360f;
			euler.z -= rotacion;
			_tachometerDescriptor._circleRTransform.SetPositionAndRotation(_tachometerDescriptor._circleRTransform.position, Quaternion.Euler(euler));
			rotacion = _sectorAngle * (valueMax - originRedRange);
			_tachometerDescriptor._circleRTransform.GetComponent<Image>().fillAmount = rotacion / 360f;
		}
	}
}
