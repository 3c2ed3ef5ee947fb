/*
 * Drives a vehicle ramp each frame. A signed input passes through an InputControl to an extension
 * value, which two CurveControls map to a slide along the ramp's initial forward axis and a tilt
 * about its local x axis. Collision and block flags can override the input, and the vehicle brakes
 * stay blocked while Position is at or above blockBrakeThreshold. Update runs only after
 * SetVehicle. Its order matters: input is filtered first, transforms follow, brakes react to the
 * previous frame's Position, and flags are refreshed last for the next frame.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
	public partial class RampControl : MonoBehaviour, IRampControl, IVehicleReliant
	{
		public enum State
		{
			Retracted,
			Extending,
			Extended,
			Retracting,
			Inconsistent
		}

		[Range(0.5f, 1f)]
		[SerializeField]
		private float extendedThreshold = 0.95f;

		[SerializeField]
		[Range(0f, 0.5f)]
		private float blockBrakeThreshold = 0.1f;

		private Transform rampTransform;

		private Vector3 firstLocalPos;

		private Quaternion firstLocalRot;

		public State MainState { get; private set; }

		[Range(-1f, 1f)]
		public float input;

		public float Position { get; private set; }

		public bool IsFullyRetracted { get; private set; }

		public bool IsFullyExtended { get; private set; }

		public bool IsBlocked { get; private set; }

		public bool IsColliding { get; private set; }

		public bool IsMoving { get; private set; }

		public bool IsRetracting { get; private set; }

		public bool IsExtending { get; private set; }

		public Vector3 LocalPosition { get; private set; }

		public Quaternion LocalRotation { get; private set; }

		public event Action OnRetractingFailed;

		public bool IsRetractingFailed { get; private set; }

		/// <summary>
		/// Records the ramp's current local pose as the baseline; later slides and tilts are
		/// applied as offsets from it.
		/// </summary>
		public void SetVehicle(Vehicle vehicle)
		{
			rampCollider = vehicle.VehicleBase.GetComponentInChildren<RampCollider>(true);
			rampCollider.Reset();
			rampTransform = rampCollider.RampTransform;
			inputControl.Init();
			firstLocalPos = rampTransform.localPosition;
			firstLocalRot = rampTransform.localRotation;
			IsBlocked = false;
			IsColliding = false;
			brakes = vehicle.GetInteriorComponent<IVehicleBrakes>();
			initialized = true;
		}

		public void Extend()
		{
			input = 1f;
		}

		public void Retract()
		{
			input = -1f;
		}

		private void Update()
		{
			if (initialized)
			{
				UpdateInput();
				UpdatePosition();
				UpdateRotation();
				UpdateBrakesBlock();
				UpdateValues();
			}
		}

		/// <summary>
		/// Collision takes priority over blocking. When colliding and fully extended, only a stop
		/// or a retraction is passed on, and the stored input is left unchanged. When colliding
		/// short of full extension, the stored input is forced to -1, so retraction continues after
		/// the collision clears until the input is set again. While blocked, a retract request
		/// raises OnRetractingFailed and is clamped to 0; IsRetractingFailed is set only when the
		/// event has a subscriber.
		/// </summary>
		private void UpdateInput()
		{
			float nonOverridingInput = input;
			if (IsColliding)
			{
				if (IsFullyExtended)
				{
					nonOverridingInput = Mathf.Min(input, 0f);
				}
				else
				{
					Retract();
					nonOverridingInput = input;
				}
			}
			else if (IsBlocked)
			{
				if (input < 0f && this.OnRetractingFailed != null)
				{
					this.OnRetractingFailed();
					IsRetractingFailed = true;
				}
				input = Mathf.Max(input, 0f);
				nonOverridingInput = input;
			}
			inputControl.Update(nonOverridingInput, Time.deltaTime);
		}

		private void UpdatePosition()
		{
			position.Update(inputControl.RawValue);
			// A curve output of 0 restores the position captured in SetVehicle.
			rampTransform.localPosition = firstLocalRot * Vector3.forward * position.RawValue + firstLocalPos;
		}

		private void UpdateRotation()
		{
			rotation.Update(inputControl.RawValue);
			// The tilt is composed onto the initial rotation, so the axis follows the ramp's
			// original local x. A curve output of 0 gives back firstLocalRot, and AngleAxis takes
			// degrees.
			rampTransform.localRotation = firstLocalRot * Quaternion.AngleAxis(rotation.RawValue, Vector3.right);
		}

		/// <summary>
		/// The brakesBlocked flag pairs Block and Unblock so each is sent once per threshold
		/// crossing. With threshold 0.1, Position 0.12 blocks once and a later 0.05 unblocks once.
		/// </summary>
		private void UpdateBrakesBlock()
		{
			if (Position < blockBrakeThreshold && brakesBlocked)
			{
				brakes.Unblock(this);
				brakesBlocked = false;
			}
			else if (Position >= blockBrakeThreshold && !brakesBlocked)
			{
				brakes.Block(this);
				brakesBlocked = true;
			}
		}

		private void UpdateValues()
		{
			Position = inputControl.RawValue;
			// Approximately absorbs float noise at zero. With the 0.95 threshold, IsFullyExtended
			// is true from 0.95 upward.
			IsFullyRetracted = Mathf.Approximately(Position, 0f);
			IsFullyExtended = Position >= extendedThreshold;
			IsRetracting = inputControl.Delta < 0f;
			IsExtending = inputControl.Delta > 0f;
			IsMoving = IsRetracting || IsExtending;
			LocalPosition = rampTransform.localPosition;
			LocalRotation = rampTransform.localRotation;
			IsColliding = rampCollider.IsColliding;
			UpdateState();
		}

		/// <summary>
		/// Motion takes priority over rest states, so a ramp moving near either end reports
		/// Extending or Retracting. A stopped ramp between zero and extendedThreshold is
		/// Inconsistent.
		/// </summary>
		private void UpdateState()
		{
			if (IsExtending)
			{
				MainState = State.Extending;
			}
			else if (IsRetracting)
			{
				MainState = State.Retracting;
			}
			else if (IsFullyRetracted)
			{
				MainState = State.Retracted;
			}
			else if (IsFullyExtended)
			{
				MainState = State.Extended;
			}
			else
			{
				MainState = State.Inconsistent;
			}
		}

		public void Block()
		{
			IsBlocked = true;
		}

		public void Unblock()
		{
			IsBlocked = false;
			IsRetractingFailed = false;
		}

		/// <summary>
		/// Unlike Unblock, this also releases the brakes and clears brakesBlocked. The next Update
		/// blocks them again if Position is still at or above blockBrakeThreshold.
		/// </summary>
		public void ForceUnblock()
		{
			IsBlocked = false;
			brakesBlocked = false;
			brakes.ForceUnblock();
			IsRetractingFailed = false;
		}

		public void ResetInputControl()
		{
			inputControl.ResetValues();
			input = 0f;
		}

		[SerializeField]
		public InputControl inputControl;

		[SerializeField]
		public CurveControl position;

		[SerializeField]
		public CurveControl rotation;

		private RampCollider rampCollider;

		private IVehicleBrakes brakes;

		private bool brakesBlocked;

		private bool initialized;

		/// <summary>
		/// Unity calls Reset in the editor when the component is added or reset. Only fields that
		/// are still null are filled.
		/// </summary>
		private void Reset()
		{
			if (position == null)
			{
				position = new CurveControl();
				position.Reset();
			}
			if (rotation == null)
			{
				rotation = new CurveControl();
				rotation.Reset();
			}
			if (inputControl == null)
			{
				inputControl = new InputControl();
				inputControl.Reset();
			}
		}
	}
}
