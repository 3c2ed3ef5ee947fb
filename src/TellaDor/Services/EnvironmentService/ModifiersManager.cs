/*
 * Base for the weather-effect managers. Each subclass sets its type in its constructor, receives
 * its preset through SetPresetDefault, and implements Apply and Revert. Services are
 * field-injected by Zenject, and the replay and vehicle services are optional. Initialize and
 * Dispose default to no-ops. SetModifier, UpIntensity and DownIntensity throw unless a subclass
 * overrides them.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Network;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.Networking;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
	public abstract class ModifiersManager : IModifiersManager
	{
		protected EnvironmentParams.TModifiers modifierType;

		[Inject]
		protected ISimulatorModes _simulatorModes;

		[Inject]
		protected IEnvironmentService _envService;

		[Inject]
		protected IDataBusService _dataBusService;

		[Inject]
		protected INetworkMessageService _netMessage;
		
		/// <summary>
		/// Optional injection leaves these null when unbound, so users check them before use.
		/// </summary>
		[InjectOptional]
		protected ISceneReplayService _sceneReplayService;
		[InjectOptional]
		protected IVehicleService _vehicleService;
		
		protected EnvironmentParams.TModifiers _modifierManagerType;
		/// <summary>
		/// Last configuration handed in. Subclasses that keep it can reapply it after a weather
		/// change.
		/// </summary>
		protected EnvironmentConfigurationParams _environmentConfigurationOverride;

		public abstract void SetPresetDefault(IModifierEnvironment modifier);
		public abstract void Apply(EnvironmentConfigurationParams environmentConfigurationOverride);
		public abstract void Revert();

		public EnvironmentParams.TModifiers ModifiersType => _modifierManagerType;
		
		public virtual void Initialize(EnvironmentConfigurationParams environmentConfigurationOverride)
		{
		}

		public virtual void Dispose()
		{
		}
		
		/// <summary>
		/// Throws NotImplementedException unless overridden, so call it only on managers that
		/// override it, such as SnowManager.
		/// </summary>
		public virtual List<ModifierEnvironment> SetModifier(IModifierEnvironment modifierEnvironment, EnvironmentParams.TIntensity intensity)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Same rule as SetModifier: only WindManager overrides the stepping methods.
		/// </summary>
		public virtual bool UpIntensity(EnvironmentConfigurationParams environmentConfigurationOverride, 
			out EnvironmentParams.TIntensity intensity)
		{
			throw new NotImplementedException();
		}

		public virtual bool DownIntensity(EnvironmentConfigurationParams environmentConfigurationOverride, 
			out EnvironmentParams.TIntensity intensity)
		{
			throw new NotImplementedException();
		}
	}
}
