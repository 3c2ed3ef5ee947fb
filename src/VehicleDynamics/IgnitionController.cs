/*
 * Works out the ignition status from the key position and a block flag. It writes the status to
 * data-bus slot (0, 9) and raises OnStatusChanged only when the status actually changes. Blocking
 * also blocks the engine's fuel flow. SetVehicle must run before any other call, because it
 * supplies the engine and the bus.
 */
using System;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class IgnitionController : IIgnitionController, IVehicleReliant, IInternalObjectReliant
	{
		private VehicleBase vehicleBase;

		private float rpmThreshold;

		private IEngine engine;

		public IgnitionState Status
		{
			get;
			private set;
		}

		public IgnitionState KeyStatus
		{
			get;
			private set;
		}

		public bool IsBlocked
		{
			get;
			private set;
		}

		public event Action<IgnitionState> OnStatusChanged;

		/// <summary>
		/// A repeated call with the same value does nothing. A real change blocks or unblocks fuel
		/// flow and then works out the status again.
		/// </summary>
		public void SetBlocked(bool isBlocked)
		{
			if (IsBlocked != isBlocked)
			{
				IsBlocked = isBlocked;
				engine.BlockFuelFlow(IsBlocked);
				UpdateStatus();
			}
		}

		public void SetKeyStatus(IgnitionState newKeyStatus)
		{
			if (KeyStatus != newKeyStatus)
			{
				KeyStatus = newKeyStatus;
				UpdateStatus();
			}
		}

		/// <summary>
		/// The status was captured before the update so that the event fires only on a real change,
		/// while the bus is written every time. For example, with MinRpm 800 the threshold is 400;
		/// blocked at 600 rpm, the status is Off, and below 400 rpm an Ignite key gives Drive.
		/// </summary>
		private void UpdateStatus()
		{
			IgnitionState status = Status;
			if (!IsBlocked)
			{
				Status = KeyStatus;
			}
			else if (engine.Rpm() > rpmThreshold)
			{
				Status = IgnitionState.Off;
			}
			else if (KeyStatus == IgnitionState.Ignite)
			{
				Status = IgnitionState.Drive;
			}
			else
			{
				Status = KeyStatus;
			}
			SetBus(Status);
			if (status != Status && this.OnStatusChanged != null)
			{
				this.OnStatusChanged(Status);
			}
		}

		private void SetBus(IgnitionState newStatus)
		{
			vehicleBase.data.Set(0, 9, (int)newStatus);
		}

		/// <summary>
		/// The fields are set in an order that matters: the engine comes before the threshold, and
		/// vehicleBase comes before SetBus. The bus value just written is then read back into
		/// Status.
		/// </summary>
		public void SetVehicle(Vehicle v)
		{
			vehicleBase = v.VehicleBase;
			engine = v.GetInteriorComponent<IEngine>();
			IsBlocked = false;
			rpmThreshold = engine.MinRpm * 0.5f;
			KeyStatus = IgnitionState.Off;
			Status = KeyStatus;
			SetBus(KeyStatus);
			GetInternalObject();
		}

		/// <summary>
		/// Casts the raw integer from slot (0, 9) directly to IgnitionState.
		/// </summary>
		public void GetInternalObject()
		{
			int status = vehicleBase.data.Get(0, 9);
			Status = (IgnitionState)status;
		}
	}
}
