using System;
using System.Globalization;
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
	/// <summary>
	/// A telemetry channel read from one key of the data bus: its header in the telemetry file, its value as a float
	/// (bools as 1/0; -1 when the bus has no value) or as the text of its file columns, and its Babel output signal.
	/// </summary>
	public class TelemetryData
	{
		protected readonly IDataBusService _busService;
		private readonly DataBusKey _key;
		private readonly string _header;
		private readonly Type _type;

		public TelemetryData(IDataBusService busService, DataBusKey key, string header, Type type)
		{
			_busService = busService;
			_key = key;
			_header = header;
			_type = type;
		}

		public virtual string ToHeaderString()
		{
			return _header;
		}

		/// <summary>
		/// The value as a float: -1 when the bus has none (and for a Vector3, which is no single value).
		/// </summary>
		public virtual float ToValueFloat()
		{
			DataBusObject data;
			if (!_busService.TryRead(_key, out data) || data.Value == null || data.Value is Vector3)
			{
				return -1f;
			}
			return ToFloat(data.Value);
		}

		/// <summary>
		/// The value as the text of its file columns (a Vector3 fills three columns).
		/// </summary>
		public virtual string ToValueString()
		{
			if (_type == typeof(Vector3))
			{
				DataBusObject data;
				Vector3 value = _busService.TryRead(_key, out data) && data.Value is Vector3 ? (Vector3)data.Value : Vector3.zero;
				return string.Format(CultureInfo.InvariantCulture, "{0};{1};{2}", value.x, value.y, value.z);
			}
			return ToValueFloat().ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The Babel signal that outputs this channel: the one named as its header.
		/// </summary>
		public BabelSignal ToBabelSignal()
		{
			return (BabelSignal)Enum.Parse(typeof(BabelSignal), ToHeaderString());
		}

		protected static float ToFloat(object value)
		{
			return Convert.ToSingle(value, CultureInfo.InvariantCulture);
		}
	}
}
