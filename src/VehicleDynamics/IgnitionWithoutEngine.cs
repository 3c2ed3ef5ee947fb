/*
 * Tracks the ignition with a three-state machine (Off, Drive, Ignite) instead of checking engine
 * rpm. A key change moves the machine and writes the new value to data-bus slot (0, 9), shifted by
 * one. While the controller is blocked, key changes are recorded but neither the machine nor the
 * bus is updated.
 */
using System;
using VehiclePhysics;

namespace VehicleDynamics
{
	public class IgnitionWithoutEngine : IIgnitionController, IVehicleReliant
	{
		/// <summary>
		/// Every state has a transition to each of the other two, so any key value can be reached
		/// from any status.
		/// </summary>
		public class IgnitionStateMachine : WrapperStateMachine<IgnitionState, IgnitionState>
		{
			protected override void CreateStatesAndTransitions()
			{
				WrapperState<IgnitionState, IgnitionState> offState = new WrapperState<IgnitionState, IgnitionState>(IgnitionState.Off);
				WrapperState<IgnitionState, IgnitionState> driveState = new WrapperState<IgnitionState, IgnitionState>(IgnitionState.Drive);
				WrapperState<IgnitionState, IgnitionState> igniteState = new WrapperState<IgnitionState, IgnitionState>(IgnitionState.Ignite);
				offState.AddTransition(IgnitionState.Drive, driveState);
				offState.AddTransition(IgnitionState.Ignite, igniteState);
				driveState.AddTransition(IgnitionState.Ignite, igniteState);
				driveState.AddTransition(IgnitionState.Off, offState);
				igniteState.AddTransition(IgnitionState.Off, offState);
				igniteState.AddTransition(IgnitionState.Drive, driveState);
				AddState(offState);
				AddState(driveState);
				AddState(igniteState);
			}

			/// <summary>
			/// Takes the first registered state. offState is added first, so the machine starts in
			/// Off.
			/// </summary>
			protected override void SetInitialCurrentState()
			{
				SetCurrentState(states[0]);
			}
		}

		private IgnitionStateMachine ignitionStateMachine;

		private IgnitionState keyStatus;

		private VehicleBase vehicleBase;

		private float rpmThreshold;

		private IEngine engine;

		private bool isBlocked;

		public IgnitionState Status
		{
			get
			{
				return ignitionStateMachine.CurrentValue;
			}
		}

		public IgnitionState KeyStatus
		{
			get
			{
				return keyStatus;
			}
		}

		public event Action<IgnitionState> OnStatusChanged;

		public IgnitionWithoutEngine()
		{
			ignitionStateMachine = new IgnitionStateMachine();
		}

		/// <summary>
		/// The previous status is captured so that OnStatusChanged fires only when the machine's
		/// value actually changes.
		/// </summary>
		public void SetKeyStatus(IgnitionState newStatus)
		{
			IgnitionState status = Status;
			if (newStatus != keyStatus)
			{
				keyStatus = newStatus;
				// A blocked change returns before the event check and is not replayed when
				// unblocked. Status stays where it was, even though KeyStatus has moved on.
				if (isBlocked)
				{
					return;
				}
				ignitionStateMachine.NextState(keyStatus);
				SetBus(keyStatus);
			}
			if (status != Status && this.OnStatusChanged != null)
			{
				this.OnStatusChanged(Status);
			}
		}

		private void SetBus(IgnitionState newStatus)
		{
			int value = Status2DataBus(newStatus);
			vehicleBase.data.Set(0, 9, value);
		}

		/// <summary>
		/// Subtracts one from the enum's integer value. For example, an enum value of 2 is written
		/// to the bus as 1.
		/// </summary>
		public int Status2DataBus(IgnitionState state)
		{
			return (int)(state - 1);
		}

		/// <summary>
		/// Resets the key to Off and writes it to the bus. It does not move the state machine or
		/// raise the event.
		/// </summary>
		public void SetVehicle(Vehicle vehicle)
		{
			vehicleBase = vehicle.VehicleBase;
			isBlocked = false;
			keyStatus = IgnitionState.Off;
			SetBus(KeyStatus);
		}

		public bool IsBlocked
		{
			get
			{
				return isBlocked;
			}
		}

		/// <summary>
		/// Only stores the flag. Nothing is worked out again when unblocking.
		/// </summary>
		public void SetBlocked(bool isBlocked)
		{
			this.isBlocked = isBlocked;
		}
	}
}
