using System;
using System.Globalization;

namespace TellaDor.Services.Telemetry
{
	/// <summary>
	/// A telemetry channel made of several keys of the data bus, combined into one value by an evaluator (e.g. the left
	/// and right blinkers into 0 none, 1 left, 2 right, 3 both) and written as text by a formatter.
	/// </summary>
	public class MultipleTelemetryData : TelemetryData
	{
		private readonly DataBusKey[] _keys;
		private readonly Func<float, string> _toString;
		private readonly Func<float[], float> _evaluate;

		public MultipleTelemetryData(IDataBusService busService, DataBusKey[] keys, string header, Func<float, string> toString, Func<float[], float> evaluate)
			: base(busService, keys[0], header, typeof(float))
		{
			_keys = keys;
			_toString = toString;
			_evaluate = evaluate;
		}

		public override float ToValueFloat()
		{
			var values = new float[_keys.Length];
			bool any = false;
			for (int i = 0; i < _keys.Length; i++)
			{
				DataBusObject data;
				if (_busService.TryRead(_keys[i], out data) && data.Value != null)
				{
					values[i] = ToFloat(data.Value);
					any = true;
				}
			}
			return any ? _evaluate(values) : -1f;
		}

		public override string ToValueString()
		{
			return _toString(ToValueFloat());
		}

		/// <summary>
		/// The value as the integer that codes the active positions.
		/// </summary>
		public static string EvaluatePositionString(float value)
		{
			return ((int)value).ToString(CultureInfo.InvariantCulture);
		}

		public static string EvaluateSimpleFloatToString(float value)
		{
			return value.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Adds position + 1 for each active key: with two keys, 1 the first, 2 the second, 3 both.
		/// </summary>
		public static float EvaluatAsIncrementalValueDependingOnPosition(float[] values)
		{
			float result = 0f;
			for (int i = 0; i < values.Length; i++)
			{
				if (values[i] != 0f)
				{
					result += i + 1;
				}
			}
			return result;
		}

		/// <summary>
		/// Position + 1 of the last active key (the later keys take priority): 0 when none is active.
		/// </summary>
		public static float EvaluatAsIncrementalValueDependingOnPositionPriority(float[] values)
		{
			for (int i = values.Length - 1; i >= 0; i--)
			{
				if (values[i] != 0f)
				{
					return i + 1;
				}
			}
			return 0f;
		}

		public static float EvaluatAsHigherValue(float[] values)
		{
			float result = float.MinValue;
			foreach (var value in values)
			{
				result = Math.Max(result, value);
			}
			return result;
		}
	}
}
