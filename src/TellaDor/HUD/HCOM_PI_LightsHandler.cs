/*
 * Polls telemetry on every update for each HUD light and caches the last state of each one. A
 * light counts as on only when its reading is exactly 1; the indicators keep an integer code. When
 * a value changes, the matching sprite is refreshed through ApplyOnPanel, or the blinker logic is
 * run again in LightsHandler. The engine, key and initial-animation setters copy each value into
 * LightsHandler, so its blinker gating sees the same state as this panel. That handler is created
 * in InitializeComponent before the base call, because those setters use it.
 */
using System;
using TellaDor.Services;
using TellaDor.Services.Telemetry;

namespace TellaDor.HUD
{
	public class HCOM_PI_LightsHandler : GenericPanelHandlerPI
	{
		#region VARIABLES
    
		/// <summary>
		/// Cast from the descriptor passed to InitializeComponent; InitDict reads its images, so it
		/// must be assigned before the base call.
		/// </summary>
		private HDES_TP_Lights _descriptor;
		private LightsHandler _lightsHandler;
		private bool _isLightsFailure;
    
		//DATA VALUES
		private bool _positionLightsValue;
		private bool _dipLightsValue;
		private bool _highBeamLightsValue;
		private bool _frontFogLightsValue;
		private bool _rearFogLightsValue;
		private bool _warningLightsValue;
		/// <summary>
		/// Holds the indicator reading truncated to an int, so a change only counts when the
		/// whole-number part moves.
		/// </summary>
		private int _indicatorsLightsValue;
		private bool _leftBlinkerValue;
		private bool _rightBlinkerValue;
		private bool _lightsFailureValue;
   
		#endregion
    

		/// <summary>
		/// Forwarded so that the gating in LightsHandler.CheckBlinkers uses the same engine state
		/// as this panel.
		/// </summary>
		protected override bool IsEngineRunning
		{
			set
			{
				base.IsEngineRunning = value;
				_lightsHandler.IsEngineRunning = value;
			}
		}

		protected override int KeyState
		{
			set
			{
				base.KeyState = value;
				_lightsHandler.KeyState = value;
			}
		}

		protected override bool IsInitialAnimation
		{
			set
			{
				base.IsInitialAnimation = value;
				_lightsHandler.IsInitialAnimation = value;
			}
		}

		#region INITIALIZATION

		/// <summary>
		/// The order matters: the handler exists before base initialization runs, so the overridden
		/// setters can forward values to it.
		/// </summary>
		public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
		{
			_descriptor = (HDES_TP_Lights) descriptor;
			_lightsHandler = new LightsHandler(_descriptor, coroutineService);

			base.InitializeComponent(screen, descriptor);

			Initialized = true;
		}

		/// <summary>
		/// Position, dip and high beam sprites are always registered, and the optional images only
		/// when they are present. Both blinker images register under the single Indicators id.
		/// </summary>
		protected override void InitDict()
		{
			AddSprite(TelemetryId.PositionLights, _descriptor.PositionLights);
          
			AddSprite(TelemetryId.DipLights, _descriptor.BeamLights);
          
			AddSprite(TelemetryId.HighBeam, _descriptor.FullBeamLights);

			if (_descriptor.LeftBlinker != null)
			{ 
				AddSprite(TelemetryId.Indicators, _descriptor.LeftBlinker);
			}
			if (_descriptor.RightBlinker != null)
			{
				AddSprite(TelemetryId.Indicators, _descriptor.RightBlinker);
			}
			if (_descriptor.FrontFogLights != null)
			{
				AddSprite(TelemetryId.FrontFogLights, _descriptor.FrontFogLights);
			}
			if (_descriptor.RearFogLights != null)
			{
				AddSprite(TelemetryId.RearFogLights, _descriptor.RearFogLights);
			}
			if (_descriptor.Warning != null)
			{
				AddSprite(TelemetryId.WarningLights, _descriptor.Warning);
			}
		}

		#endregion
    

		/// <summary>
		/// A value that is missing from telemetry leaves its cached state as it was. Work is done
		/// only when the derived state differs from the cache, so the panel is not reapplied on
		/// every frame.
		/// </summary>
		protected override void Update()
		{
			base.Update();

          
			//POSITION LIGHTS
			if (_telemetryService.TryGetValue(TelemetryId.PositionLights, out float _positionLightsFloat))
			{
				// The comparison is exact: a reading of 0.99 counts as off, just like 0.
				if (_positionLightsValue != (_positionLightsFloat == 1f))
				{
					_positionLightsValue = _positionLightsFloat == 1f;
					ApplyOnPanel(TelemetryId.PositionLights);
				}
			}
          

			//DIP LIGHTS
			if (_telemetryService.TryGetValue(TelemetryId.DipLights, out float _dipLightsFloat))
			{
				if (_dipLightsValue != (_dipLightsFloat == 1f))
				{
					_dipLightsValue = _dipLightsFloat == 1f;
					ApplyOnPanel(TelemetryId.DipLights);
				}
			}
          

			//HIGH BEAM LIGHTS
			if (_telemetryService.TryGetValue(TelemetryId.HighBeam, out float _highBeamLightsFloat))
			{
				if (_highBeamLightsValue != (_highBeamLightsFloat == 1f))
				{
					_highBeamLightsValue = _highBeamLightsFloat == 1f;
					ApplyOnPanel(TelemetryId.HighBeam);
				}
			}
          

			//BLINKING LIGHTS
			if (_telemetryService.TryGetValue(TelemetryId.Indicators, out float _indicatorsFloat))
			{
				// The cast truncates, so 1.7 becomes 1. OnBlinkerLights still receives the raw
				// float and compares it exactly with 1 and 2.
				var indicatorsInt = (int) _indicatorsFloat;
				if (_indicatorsLightsValue != indicatorsInt)
				{
					_indicatorsLightsValue = indicatorsInt;
					OnBlinkerLights(TelemetryId.Indicators, _indicatorsFloat);
				}
			}
          

			//FRONT FOG LIGHTS
			if (_telemetryService.TryGetValue(TelemetryId.FrontFogLights, out float _frontFogLightsFloat))
			{
				if (_frontFogLightsValue != (_frontFogLightsFloat == 1f))
				{
					_frontFogLightsValue = _frontFogLightsFloat == 1f;
					ApplyOnPanel(TelemetryId.FrontFogLights);
				}
			}
          

			//REAR FOG LIGHTS
			if (_telemetryService.TryGetValue(TelemetryId.RearFogLights, out float _rearFogLightsFloat))
			{
				if (_rearFogLightsValue != (_rearFogLightsFloat == 1f))
				{
					_rearFogLightsValue = _rearFogLightsFloat == 1f;
					ApplyOnPanel(TelemetryId.RearFogLights);
				}
			}
          

			//WARNING LIGHTS
			if (_telemetryService.TryGetValue(TelemetryId.WarningLights, out float _warningLightsFloat))
			{
				if (_warningLightsValue != (_warningLightsFloat == 1f))
				{
					_warningLightsValue = _warningLightsFloat == 1f;
					// The warning lights go through OnWarningLights, so the blinker coroutines are
					// re-evaluated with the new flag before the panel is applied.
					OnWarningLights(TelemetryId.WarningLights, _warningLightsFloat);
				}
			}
		}

		/// <summary>
		/// When the indicators are hidden, both blinker images are cleared first. CheckBlinkers
		/// then rebuilds the blinking from the cached flags, subject to its own gating.
		/// </summary>
		protected override void DisplayIndicators(bool state)
		{
			base.DisplayIndicators(state);
			if(state == false)
				_lightsHandler.ShutoffBlinkers();

			_lightsHandler.CheckBlinkers(_leftBlinkerValue, _rightBlinkerValue, _warningLightsValue);
		}


		/// <summary>
		/// Maps the indicator code to sides: 1 means left only, 2 means right only, and any other
		/// value (0, 3, 1.5) turns both sides off.
		/// </summary>
		private void OnBlinkerLights(TelemetryId telemetryId, float value)
		{
			float val = value;
			if (1f.Equals(val))
			{
				_leftBlinkerValue = true;
				_rightBlinkerValue = false;
			}
			else if (2f.Equals(val))
			{
				_leftBlinkerValue = false;
				_rightBlinkerValue = true;
			}
			else
			{
				_leftBlinkerValue = false;
				_rightBlinkerValue = false;
			}

			_lightsHandler.CheckBlinkers(_leftBlinkerValue, _rightBlinkerValue, _warningLightsValue);
		}

		/// <summary>
		/// Relies on Update having already stored the new _warningLightsValue before this is
		/// called.
		/// </summary>
		private void OnWarningLights(TelemetryId telemetryId, float value)
		{
			_lightsHandler.CheckBlinkers(_leftBlinkerValue, _rightBlinkerValue, _warningLightsValue);
			ApplyOnPanel(telemetryId);
		}
      
		/// <summary>
		/// Stops every coroutine the lights handler started, so no blink loop keeps writing to the
		/// images.
		/// </summary>
		private void OnDestroy()
		{
			_lightsHandler.OnDestroy();
		}
	}
}
