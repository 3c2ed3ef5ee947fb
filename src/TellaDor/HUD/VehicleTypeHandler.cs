/*
 * Finds the dashboard image group that matches the user's vehicle and drives its visuals: vehicle
 * image visibility, doors, stop brake (front wheel) and ramp. The constructor builds a table from
 * menu keys to descriptor groups and hides every registered image. It adds a truck fallback group
 * if the user's key is absent, selects the current group, then hides doors and the stop brake.
 * HasRamp is computed last because it reads the selected group. Images are shown or hidden through
 * colour alpha, except whole vehicle images, which use GameObject activation.
 */
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using VehicleDatabase;

namespace TellaDor.HUD
{
	public class VehicleTypeHandler
	{
		protected HDES_TP_VehicleType _descriptor;
		private UserVehicleHelper _userVehicleHelper;
		private SpriteAtlas _vehicleScenesAtlas;
		
		/// <summary>
		/// Maps a vehicle menu key to the descriptor group that draws it; several keys may share
		/// one group.
		/// </summary>
		private Dictionary<string, AbstractHComponentDescriptor.VehicleGroup> vehicleTypes;

		private AbstractHComponentDescriptor.VehicleGroup _currentVechicleGroup;
		private ExerciseParamValue _currentUserVehicleInfo;
		private bool _isEngineRunning;
		private int _keyState;
		private bool _isInitialAnimation;
		public bool IsBus { get; private set; } = false;
		public bool HasRamp { get; }

		private IConfiguration _configurationService;

		public VehicleTypeHandler(HDES_TP_VehicleType descriptor, UserVehicleHelper userVehicleHelper, SpriteAtlas scenesAtlas, string vehicleType, IConfiguration configuration)
		{
			_descriptor = descriptor;
			_userVehicleHelper = userVehicleHelper;
			_vehicleScenesAtlas = scenesAtlas;
			_configurationService = configuration;
			InitVehicleTypes();
			SetUserVehicleSpriteToVehicleTypes(vehicleType);
			DeactivateDoors();
			ApplyStatusStopBrake(false);

			HasRamp = (_currentVechicleGroup.Ramp != null);
		}

		public void InitVehicleTypes()
		{
			vehicleTypes = new Dictionary<string, AbstractHComponentDescriptor.VehicleGroup>();
			// Only groups with an assigned vehicle image are registered. Each key here is a
			// distinct literal, so Add never meets a duplicate; both minibus keys share one group.
			if (ObjectUtil.IsNotNull(_descriptor.SnowplowPlow.vehicleImage))
				vehicleTypes.Add("SNOWPLOW_WEDGE", _descriptor.SnowplowPlow);
			if (ObjectUtil.IsNotNull(_descriptor.SnowplowPusher.vehicleImage))
				vehicleTypes.Add("SNOWPLOW_SHOVEL", _descriptor.SnowplowPusher);
			if (ObjectUtil.IsNotNull(_descriptor.MiniBus.vehicleImage))
			{
				vehicleTypes.Add("MINIBUS_VOLARE_W6", _descriptor.MiniBus);
				vehicleTypes.Add("MINIBUS_INTERNATIONAL_ZAFIRO", _descriptor.MiniBus);
			}
			if (ObjectUtil.IsNotNull(_descriptor.MiniBusVan.vehicleImage))
				vehicleTypes.Add("MICROBUS", _descriptor.MiniBusVan);
			if (ObjectUtil.IsNotNull(_descriptor.RigidUrbanBus.vehicleImage))
				vehicleTypes.Add("URBAN_BUS", _descriptor.RigidUrbanBus);
			if (ObjectUtil.IsNotNull(_descriptor.ArticulatedUrbanBus.vehicleImage))
				vehicleTypes.Add("ARTICULATED_URBAN_BUS", _descriptor.ArticulatedUrbanBus);
			if (ObjectUtil.IsNotNull(_descriptor.BiarticulatedUrbanBus.vehicleImage))
				vehicleTypes.Add("BIARTICULATED_URBAN_BUS", _descriptor.BiarticulatedUrbanBus);
			if (ObjectUtil.IsNotNull(_descriptor.RigidInterurbanBus.vehicleImage))
				vehicleTypes.Add("BUS", _descriptor.RigidInterurbanBus);
			if (ObjectUtil.IsNotNull(_descriptor.RigidInterurbanBusWithTrailer.vehicleImage))
				vehicleTypes.Add("LONG_DISTANCE_BUS_TRAILER", _descriptor.RigidInterurbanBusWithTrailer);
			
			// Every registered image starts hidden; SetActiveVehicleImage later shows only the
			// current one.
			foreach (var vehicleGroup in vehicleTypes.Values)
			{
				vehicleGroup.vehicleImage.gameObject.SetActive(false);
			}
		}		
		
		public void SetUserVehicleSpriteToVehicleTypes(string vehicleType)
		{
			// First throws if no VEHICLE_TYPE value equals the given type.
			_currentUserVehicleInfo = _configurationService.OriginalSimParametersDB
				.GetParamByID("VEHICLE_TYPE").Values
				.First(x => x.Value.Equals(vehicleType));
			// Unknown menu keys fall back to the truck group if its image is assigned, taking that
			// group's sprite from the atlas by icon name.
			if (!vehicleTypes.ContainsKey(_userVehicleHelper.MenuKey) && _descriptor.TruckSprite.vehicleImage != null)
			{
				// Example: an icon named GP_Truck becomes TP_Truck_icon; any Peligroso2 substring
				// is also removed.
				var vehicleIconSpriteName = _currentUserVehicleInfo.Icon.Replace("GP_", "TP_").Replace("Peligroso2", string.Empty) + "_icon";
				_descriptor.TruckSprite.vehicleImage.sprite = _vehicleScenesAtlas.GetSprite(vehicleIconSpriteName);
				vehicleTypes.Add(_userVehicleHelper.MenuKey, _descriptor.TruckSprite);
			}
			SetCurrentVehicleGroup();
		}

		private void SetCurrentVehicleGroup()
		{
			IsBus = _userVehicleHelper.IsBus();
			// If no key matches, the current group is left unchanged.
			foreach (var key in vehicleTypes.Keys)
			{
				if (_userVehicleHelper.MenuKey == key)
				{
					_currentVechicleGroup = vehicleTypes[_userVehicleHelper.MenuKey];
					SetActiveVehicleImage(false);
					break;
				}
			}
		}

		public void SetActiveVehicleImage(bool state)
		{
			_currentVechicleGroup.vehicleImage.gameObject.SetActive(state);
		}

		public void ApplyStatusStopBrake(bool status)
		{
			if (ObjectUtil.IsNotNull(_currentVechicleGroup.FrontWheel))
			{
				SetActive(_currentVechicleGroup.FrontWheel, status);
			}
		}

		public void ApplyStatusRamp(int status)
		{
			if (ObjectUtil.IsNull(_currentVechicleGroup.Ramp) || ObjectUtil.IsNull(_vehicleScenesAtlas))
				return;

			// Status 1, 2 and 3 show the going-down, unfolded and going-up sprites; 4 leaves the
			// ramp as it is; any other value, including -1, hides it.
			switch (status)
			{
				case 1:
					_currentVechicleGroup.Ramp.sprite = _vehicleScenesAtlas.GetSprite("TP_RampGoingDown");
					SetActive(_currentVechicleGroup.Ramp, true);
					break;

				case 2:
					_currentVechicleGroup.Ramp.sprite = _vehicleScenesAtlas.GetSprite("TP_RampUnfolded");
					SetActive(_currentVechicleGroup.Ramp, true);
					break;

				case 3:
					_currentVechicleGroup.Ramp.sprite = _vehicleScenesAtlas.GetSprite("TP_RampGoingUp");
					SetActive(_currentVechicleGroup.Ramp, true);
					break;

				case 4:
					break;

				default:
					SetActive(_currentVechicleGroup.Ramp, false);
					break;
			}
		}
		
		public void ApplyEventOpenDoors(bool[] state)
		{
			// Index 0 drives the front door and the last element drives the back door, which stays
			// closed for a one-element array. Non-bus vehicles or an empty array hide every door.
			if (IsBus && state.Length != 0)
			{
				SetActive(_descriptor.BusFrontDoor, state[0]);
				SetActive(_descriptor.BusBackDoor,  state.Length > 1 && state[state.Length - 1]);
				
				for (int i = 0; i < _currentVechicleGroup.vehicleDoors.Length; i++)
				{
					// Doors past the end of the array reuse its last value; for example, {true,
					// false} with three doors gives open, closed, closed.
					if (i >= state.Length)
					{
						SetActive(_currentVechicleGroup.vehicleDoors[i], state[state.Length - 1]);
					}
					else
					{
						SetActive(_currentVechicleGroup.vehicleDoors[i], state[i]);
					}
				}
			}
			else
			{
				DeactivateDoors();
			}
		}

		/// <summary>
		/// A null door list is skipped, but the front and back door images are always hidden.
		/// </summary>
		private void DeactivateDoors()
		{
			SetActive(_descriptor.BusFrontDoor, false);
			SetActive(_descriptor.BusBackDoor, false);
			if (_currentVechicleGroup.vehicleDoors != null)
			{
				foreach (Image doors in _currentVechicleGroup.vehicleDoors)
				{
					SetActive(doors, false);
				}
			}
		}

		public void OnEngineRunning(bool isEngineRunning)
		{
			_isEngineRunning = isEngineRunning;
		}

		public void OnIgnitionKey(int keyState)
		{
			_keyState = keyState;
		}

		/// <summary>
		/// Changes only alpha and keeps the image's RGB colour, so hidden images keep their tint.
		/// </summary>
		public void SetActive(Image sprite, bool set)
		{
			var color = sprite.color;
			color.a = set ? 1f : 0f;
			sprite.color = color;
		}
	}
}
