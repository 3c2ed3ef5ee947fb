using System;
using EdyCommonTools;
using UnityEngine;
using VehiclePhysics;
using Zenject;

namespace VehicleDynamics
{
	/// <summary>
	/// Slope and grade come from the front and rear wheel contact points. Roll and pitch come from
	/// the transform, with running maxima.
	/// </summary>
	public class InclinometerController : MonoBehaviour, IInclinometer, IComponent, IVehiclePhysicsReliant
	{
		private IVehicleService _vehicleService;

		private bool _initialized;

		private VehicleBase _vehicleBase;

		private int _wheelIndexFront;

		private int _wheelIndexRear;

		private bool _isRespawnVehicle;

		public float Slope
		{
			get;
			private set;
		}

		public float Grade
		{
			get;
			private set;
		}

		public float MaxRolling
		{
			get;
			private set;
		}

		public float MaxPitching
		{
			get;
			private set;
		}

		[Inject]
		private void Inject(IVehicleService vehicleService)
		{
			_vehicleService = vehicleService;
			// Spawn events are hooked only once the vehicle is ready.
			_vehicleService.SubscribeVehicleReady(OnVehicleReady);
		}

		private void OnVehicleReady()
		{
			_vehicleService.OnStartSpawn += OnStartSpawn;
			_vehicleService.OnCompletedSpawn += OnCompletedSpawn;
		}

		private void OnStartSpawn()
		{
			// While a respawn runs, FixedUpdate forces the readings to zero.
			_isRespawnVehicle = true;
		}

		private void OnCompletedSpawn()
		{
			_isRespawnVehicle = false;
		}

		public void SetVehiclePhysics(VehicleBase vehiclebase)
		{
			_vehicleBase = vehiclebase;
			_wheelIndexFront = GetWheelIndex(0);
			// The front wheel comes from the first axle and the rear wheel from the last.
			_wheelIndexRear = GetWheelIndex(_vehicleBase.GetAxleCount() - 1);
			_initialized = true;
		}

		private int GetWheelIndex(int axle)
		{
			// Prefers the default wheel position and falls back to the right wheel when the
			// default slot is empty.
			int wheelIndex = _vehicleBase.GetWheelIndex(axle, VehicleBase.WheelPos.Default);
			if (wheelIndex < 0)
			{
				return -1;
			}
			if (_vehicleBase.wheelState[wheelIndex] != null)
			{
				return wheelIndex;
			}
			wheelIndex = _vehicleBase.GetWheelIndex(axle, VehicleBase.WheelPos.Right);
			if (_vehicleBase.wheelState[wheelIndex] == null)
			{
				return -1;
			}
			return wheelIndex;
		}

		private void FixedUpdate()
		{
			// Readings stay zero until initialized, while there are no wheels, and during a
			// respawn.
			if (!_initialized || _vehicleBase.wheelState == null || _vehicleBase.wheelState.Length == 0 || _isRespawnVehicle)
			{
				Slope = 0f;
				Grade = 0f;
				return;
			}
			Vector3 frontPoint = _vehicleBase.wheelState[_wheelIndexFront].hit.point;
			Vector3 rearPoint = _vehicleBase.wheelState[_wheelIndexRear].hit.point;
			// Both contact points are projected onto the vehicle plane normal to its right axis,
			// so a sideways offset does not change the slope.
			frontPoint = MathUtility.ClosestPointOnPlane(_vehicleBase.cachedTransform.position, _vehicleBase.cachedTransform.right, frontPoint);
			rearPoint = MathUtility.ClosestPointOnPlane(_vehicleBase.cachedTransform.position, _vehicleBase.cachedTransform.right, rearPoint);
			// Converts the angle from vertical into elevation. A level line gives 90 - 90 = 0, and
			// a higher front gives a positive value.
			Slope = 90f - Vector3.Angle(frontPoint - rearPoint, Vector3.up);
			// Grade is percent rise over run, clamped to ±50. For example, a slope of 10 degrees
			// gives about 17.6.
			Grade = Mathf.Clamp(Mathf.Tan(Slope * ((float)Math.PI / 180f)) * 100f, -50f, 50f);
		}

		public float Rolling
		{
			get
			{
				// Euler angles are 0 to 360. Values above 180 are shifted to -180..180, and the
				// sign is flipped on return.
				float rolling = base.transform.rotation.eulerAngles.z;
				if (rolling > 180f)
				{
					rolling -= 360f;
				}
				float absoluteRolling = rolling;
				if (absoluteRolling < 0f)
				{
					absoluteRolling *= -1f;
				}
				// Only reading this property updates MaxRolling, which is capped at 180.
				if (absoluteRolling > MaxRolling)
				{
					MaxRolling = absoluteRolling;
				}
				if (MaxRolling > 180f)
				{
					MaxRolling = 180f;
				}
				return -1f * rolling;
			}
		}

		public float Pitching
		{
			get
			{
				// Same wrap and maximum tracking as Rolling, on the x axis.
				float pitching = base.transform.rotation.eulerAngles.x;
				if (pitching > 180f)
				{
					pitching -= 360f;
				}
				float absolutePitching = pitching;
				if (absolutePitching < 0f)
				{
					absolutePitching *= -1f;
				}
				if (absolutePitching > MaxPitching)
				{
					MaxPitching = absolutePitching;
				}
				if (MaxPitching > 180f)
				{
					MaxPitching = 180f;
				}
				return -1f * pitching;
			}
		}
	}
}
