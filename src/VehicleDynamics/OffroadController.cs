/*
 * Counts each frame how many wheels stand on ground whose physic material is not in the configured
 * allowed list, and exposes a nonzero count as IsOffroad. When that count changes, it raises
 * OnOffroad with the count or OnOnroad. The allowed list arrives through injection and the
 * per-wheel array from SetVehicle; Update does nothing until SetVehicle has run. WheelsStateList
 * keeps one entry per wheel, in the order the wheel states are returned, with its allowed flag and
 * last ground material.
 */
using System;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace VehicleDynamics
{
	public class OffroadController : MonoBehaviour, IOffroad, IVehicleReliant
	{
		public bool IsOffroad { get; private set; }

		public event Action<int> OnOffroad;

		public event Action OnOnroad;

		[Inject]
		private void Resolve(IConfiguration configuration)
		{
			_allowedSceneMaterials = configuration.GetSetting<TellaDor.Services.SceneryService.BasicScenerySetting>().allowedGrounds;
		}

		public void SetVehicle(Vehicle vehicle)
		{
			query = vehicle;
			Components.IWheelState[] wheelStates = query.Wheels.WheelStates();
			WheelsStateList = new OffroadWheelState[wheelStates.Length];
			for (int i = 0; i < WheelsStateList.Length; i++)
			{
				WheelsStateList[i] = new OffroadWheelState(wheelStates[i].wheelColName);
			}
			_initialized = true;
		}

		private void Update()
		{
			if (_initialized)
			{
				CheckOffroad();
			}
		}

		private void OnDetectedChange()
		{
			if (IsOffroad)
			{
				this.OnOffroad?.Invoke(_numWheelsOffroad);
			}
			else
			{
				this.OnOnroad?.Invoke();
			}
		}

		/// <summary>
		/// A wheel with no ground material keeps its Allowed flag from the previous frame, and a
		/// freshly built entry starts false and counts as offroad. Both arrays are indexed
		/// together, so the wheel count must not grow after SetVehicle built the list.
		/// </summary>
		private void CheckOffroad()
		{
			_currentNumWheelsOffroad = 0;
			Components.IWheelState[] wheelStates = query.Wheels.WheelStates();
			for (int i = 0; i < wheelStates.Length; i++)
			{
				Components.IWheelState wheelState = wheelStates[i];
				if (wheelState.groundMaterial != null)
				{
					WheelsStateList[i].Allowed = false;
					foreach (PhysicMaterial physicMaterial in _allowedSceneMaterials)
					{
						if (physicMaterial == wheelState.groundMaterial.physicMaterial)
						{
							WheelsStateList[i].Allowed = true;
							break;
						}
					}
				}
				if (!WheelsStateList[i].Allowed)
				{
					_currentNumWheelsOffroad++;
				}
				WheelsStateList[i].PhysicMaterial = wheelState.groundMaterial?.physicMaterial;
			}
			IsOffroad = _currentNumWheelsOffroad > 0;
			// Events fire on any change of the count, not only on offroad/onroad flips, so going
			// from one to two offroad wheels raises OnOffroad again. Starting from zero, a first
			// frame with all wheels allowed raises nothing.
			if (_numWheelsOffroad != _currentNumWheelsOffroad)
			{
				_numWheelsOffroad = _currentNumWheelsOffroad;
				OnDetectedChange();
			}
		}

		private IVehicle query;

		private PhysicMaterial[] _allowedSceneMaterials;

		private bool _initialized;

		public OffroadWheelState[] WheelsStateList;

		private int _numWheelsOffroad;

		private int _currentNumWheelsOffroad;

		public class OffroadWheelState
		{
			public string Name;

			public bool Allowed;

			public PhysicMaterial PhysicMaterial;

			public OffroadWheelState(string name)
			{
				Name = name;
			}
		}
	}
}
