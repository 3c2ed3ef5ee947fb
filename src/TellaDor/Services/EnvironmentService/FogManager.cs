/*
 * Drives the fog density of the active Enviro weather preset from a FogModifier, which is chosen
 * by weather and intensity, and from the vehicle's light states. It also keeps simulator and
 * instructor in step over the network. The simulator computes the density when the zone weather
 * changes, on Apply and on light toggles, writes it into the preset and sends it. The instructor
 * only writes the values it receives. The preset's own density is cached in _currentDensityFog and
 * restored before switching presets and on Revert. SetPresetDefault must run before Apply, or
 * before a weather change that has an override, because both read _fogSetting.
 */
using System.Collections.Generic;
using TellaDor.Services.Network;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
	public class FogManager : ModifiersManager
	{
		private FogSetting _fogSetting;
		private bool _isEventEnabled;
		private EnviroWeatherPreset _currentWeatherType;
		private float _currentDensityFog;
		private FogModifier _fogModifier;
		private float _netFogDensity;

		/// <summary>
		/// Current on/off state for each light kind. All start off and are updated only by
		/// OnLights.
		/// </summary>
		private Dictionary<TDensityFog, bool> _lightsEnabled = new Dictionary<TDensityFog, bool>()
		{
			{TDensityFog.ANTIFOG,false},
			{TDensityFog.BEAM,false},
			{TDensityFog.DIP,false}
		};
		
		/// <summary>
		/// Translates data-bus keys into light kinds for OnLights. A DataBusObject whose Id is not
		/// one of these three keys makes that lookup throw KeyNotFoundException.
		/// </summary>
		private Dictionary<DataBusKey, TDensityFog> _lightsCorrespondency = new Dictionary<DataBusKey, TDensityFog>()
		{
			{DataBusKey.FrontFogLights,TDensityFog.ANTIFOG},
			{DataBusKey.FullBeamLights,TDensityFog.BEAM},
			{DataBusKey.BeamLights,TDensityFog.DIP},
		};
		
		private NetworkMessageID _idNet;
		
		public FogManager()
		{
			_modifierManagerType = EnvironmentParams.TModifiers.FOG;
		}

		/// <summary>
		/// Registers the network handlers and hooks the light source for the current mode. It then
		/// subscribes to weather changes and runs the handler once, so the preset that is already
		/// active is cached at once.
		/// </summary>
		public override void Initialize(EnvironmentConfigurationParams environmentConfigurationOverride)
		{
			_environmentConfigurationOverride = environmentConfigurationOverride;
			InitializeNet();
			
			SubscribeToLights();

			EnviroSkyMgr.instance.OnZoneWeatherChanged += OnZoneWeatherChanged;
			OnZoneWeatherChanged(EnviroSkyMgr.instance.Weather.currentActiveWeatherPreset,
				EnviroSkyMgr.instance.Weather.currentActiveZone);
		}

		public void OnDestroy()
		{
			UnsubscribeToLights();
		}

		public override void SetPresetDefault(IModifierEnvironment modifier)
		{
			// Direct cast, so a preset of another type throws InvalidCastException instead of
			// leaving the field null.
			_fogSetting = (FogSetting) modifier;
		}

		/// <summary>
		/// Restores the previous preset's cached density first, so a value computed by SetFogValue
		/// does not stay in that asset. The new preset's own density then becomes the baseline. A
		/// null preset returns early and keeps the old reference. In instructor mode the last
		/// received network value is written instead of a computed one.
		/// </summary>
		private void OnZoneWeatherChanged(EnviroWeatherPreset weatherType, EnviroZone zone)
		{
			// Unity object truth test: false both for null and for a destroyed preset.
			if (_currentWeatherType)
			{
				_currentWeatherType.fogDensity = _currentDensityFog;
			}

			if (ObjectUtil.IsNull(weatherType))
			{
				return;
			}
			
			_currentWeatherType = weatherType;
			_currentDensityFog = _currentWeatherType.fogDensity;
			
			if (ObjectUtil.IsNotNull(_environmentConfigurationOverride))
			{
				SetFogModifier(_environmentConfigurationOverride.CurrentWeather, _environmentConfigurationOverride.CurrentIntensity);
			}

			if (!_simulatorModes.IsInstructorMode())
			{
				SetFogValue();
			}
			else
			{
				SetNetFogDensity();
			}
		}

		/// <summary>
		/// Selects the FogModifier for this weather and intensity pair. SetFogValue and
		/// FogMultiplier keep reading it until the next call.
		/// </summary>
		private void SetFogModifier(EnvironmentParams.TWeather currentWeather, EnvironmentParams.TIntensity currentIntensity)
		{
			WeatherIntensityKey weatherIntensityKey = new WeatherIntensityKey(currentWeather, currentIntensity);
			_fogModifier = _fogSetting.Setting[weatherIntensityKey];
		}
		
		/// <summary>
		/// Turns on the forced-fog term and recomputes. Until SetPresetDefault has supplied a
		/// FogSetting it returns early, but the stored override is still used on the next weather
		/// change.
		/// </summary>
		public override void Apply(EnvironmentConfigurationParams environmentConfigurationOverride)
		{
			_environmentConfigurationOverride = environmentConfigurationOverride;

			if (ObjectUtil.IsNull(_fogSetting))
			{
				return;
			}
			
			_isEventEnabled = true;

			SetFogModifier(environmentConfigurationOverride.CurrentWeather, environmentConfigurationOverride.CurrentIntensity);
			SetFogValue();
		}

		/// <summary>
		/// Turns off the forced term and writes back the baseline density. It neither recomputes
		/// nor sends, so the light contributions also disappear until the next light change or
		/// Apply.
		/// </summary>
		public override void Revert()
		{
			_isEventEnabled = false;

			if (_currentWeatherType)
			{
				_currentWeatherType.fogDensity = _currentDensityFog;
			}
		}

		/// <summary>
		/// Picks the light source for the mode. Simulation uses the data bus, subscribing now if
		/// the service is ready and otherwise when it becomes ready. Instructor mode uses the
		/// remote vehicle's VehicleLightsSync. Replay mode uses the lights player of the first
		/// replay vehicle.
		/// </summary>
		private void SubscribeToLights()
		{
			if (_simulatorModes.IsSimulationMode())
			{
				if (ObjectUtil.IsNull(_dataBusService))
				{
					return;
				}
				
				if (_dataBusService.IsServiceReady)
				{
					// Passing null works because OnServiceReady ignores its argument.
					OnServiceReady(null);
				}
				else
				{
					_dataBusService.OnServiceReady += OnServiceReady;
				}
			} else if (_simulatorModes.IsInstructorMode())
			{
				if (ObjectUtil.IsNotNull(_vehicleService))
				{
					VehicleLightsSync vehicleLightsSync = _vehicleService.RemoteMotorVehicle.GraphicVehicle
						.GetComponentInChildren<VehicleLightsSync>();
					vehicleLightsSync.OnDipLights += OnLights;
					vehicleLightsSync.OnBeamLights += OnLights;
					vehicleLightsSync.OnFrontFogLights += OnLights;
				}
			} else if (_simulatorModes.IsReplayMode())
			{
				if (ObjectUtil.IsNotNull(_sceneReplayService))
				{
					TellaDor.Services.Replay.ReplayUserVehicleLightsPlayer vehicleLightsPlayer =
						_sceneReplayService.GraphicVehicles[0].GetComponentInChildren<TellaDor.Services.Replay.ReplayUserVehicleLightsPlayer>();
					vehicleLightsPlayer.OnDipLights += OnLights;
					vehicleLightsPlayer.OnBeamLights += OnLights;
					vehicleLightsPlayer.OnFrontFogLights += OnLights;
				}
			}
		}

		private void OnServiceReady(IService service)
		{			
			_dataBusService.SubscribeOnChangeValue(DataBusKey.BeamLights, OnLights);
			_dataBusService.SubscribeOnChangeValue(DataBusKey.FullBeamLights, OnLights);
			_dataBusService.SubscribeOnChangeValue(DataBusKey.FrontFogLights, OnLights);
		}
		
		private void UnsubscribeToLights()
		{
			if (ObjectUtil.IsNotNull(_dataBusService))
			{	
				_dataBusService.UnsubscribeOnChangeValue(DataBusKey.BeamLights, OnLights);
				_dataBusService.UnsubscribeOnChangeValue(DataBusKey.FullBeamLights, OnLights);
				_dataBusService.UnsubscribeOnChangeValue(DataBusKey.FrontFogLights, OnLights);
			}

			if (ObjectUtil.IsNotNull(EnviroSkyMgr.instance))
			{
				EnviroSkyMgr.instance.OnZoneWeatherChanged -= OnZoneWeatherChanged;
			}
		}

		private void OnLights(DataBusObject data)
		{
			// The (bool) cast throws if the payload is not boolean.
			_lightsEnabled[_lightsCorrespondency[data.Id]] = (bool) data.Value;
			SetFogValue();
		}

		/// <summary>
		/// Builds an offset from the baseline density. It adds the forced term if the event is on,
		/// subtracts ANTIFOG, then adds BEAM and DIP, each scaled by FogMultiplier of the running
		/// total. Example: baseline 0.01, FORCED_FOG 0.05, ANTIFOG 0.02, MultiplierEvent 2, with
		/// the event and fog lights on. The offset becomes 0.05, the total 0.06 is at least 0.05 so
		/// the factor is 2, the offset drops to 0.05 - 0.04 = 0.01, and the written density is
		/// 0.02.
		/// </summary>
		private void SetFogValue()
		{
			if (ObjectUtil.IsNull(_fogModifier))
			{
				return;
			}
			
			if (_simulatorModes.IsInstructorMode())
			{
				return;
			}

			float finalFogValue = 0;
			
			if (_isEventEnabled)
			{
				finalFogValue += _fogModifier.DensityGlobalList[(int)TDensityFog.FORCED_FOG];
			}

			if (_lightsEnabled[TDensityFog.ANTIFOG])
			{
				finalFogValue -= _fogModifier.DensityGlobalList[(int)TDensityFog.ANTIFOG] * FogMultiplier(finalFogValue);
			}
			
			if (_lightsEnabled[TDensityFog.BEAM])
			{
				finalFogValue += _fogModifier.DensityGlobalList[(int)TDensityFog.BEAM] * FogMultiplier(finalFogValue);
			}
			
			if (_lightsEnabled[TDensityFog.DIP])
			{
				finalFogValue += _fogModifier.DensityGlobalList[(int)TDensityFog.DIP] * FogMultiplier(finalFogValue);
			}

			// Written into the shared preset asset, then sent so the instructor can mirror it.
			_currentWeatherType.fogDensity = finalFogValue + _currentDensityFog;
			SendFog();
		}

		/// <summary>
		/// Scales a light term from the total density (fogValue plus baseline). At or above the
		/// forced-fog level it returns MultiplierEvent. Below ValueToNotAffect it returns 0, so the
		/// light changes nothing. Otherwise it returns 1. The first test wins when both hold.
		/// </summary>
		private float FogMultiplier(float fogValue)
		{
			if ((fogValue + _currentDensityFog) >= _fogModifier.DensityGlobalList[(int) TDensityFog.FORCED_FOG])
			{
				return _fogModifier.MultiplierEvent;
			}

			if ((fogValue + _currentDensityFog) < _fogModifier.ValueToNotAffect)
			{
				return 0;
			}
			
			return 1;
		}

		private void InitializeNet()
		{
			if (_simulatorModes.IsSimulationMode())
			{
				InitializeSimulator();
			}

			if (_simulatorModes.IsInstructorMode())
			{
				InitializeInstructor();
			}
		}

		/// <summary>
		/// Simulator side: sets up the relay for fog-level messages and answers an initial-fog
		/// request by sending the current density.
		/// </summary>
		private void InitializeSimulator()
		{
			_netMessage.RegisterServerBroadcastOthers<FloatNetMessage>(NetMessageType.ENVIRONMENT_FOG_LEVEL);
			_netMessage.RegisterServerMessageHandler(NetMessageType.ENVIRONMENT_INITIALFOG, SendInitialFog);
		}

		private void SendInitialFog(NetworkMessage message)
		{
			SendFog();
		}

		/// <summary>
		/// Instructor side: handles incoming fog levels, then requests the current value instead of
		/// waiting for the next change.
		/// </summary>
		private void InitializeInstructor()
		{
			_netMessage.RegisterClientMessageHandler<FloatNetMessage>(NetMessageType.ENVIRONMENT_FOG_LEVEL, ReceiveFog);
			_netMessage.RegisterServerBroadcastOthers<EmptyNetMessage>(NetMessageType.ENVIRONMENT_INITIALFOG);
			_netMessage.ClientSendMessageToServer(NetMessageType.ENVIRONMENT_INITIALFOG, new EmptyNetMessage());
		}

		private void SendFog()
		{
			// Sent client-to-server even from the simulator. The ENVIRONMENT_FOG_LEVEL
			// registration in InitializeSimulator relays it onward.
			_netMessage.ClientSendMessageToServer(NetMessageType.ENVIRONMENT_FOG_LEVEL, new FloatNetMessage(_currentWeatherType.fogDensity));
		}

		private void ReceiveFog(BaseNetMessage netMessage)
		{
			// The as cast yields null for another message type, so reading value then throws.
			_netFogDensity = (netMessage as FloatNetMessage).value;
			SetNetFogDensity();
		}

		/// <summary>
		/// Writes the last received value, which is 0 before any message arrives.
		/// </summary>
		private void SetNetFogDensity()
		{
			_currentWeatherType.fogDensity = _netFogDensity;
		}

		public override void Dispose()
		{
			if (_simulatorModes.IsInstructorMode())
			{
				_netMessage.UnRegisterClientMessageHandler(_idNet);
			}
		}
	}
}
