using UnityEngine;

namespace TellaDor.Services.Telemetry
{
	/// <summary>
	/// A telemetry channel that gives the rate of change per second of a float key of the data bus (e.g. the steering
	/// speed from the steering position), measured between its successive writes.
	/// </summary>
	public class DeltaTelemetryData : TelemetryData
	{
		private readonly DataBusKey _key;
		private float _lastValue;
		private float _lastTime = -1f;
		private float _delta;

		public DeltaTelemetryData(IDataBusService busService, DataBusKey key, string header)
			: base(busService, key, header, typeof(float))
		{
			_key = key;
			busService.SubscribeOnWriteValue(key, OnWrite);
		}

		public override float ToValueFloat()
		{
			DataBusObject data;
			return _busService.TryRead(_key, out data) ? _delta : -1f;
		}

		private void OnWrite(DataBusObject data)
		{
			float value = ToFloat(data.Value);
			float time = Time.time;
			if (_lastTime >= 0f && time > _lastTime)
			{
				_delta = (value - _lastValue) / (time - _lastTime);
			}
			_lastValue = value;
			_lastTime = time;
		}
	}
}
