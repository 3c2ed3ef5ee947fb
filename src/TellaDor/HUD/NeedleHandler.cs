/*
 * Turns a live value into a needle angle: the value's absolute value is clamped to the needle's
 * range and mapped linearly to a rotation. Coroutines then ease the pivot toward that angle every
 * frame with a lerp factor of velocity times deltaTime, and snap it once it is within 0.1 degrees.
 * Each constructor stores one data source, either the data bus or telemetry; the other stays null.
 * Every coroutine is started with this instance as its owner, so UnRegisterNeedle or Close stops
 * all of them.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using Math = System.Math;

namespace TellaDor.HUD
{
	public class NeedleHandler
	{
		private IDataBusService _dataBusService;
		private ITelemetryService _telemetryService;
		private ICoroutineService _coroutineService;

		/// <summary>
		/// The default lerp speed, used whenever a needle's own Velocity is 0. With 5 and a
		/// deltaTime of 0.02, the needle covers 10% of the remaining gap each frame.
		/// </summary>
		public float NeedleVelocity = 5f;
		
		public NeedleHandler(float needleVelocity, IDataBusService dataBus, ICoroutineService coroutineService)
		{
			NeedleVelocity = needleVelocity;
			if (dataBus != null) _dataBusService = dataBus;
			_coroutineService = coroutineService;
		}

		public NeedleHandler(float needleVelocity, ITelemetryService telemetryService, ICoroutineService coroutineService)
		{
			NeedleVelocity = needleVelocity;
			if (telemetryService != null) _telemetryService = telemetryService;
			_coroutineService = coroutineService;
		}

		/// <summary>
		/// A key that is missing reads as 0, which the clamp in CalculateNeedleValue then raises to
		/// MinValue.
		/// </summary>
		public float NeedleValueFor(DataBusKey id)
		{
			if (!_dataBusService.TryRead(id, out var val)) return 0;
			return (float)val.Value;
		}

		public float NeedleValueFor(TelemetryId id)
		{
			if (!_telemetryService.TryGetValue(id, out float val)) return 0;
			return val;
		}

		public void RegisterNeedle(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
		{
			_coroutineService.StartCoroutine(this, SmoothRotation(needle, needleValue));
		}

		public void RegisterNeedleInBounds(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
		{
			_coroutineService.StartCoroutine(this, SmoothRotationInBounds(needle, needleValue));
		}

		public void UnRegisterNeedle()
		{
			_coroutineService.StopAllCoroutines(this);
		}

		/// <summary>
		/// Both the current and the target angle are wrapped into the range -180 to 180, so a pivot
		/// reading 350 starts at -10 instead of sweeping the long way round.
		/// </summary>
		public IEnumerator<float> SmoothRotation(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
		{
			var currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
			var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, needleValue));
			
			while (true)
			{
				// The target is recomputed before every frame wait, so the needle follows a value
				// that keeps changing. This loop never ends on its own.
				destinationValue = KeepAngleInBounds(CalculateRotation(needle, CalculateNeedleValue(needle, needleValue)));

				yield return CoroutineUtils.WaitForTheNextFrame();

				if (Math.Abs(destinationValue - currentValue) < 0.1f)
				{
					SetRotation(needle.Pivot, destinationValue);
				}
				else
				{
					currentValue = KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue, ((needle.Velocity != 0) ? needle.Velocity : NeedleVelocity) * Time.deltaTime));
					SetRotation(needle.Pivot, currentValue);
				}
			}
		}

		
		/// <summary>
		/// The pivot angle is read once and then tracked locally. Neither angle is wrapped, so
		/// rotations outside ±180 are used as they are.
		/// </summary>
		public IEnumerator<float> SmoothRotationInBounds(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
		{
			var currentValue = needle.Pivot.localEulerAngles.z;
			var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, needleValue));
			
			while (true)
			{
				destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, needleValue));

				yield return CoroutineUtils.WaitForTheNextFrame();

				if (Math.Abs(destinationValue - currentValue) < 0.1f)
				{
					SetRotation(needle.Pivot, destinationValue);
				}
				else
				{
					currentValue = Mathf.Lerp(currentValue, destinationValue, ((needle.Velocity != 0) ? needle.Velocity : NeedleVelocity) * Time.deltaTime);
					SetRotation(needle.Pivot, currentValue);
				}
			}
		}

		/// <summary>
		/// Ends once it is within 0.1 degrees, and returns at once if it already starts that close.
		/// It always uses NeedleVelocity and ignores the needle's own Velocity.
		/// </summary>
		protected IEnumerator<float> SmoothReverseRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
		{
			var currentValue = needle.Pivot.localEulerAngles.z;
			var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

			while (Math.Abs(destinationValue - currentValue) > 0.1f)
			{
				destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

				yield return CoroutineUtils.WaitForTheNextFrame();

				if (Math.Abs(destinationValue - currentValue) < 0.1f)
				{
					SetRotation(needle.Pivot, destinationValue);
				}
				else
				{
					currentValue = Mathf.Lerp(currentValue, destinationValue, NeedleVelocity * Time.deltaTime);
					SetRotation(needle.Pivot, currentValue);
				}
			}
		}

		/// <summary>
		/// Stops once it is within 0.1 degrees, with no final snap, so the needle can come to rest
		/// up to 0.1 degrees short of the target.
		/// </summary>
		public IEnumerator<float> SimulatedRotation(AbstractHComponentDescriptor.Needle needle, Func<float> value)
		{
			var currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);
			var destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

			while (Math.Abs(destinationValue - currentValue) > 0.1f)
			{
				destinationValue = CalculateRotation(needle, CalculateNeedleValue(needle, value));

				yield return CoroutineUtils.WaitForTheNextFrame();

				currentValue = Mathf.Lerp(currentValue, destinationValue, ((needle.Velocity != 0) ? needle.Velocity : NeedleVelocity) * Time.deltaTime);
				SetRotation(needle.Pivot, currentValue);
			}
		}

		/// <summary>
		/// A linear mapping. With MinValue 0, MaxValue 200, MinValueRotation 120 and
		/// MaxValueRotation -120, a value of 50 gives 120 + (-240 / 200) × 50 = 60. When MaxValue
		/// equals MinValue, the float division yields infinity or NaN.
		/// </summary>
		public float CalculateRotation(AbstractHComponentDescriptor.Needle needle, float value)
		{
			var minValueRotation = needle.MinValueRotation;
			var maxValueRotation = needle.MaxValueRotation;
			var minValue         = needle.MinValue;
			var maxValue         = needle.MaxValue;
			return minValueRotation + ((maxValueRotation - minValueRotation) / (maxValue - minValue)) * (value - minValue);	
		}

		public void SetRotation(Transform pivot, float rotation)
		{
			// The Unity object test skips a missing or destroyed pivot. Only z is set; x and y are
			// forced to 0.
			if (pivot) pivot.localEulerAngles = Vector3.forward * rotation;
		}

		/// <summary>
		/// Loops so that any number of full turns is removed: 540 becomes 180 and -200 becomes 160.
		/// </summary>
		public float KeepAngleInBounds(float currentValue)
		{
			while (currentValue > 180) currentValue -= 360f;
			while (currentValue < -180) currentValue += 360f;
			return currentValue;
		}

		/// <summary>
		/// Negative readings show as positive, so -12 is drawn as 12 before clamping to the needle
		/// range.
		/// </summary>
		public float CalculateNeedleValue(AbstractHComponentDescriptor.Needle needle, Func<float> value)
		{
			return Mathf.Clamp(Mathf.Abs(value.Invoke()), needle.MinValue, needle.MaxValue);
		}

		public void Close()
		{
			_coroutineService.StopAllCoroutines(this);
		}
	}
}
