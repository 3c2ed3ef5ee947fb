using System;
using System.Globalization;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.UI;
using VehicleDatabase;
using Object = UnityEngine.Object;

namespace TellaDor.HUD
{
	/// <summary>
	/// Lógica común de las esferas de aguja (velocímetro, tacómetro): dibuja la escala según los ajustes serializados del
	/// vehículo, mueve la aguja con el DataBus (Host) o con la telemetría (PI/replay), marca el objetivo del conductor y
	/// se apaga o ilumina según el contacto, el motor y las luces.
	/// </summary>
	public abstract class DashboardHandler
	{
		protected HDES_Dashboard _dashboardDescriptor;
		protected UserVehicleHelper _userVehicleHelper;
		protected VehicleSerializedSettings.Settings _dashboardSettings;
		protected NeedleHandler _needleHandler;
		protected DriverTargetService.TargetKey _targetKey;

		/// <summary>
		/// Valor máximo de la escala (en unidades del vehículo).
		/// </summary>
		protected float _valueMax;

		/// <summary>
		/// Divisor de los valores mostrados en la escala ("x1000").
		/// </summary>
		protected float _percentage;

		/// <summary>
		/// Grados de esfera por unidad mostrada.
		/// </summary>
		protected float _sectorAngle;

		private IDriverTargetService _driverTargetService;
		private Mode _simMode;
		private AbstractHComponentDescriptor.Needle _needle;
		private bool _needleRegistered;

		public virtual void InitializeComponent(IDataBusService dataBusService, ICoroutineService coroutineService, IDriverTargetService driverTargetService)
		{
			_needleHandler = new NeedleHandler(5f, dataBusService, coroutineService);
			_driverTargetService = driverTargetService;
			if (_driverTargetService != null)
			{
				_driverTargetService.OnTargetChange += OnTargetChange;
			}
			Initialize(Mode.Host);
		}

		public virtual void InitializeComponent(ITelemetryService telemetryService, ICoroutineService coroutineService)
		{
			_needleHandler = new NeedleHandler(5f, telemetryService, coroutineService);
			Initialize(Mode.Instructor);
		}

		/// <summary>
		/// Lee los ajustes de la esfera del vehículo (las subclases asignan _dashboardSettings antes de llamar a la base).
		/// </summary>
		public virtual void GetSerializedSetting()
		{
			_valueMax = _dashboardSettings.ValueMax;
			_percentage = _dashboardSettings.TextPercentage > 0 ? _dashboardSettings.TextPercentage : 1f;
			_needleHandler.NeedleVelocity = _dashboardSettings.NeedleVelocity;
		}

		/// <summary>
		/// Registra la aguja (ya con los valores del vehículo) en el NeedleHandler con la fuente de datos del modo.
		/// </summary>
		protected abstract void OverwriteAndRegisterNeedle(AbstractHComponentDescriptor.Needle needle, Mode simMode);

		/// <summary>
		/// La esfera sólo funciona con contacto o motor en marcha; se ilumina si hay alguna luz encendida.
		/// </summary>
		public void CheckState(bool isEngineRunning, int keyState, bool isAnyLight)
		{
			bool powered = isEngineRunning || keyState >= 0;

			if (powered && !_needleRegistered)
			{
				OverwriteAndRegisterNeedle(_needle, _simMode);
				_needleRegistered = true;
			}
			else if (!powered && _needleRegistered)
			{
				_needleHandler.UnRegisterNeedle();
				_needleRegistered = false;
				_needleHandler.SetRotation(_needle.Pivot, _needle.MinValueRotation);
			}

			if (ObjectUtil.IsNotNull(_dashboardDescriptor._illumination))
			{
				_dashboardDescriptor._illumination.SetActive(powered && isAnyLight);
			}
		}

		public void OnDestroy()
		{
			if (_driverTargetService != null)
			{
				_driverTargetService.OnTargetChange -= OnTargetChange;
			}
			_needleHandler.Close();
			_needleRegistered = false;
		}

		private void Initialize(Mode simMode)
		{
			_simMode = simMode;
			GetSerializedSetting();
			_sectorAngle = (_dashboardSettings.ZeroValueAngle - _dashboardSettings.MaxValueAngle) / (_valueMax / _percentage);

			_needle = _dashboardDescriptor._needle;
			_needle.MinValue = 0;
			_needle.MaxValue = (int)_valueMax;
			_needle.MinValueRotation = _dashboardSettings.ZeroValueAngle;
			_needle.MaxValueRotation = _dashboardSettings.MaxValueAngle;
			_needleHandler.SetRotation(_needle.Pivot, _needle.MinValueRotation);

			CreateScale();
			ShowTarget(null);
		}

		/// <summary>
		/// Crea las etiquetas cada ValueRange y los separadores cada SeparatorsRange entre 0 y el máximo.
		/// </summary>
		private void CreateScale()
		{
			RectTransform parent = _dashboardDescriptor._labelsParent;
			if (ObjectUtil.IsNull(parent))
			{
				return;
			}

			if (ObjectUtil.IsNotNull(_dashboardDescriptor._separatorPrefab) && _dashboardSettings.SeparatorsRange > 0)
			{
				for (int value = 0; value <= _valueMax; value += _dashboardSettings.SeparatorsRange)
				{
					Image separator = Object.Instantiate(_dashboardDescriptor._separatorPrefab, parent);
					separator.rectTransform.localEulerAngles = Vector3.forward * AngleFor(value);
				}
			}

			if (ObjectUtil.IsNotNull(_dashboardDescriptor._labelPrefab) && _dashboardSettings.ValueRange > 0)
			{
				float radius = parent.rect.width * 0.5f;
				for (int value = 0; value <= _valueMax; value += _dashboardSettings.ValueRange)
				{
					Text label = Object.Instantiate(_dashboardDescriptor._labelPrefab, parent);
					float angle = AngleFor(value) * Mathf.Deg2Rad;
					label.rectTransform.localPosition = new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0f) * radius;
					label.text = (value / _percentage).ToString(CultureInfo.InvariantCulture);
				}
			}
		}

		private float AngleFor(float value)
		{
			return _dashboardSettings.ZeroValueAngle - _sectorAngle * (value / _percentage);
		}

		private void OnTargetChange(DriverTargetService.TargetKey targetType, ITargetValue targetValue)
		{
			if (targetType == _targetKey)
			{
				ShowTarget(targetValue as RangeTargetValue);
			}
		}

		/// <summary>
		/// Dibuja el arco del rango objetivo (mismo criterio que los arcos del tacómetro) u oculta el arco.
		/// </summary>
		private void ShowTarget(RangeTargetValue target)
		{
			Transform targetTransform = _dashboardDescriptor._targetTransform;
			if (ObjectUtil.IsNull(targetTransform))
			{
				return;
			}

			bool show = _dashboardDescriptor._hasTarget && target != null;
			targetTransform.gameObject.SetActive(show);
			if (!show)
			{
				return;
			}

			float min = Mathf.Clamp(target.MinValue, 0, _valueMax) / _percentage;
			float max = Mathf.Clamp(target.MaxValue, 0, _valueMax) / _percentage;
			Vector3 euler = targetTransform.eulerAngles;
			euler.z = _dashboardSettings.ZeroValueAngle + 90 - _sectorAngle * min;
			targetTransform.SetPositionAndRotation(targetTransform.position, Quaternion.Euler(euler));
			targetTransform.GetComponent<Image>().fillAmount = _sectorAngle * (max - min) / 360f;
		}
	}
}
