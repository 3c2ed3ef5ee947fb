/*
 * Holds the state shared by fork types: tuning speeds and limits, per-axis inputs, the accumulated
 * offset and tilt, and pallet blocking. Awake wires the child Rigidbody and its
 * ForkPalletController, whose stop events block lift input in one direction. When the vehicle
 * service reports a completed spawn, the fork is re-homed onto the main vehicle's model and marked
 * ready, and subclasses then move it during FixedUpdate.
 */
using System;
using UnityEngine;

namespace VehicleDynamics {
	public abstract partial class ForkBase : MonoBehaviour, IFork {
		private const float EXP_BASE = 10f;
		public float lerpFactor = 10f;
		
		[Header("Fork speeds")]
		[SerializeField]
		protected float liftSpeed;
		[SerializeField]
		protected float slideShiftSpeed;
		[SerializeField]
		protected float forwardShiftSpeed;
		[SerializeField]
		protected float tiltSpeed;
		[Header("Fork limits")]
		[SerializeField]
		protected float maxLiftLimit;
		[SerializeField]
		protected float minLiftLimit;
		[SerializeField]
		protected float maxSlideShiftLimit;
		[SerializeField]
		protected float minSlideShiftLimit;
		[SerializeField]
		protected float maxForwardShiftLimit;
		[SerializeField]
		protected float minForwardShiftLimit;
		[SerializeField]
		protected float maxTiltLimit;
		[SerializeField]
		protected float minTiltLimit;
		[SerializeField]
		private Transform visual;

		public float Lift { get; protected set; }
		public float Tilt { get; protected set; }
		public float SideShift { get; protected set; }
		public float ForwardShift { get; protected set; }

		public bool IsLifting { get; protected set; }
		public bool IsTitling { get; protected set; }
		public bool IsSideShifting { get; protected set; }
		public bool IsForwardShifting { get; protected set; }
		public bool TinesLights { get; protected set; }
		protected Transform _physicsFork;
		protected Rigidbody _forkRigidbody;
		protected float _forkLiftInput;
		protected float _forkSlideShiftInput;
		protected float _forkForwardShiftInput;
		protected float _forkTiltInput;
		protected Transform _forkLiftModelTransform;
		protected float _acumTilt;
		protected IVehicleService _vehicleService;
		protected bool _readyToUpdate;
		protected IEngine m_Engine;
		private IGearbox m_Gear;
		protected ForkPalletController _palletController;
		protected GameObject _palletIn;
		private bool _stopMovementDown;
		private bool _stopMovementUp;
		private float lastX;
		private float lastY;
		private Movement mov;
		protected Light[] tinesLights;
		protected Vector3 _initialRigidBodyPosition;
		protected Vector3 _acumTranslation;
		protected Vector3 _forkOffset;
		protected Vector3 deltaYZ;
		public float TiltSpeed => tiltSpeed;
		/// <summary>
		/// Vertical offset of the Rigidbody's local position from where it was at Awake.
		/// </summary>
		public float LiftInCm => ((_forkRigidbody.transform.localPosition - _initialRigidBodyPosition).y);

		protected void OnDestroy(){
			if(_vehicleService!=null){
				_vehicleService.OnCompletedSpawn -= HandleOnCompletedSpawn;
			}
		}

		protected abstract void CheckLimits(ref float factorY, ref float factorX, ref float factorZ,
			ref float factorTilt);

		public Transform GetVisual(){
			return visual;
		}

		public Transform GetFork(){
			return _forkRigidbody.transform;
		}

		public ForkPalletController GetPalletController(){
			return _palletController;
		}
		
		/// <summary>
		/// Each spawn clears the pallet blocking and pallet state, fetches the new vehicle's engine
		/// and gearbox, re-homes the fork and re-applies the tines lights.
		/// </summary>
		protected virtual void HandleOnCompletedSpawn(){
			_stopMovementDown = false;
			_stopMovementUp = false;
			_palletIn = null;
			var t = _vehicleService.MainVehicle.Model3D.transform;
			var vehicleTransform = _vehicleService.MainVehicle.Dynamics.VehicleTransform;
			m_Engine= _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IEngine>();
			m_Gear= _vehicleService.MainVehicle.Dynamics.GetInteriorComponent<IGearbox>();
			SetModelTransform(vehicleTransform.Position,vehicleTransform.Rotation, t);
			tinesLights = GetComponentsInChildren<Light>();
			SetTinesLights();
		}



		public void SetModelTransform(Vector3 pos, Quaternion rot, Transform t){
			transform.position = pos;
			transform.rotation = rot;
			_forkRigidbody.transform.localPosition = _initialRigidBodyPosition;
			_acumTranslation = Vector3.zero;
			_acumTilt = 0f;
			_forkLiftModelTransform = t;
			// The fork's position relative to the model is captured here after the accumulated
			// offsets are reset, so later moves are made relative to this rest point.
			_forkOffset = t.InverseTransformPoint(_forkRigidbody.transform.position);
			_readyToUpdate = true;
		}

		protected virtual void GatherInput(out float factorY, out float factorX, out float factorZ, out float factorTilt){
			// Each factor is the distance or angle for one step, speed × input × deltaTime, e.g.
			// 0.5 × 1 × 0.02 = 0.01.
			factorY = liftSpeed * _forkLiftInput * Time.deltaTime;
			factorX = slideShiftSpeed * _forkSlideShiftInput * Time.deltaTime;
			factorZ = forwardShiftSpeed * _forkForwardShiftInput * Time.deltaTime;
			factorTilt = tiltSpeed * _forkTiltInput * Time.deltaTime;
		}

		public void SetLiftInput(float liftInput){
			// Lift input toward a side a stop event blocked is replaced with 0, while input in the
			// other direction passes through.
			if(liftInput>0f && _stopMovementUp){
				_forkLiftInput = 0f;
				return;
			}
			if(liftInput<0f && _stopMovementDown){
				_forkLiftInput = 0f;
				return;
			}
			_forkLiftInput = liftInput;
		}

		public void SetTiltInput(float tiltInput){
			_forkTiltInput = tiltInput;
		}

		public void SetSideShifter(float sideShifterInput){
			_forkSlideShiftInput = sideShifterInput;
		}

		public void SetForwardShifter(float forwardShifterInput){
			_forkForwardShiftInput = forwardShifterInput;
		}

		public void SetTinesPoint(bool tinesPointsInput){
			TinesLights = tinesPointsInput;
		}

		public event Action OnOutOfFrustum;

		public bool IsMoving(){
			// With every input zero the fork is idle; otherwise mov is overwritten by each active
			// axis in turn, so tilt wins over side shift, which wins over lift.
			if(_forkLiftInput==0f && _forkForwardShiftInput==0f && _forkSlideShiftInput==0f && _forkTiltInput==0f){
				return false;
			}
			if(_forkLiftInput>0f){
				mov=Movement.UP;
			}
			if(_forkLiftInput<0f){
				mov=Movement.DOWN;
			}
			if(_forkSlideShiftInput>0f){
				mov=Movement.R;
			}
			if(_forkSlideShiftInput<0f){
				mov=Movement.L;
			}
			if(_forkTiltInput>0f){
				mov=Movement.PITCH_DOWN;
			}
			if(_forkTiltInput<0f){
				mov=Movement.PITCH_UP;
			}
			// Reports motion only when deltaYZ changed since the previous call, and stores it, so
			// a second call in the same step returns false.
			if(lastX!=deltaYZ.x || lastY!=deltaYZ.y){
				lastX=deltaYZ.x;
				lastY=deltaYZ.y;
				return true;
			}
			return false;
		}
		public Movement GetMovement(){
			return mov;
		}

		private void Awake(){
			_readyToUpdate = false;
			// Requires the first child to carry a Rigidbody and a ForkPalletController.
			_physicsFork = transform.GetChild(0);
			_forkRigidbody = _physicsFork.GetComponent<Rigidbody>();
			_initialRigidBodyPosition = _forkRigidbody.transform.localPosition;
			_palletController = _physicsFork.GetComponent<ForkPalletController>();
			_palletController.OnPalletIn+=HandleOnPalletIn;
			_palletController.OnPalletOut+=HandleOnPalletOut;
			_palletController.OnStopMovement+=HandleOnStopMovement;
		}

		private void HandleOnStopMovement(GameObject go, Vector3 normal){
			// An upward normal blocks lowering and a downward one blocks raising, and each event
			// overwrites both flags, so a horizontal normal clears both.
			_stopMovementDown=normal.y>0f;
			_stopMovementUp=normal.y<0f;
		}

		private void HandleOnPalletOut(){
			_palletIn = null;
		}

		private void HandleOnPalletIn(GameObject gameObject){
			_palletIn = gameObject;
		}
		private void SetTinesLights(){
			// Lights are only set here, at spawn, so SetTinesPoint takes effect on the lights at
			// the next completed spawn.
			foreach(var l in tinesLights){
				l.enabled = TinesLights;
			}
		}
	}
}
