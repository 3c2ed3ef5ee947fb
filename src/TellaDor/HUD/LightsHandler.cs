/*
 * Drives the HUD light images by changing their alpha. Blinking runs as coroutines that toggle an
 * image every BlinkRate seconds for as long as their side's flag stays set. CheckBlinkers is the
 * single entry point: it stops everything while gated off, clears the flags so running loops end,
 * and starts or restarts loops. The warning lights restart both sides together.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using TellaDor.Services;
using Object = UnityEngine.Object;

namespace TellaDor.HUD
{
	public class LightsHandler
	{
		//TYPES
		private struct Descriptor
		{
			public Image PositionLights;
			public Image BeamLights;
			public Image FullBeamLights;
			public Image LeftBlinker;
			public Image RightBlinker;
			public Image FrontFogLights;
			public Image RearFogLights;
			public Image Warning;
		}

		//VARIABLES
		private Descriptor _descriptor;
		private ICoroutineService _coroutineService;

		//CONSTANTS
		private const float BlinkRate = 0.3f;

		//VARIABLES
		private bool _isLeftBlinking;
		/// <summary>
		/// Set to true inside RightBlink on its first step. Clearing it makes the loop exit after
		/// its current wait and leaves the image hidden.
		/// </summary>
		private bool _isRightBlinking;
      
		/// <summary>
		/// The enumerators are kept so that a specific blink loop can be stopped through the
		/// coroutine service.
		/// </summary>
		private IEnumerator<float> _rightBlinkcoroutine;
		private IEnumerator<float> _LeftBlinkcoroutine;

		//PROPERTIES
		public bool IsEngineRunning { get; set; }
		public int KeyState { get; set; }
		public bool IsInitialAnimation { get; set; }

		public LightsHandler(HDES_TP_Lights descriptor, ICoroutineService coroutineService)
		{
			_descriptor = new Descriptor
			{
				PositionLights = descriptor.PositionLights,
				BeamLights     = descriptor.BeamLights,
				FullBeamLights = descriptor.FullBeamLights,
				LeftBlinker    = descriptor.LeftBlinker,
				RightBlinker   = descriptor.RightBlinker,
				FrontFogLights = descriptor.FrontFogLights,
				RearFogLights  = descriptor.RearFogLights,
				Warning        = descriptor.Warning
			};
			_coroutineService = coroutineService;
		}

		/// <summary>
		/// Only the full-beam and blinker images are set here; the other image fields stay null.
		/// </summary>
		public LightsHandler(HDES_BP_Lights descriptor, ICoroutineService coroutineService)
		{
			_descriptor = new Descriptor
			{
				FullBeamLights = descriptor.FullBeamLights,
				LeftBlinker    = descriptor.LeftBlinker,
				RightBlinker   = descriptor.RightBlinker,
			};
			_coroutineService = coroutineService;
		}
		/// <summary>
		/// Exits early while the initial animation plays, or when the engine is off and KeyState is
		/// not 0. For example, KeyState 1 with the engine off stops and hides both blinkers, while
		/// KeyState 0 with the engine off carries on.
		/// </summary>
		public void CheckBlinkers(bool leftBlinker, bool rightBlinker, bool warning)
		{
			if(IsInitialAnimation || !(IsEngineRunning || (KeyState == 0 && !IsEngineRunning)) )
			{
				if (_isLeftBlinking || _isRightBlinking)
				{
					if (_LeftBlinkcoroutine != null) _coroutineService.StopCoroutine(this, _LeftBlinkcoroutine);
					if (_rightBlinkcoroutine != null) _coroutineService.StopCoroutine(this, _rightBlinkcoroutine);
					_isRightBlinking = false;
					_isLeftBlinking = false;
					ShutoffBlinkers();
				}
				return;
			}

			//Stop Blinking when appropiate
			if (_isLeftBlinking && !(leftBlinker || warning)) _isLeftBlinking = false;
			if (_isRightBlinking && !(rightBlinker || warning)) _isRightBlinking = false;

			//Start blinking when appropiate
			if (leftBlinker && !_isLeftBlinking)
			{
				_LeftBlinkcoroutine = LeftBlink(BlinkRate);
				_coroutineService.StartCoroutine(this, _LeftBlinkcoroutine);

			}
			if (rightBlinker && !_isRightBlinking)
			{
				_rightBlinkcoroutine = RightBlink(BlinkRate);
				_coroutineService.StartCoroutine(this, _rightBlinkcoroutine);
			}
			// Stops and restarts both loops together, so the two sides toggle in phase. This is
			// skipped when both sides are already blinking.
			if (warning && !(_isLeftBlinking && _isRightBlinking))
			{
				if (_LeftBlinkcoroutine != null) _coroutineService.StopCoroutine(this, _LeftBlinkcoroutine);
				if (_rightBlinkcoroutine != null) _coroutineService.StopCoroutine(this, _rightBlinkcoroutine);

				_LeftBlinkcoroutine = LeftBlink(BlinkRate);
				_coroutineService.StartCoroutine(this, _LeftBlinkcoroutine);
				_rightBlinkcoroutine = RightBlink(BlinkRate);
				_coroutineService.StartCoroutine(this, _rightBlinkcoroutine);
			}
		}

		private IEnumerator<float> LeftBlink(float blinkRate)
		{
			bool lastStatus = false;

			// The image is hidden first and the first pass shows it, so at 0.3 s the image is
			// visible from 0 to 0.3 s, hidden from 0.3 to 0.6 s, and so on.
			SetActive(_descriptor.LeftBlinker, false);
               
			_isLeftBlinking = true;
			while (_isLeftBlinking)
			{
				lastStatus = !lastStatus;
				SetActive(_descriptor.LeftBlinker, lastStatus);
				yield return CoroutineUtils.WaitForSeconds(blinkRate);
                   
			}
               
			// Reached only after the flag has been cleared, so the image ends hidden.
			SetActive(_descriptor.LeftBlinker, false);
		}
          
		private IEnumerator<float> RightBlink(float blinkRate)
		{
			bool lastStatus = false;

			SetActive(_descriptor.RightBlinker, false);

			_isRightBlinking = true;
			while (_isRightBlinking)
			{
				lastStatus = !lastStatus;
				SetActive(_descriptor.RightBlinker, lastStatus);
				yield return CoroutineUtils.WaitForSeconds(blinkRate);
                   
			}
               
			SetActive(_descriptor.RightBlinker, false);
		}

		public void OnDestroy()
		{
			_coroutineService.StopAllCoroutines(this);
			_LeftBlinkcoroutine = null;
			_rightBlinkcoroutine = null;

		}

		/// <summary>
		/// Changes only the alpha (1 or 0) and leaves the image component enabled.
		/// </summary>
		public void SetActive(UnityEngine.UI.Image sprite, bool set)
		{
			Color color = sprite.color;
			color.a = set ? 1f : 0f;
			sprite.color = color;
		}

		public void ShutoffBlinkers()
		{
			SetActive(_descriptor.LeftBlinker, false);
			SetActive(_descriptor.RightBlinker, false);
		}
	}
}
