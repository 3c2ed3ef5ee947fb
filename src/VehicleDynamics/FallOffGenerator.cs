/*
 * Makes a motorcycle fall over and get back up. Update reads brake, steer, lean, speed and wheel
 * grip, and when any enabled check fires, or FallOff is called, it latches doFallOff; FixedUpdate
 * then disables the lean controller and adds roll torque every physics step until GetUp. The
 * latched flag feeds an edge filter whose rising edge lowers the rigidbody's depenetration and
 * angular velocity caps and raises OnFallOff, and whose falling edge restores the caps and raises
 * OnGetUp. SetVehiclePhysics must run before the first Update, since only it creates the filter
 * and finds the lean controller.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics {
	[RequireComponent(typeof(MotorcycleLeanWorkarround))]
	public class FallOffGenerator : MonoBehaviour, IVehiclePhysicsReliant, IFallOff {
		[SerializeField] ForceMode mode = ForceMode.Acceleration;
		[SerializeField] float fallOffAcceleration;
		[SerializeField] float fallOffMaxDepenetrarion = 2f;
		[SerializeField] float fallOffMaxAngularVelocity = 2f;

		/// <summary>
		/// 120 km/h in m/s, about 33.3; the handlebar dead zone is measured against it.
		/// </summary>
		[SerializeField] float maxSpeed = 120f/Utils.MeterPerSecond2KilometerPerHour;

        [SerializeField] public bool checkFallOff = true;
        [SerializeField] public bool checkFrontBrake = true;
        [SerializeField] public bool checkRearBrake = true;
        [SerializeField] public bool checkHandlebar = true;
        [SerializeField] public bool checkLean = true;
        [SerializeField] public bool checkCollision = true;
        [SerializeField] public bool checkBrakesWithLowGrip = true;

        /// <summary>
        /// In m/s, about 30 km/h.
        /// </summary>
        public float startingSpeedForHandlerbarFallOff = 8.33f;
        public bool IsFallOff => flankedFallenOff.FilteredSignal;
        MotorcycleLeanWorkarround leanController;
        VehicleBase vehicle;

        /// <summary>
        /// sign multiplies the roll torque; each check that runs may set it, so the last check
        /// evaluated in a pass decides the fall direction.
        /// </summary>
        float sign, maxDepenetrarionCached, maxAngularVelocityCached;
        bool doFallOff, doGetUp;

        float frontBrake, rearBrake, speed, lean, handlebar, grip;
        
        FilteredSignalEdge flankedFallenOff;
        public float handlerbarDeadZoneFallOff;

        public event System.Action OnFallOff;
        public event System.Action OnGetUp;

        public void FallOff() {
			doFallOff = true;
		}

		public void GetUp() {
			doGetUp = true;
		}

		public void FixedUpdate() {
			if (doFallOff) {
				DoFallOff();
			}
		}

        /// <summary>
        /// Runs on every physics step while doFallOff is set, so torque keeps being added until
        /// DoGetUp clears the flag.
        /// </summary>
        void DoFallOff() {
			leanController.doKeepVertical = false;
			leanController.enabled = false;
			vehicle.cachedRigidbody.AddRelativeTorque(0f, 0f, sign * fallOffAcceleration, mode);
		}

		/// <summary>
		/// UpdateEvents runs before the checks, so a fall detected in this frame reaches the edge
		/// filter on the next Update.
		/// </summary>
		public void Update() {
			UpdateEvents();
			GetInputs();
			if (CheckFallOffSituation()) {
				doFallOff = true;
			}
			if (doGetUp) {
				DoGetUp();
			}
		}

        void UpdateEvents() {
			flankedFallenOff.Update(doFallOff);

			//Esto fue agregado como workaround por culpa de los rigidbodies
			if (flankedFallenOff.HighPulse) {
				// The previous caps are saved here and written back on the falling edge below.
				maxDepenetrarionCached = vehicle.cachedRigidbody.maxDepenetrationVelocity;
				vehicle.cachedRigidbody.maxDepenetrationVelocity = fallOffMaxDepenetrarion;

				maxAngularVelocityCached = vehicle.cachedRigidbody.maxAngularVelocity;
				vehicle.cachedRigidbody.maxAngularVelocity = fallOffMaxAngularVelocity;
			}

			if (flankedFallenOff.LowPulse) {
				vehicle.cachedRigidbody.maxDepenetrationVelocity = maxDepenetrarionCached;

				vehicle.cachedRigidbody.maxAngularVelocity = maxAngularVelocityCached;
			}

			if (flankedFallenOff.HighPulse && OnFallOff != null) {
				OnFallOff();
			}

			if (flankedFallenOff.LowPulse && OnGetUp != null) {
				OnGetUp();
			}
		}

		void GetInputs() {
			/* Vellocidad en m/s */
			speed = vehicle.speed;

			// Bus input values are scaled by 1/10000 so the checks can compare them against
			// fractions such as 0.9.
			frontBrake = vehicle.data.Get(Channel.Input, InputData.Brake) / 10000f;
			rearBrake = vehicle.data.Get(Channel.Input, InputData.Handbrake) / 10000f;
			
			lean = leanController.LeanInput;

			handlebar = vehicle.data.Get(Channel.Input, InputData.Steer) / 10000f;

			// Index 0 is read as the front wheel and 1 as the rear; a wheel with no ground
			// material counts as grip 1.
			var frontGrip = vehicle.wheelState[0].groundMaterial != null ? vehicle.wheelState[0].groundMaterial.grip : 1f;
			var rearGrip = vehicle.wheelState[1].groundMaterial != null ? vehicle.wheelState[1].groundMaterial.grip : 1f;

			grip = 0.5f*(frontGrip + rearGrip);
			
		}

        bool CheckFallOffSituation() {

            if (!checkFallOff)
                return false;

			// No new fall is detected while the filtered fallen state is still set.
			if (IsFallOff) {
				return false;
			}
			return CheckFrontBrakeSituation() ||
					CheckRearBrakeSituation() ||
					CheckHandlebarSituation() ||
					CheckLeanSituation() ||
					CheckCollisionSituation() ||
                    CheckBrakesWithLowGrip();
		}

		bool CheckFrontBrakeSituation() {

            if (!checkFrontBrake)
                return false;

            sign = 1.0f;
			// 11.11 m/s is 40 km/h.
			return (frontBrake > 0.9f) && speed > 11.11f;
		}

		bool CheckRearBrakeSituation() {
            
            if (!checkRearBrake)
                return false;

            sign = 1.0f;
			// 22.22 m/s is 80 km/h.
			return (rearBrake > 0.85f) && speed > 22.22f;
		}

		bool CheckHandlebarSituation() {

            if (!checkHandlebar)
                return false;

            // The dead zone narrows as speed rises: at half of maxSpeed the raw value is 0.5 and
            // at maxSpeed it is 0, before MathUtils.Scale maps the 0..1 range onto
            // handlerbarDeadZoneFallOff..1.
            var deadZoneFallOff = 1f-(speed/maxSpeed);
			deadZoneFallOff = MathUtils.Scale(deadZoneFallOff,0f, 1f, handlerbarDeadZoneFallOff, 1f);
			sign = Mathf.Sign(handlebar);
			return speed > startingSpeedForHandlerbarFallOff && Mathf.Abs(handlebar) > deadZoneFallOff;
		}

        bool CheckLeanSituation() {

            if (!checkLean)
                return false;

            // Torque opposes the lean direction, with ten times the magnitude of the other checks'
            // sign.
            sign = lean > 0 ? -10f : 10f;
			// A near-full lean falls off above 80 km/h on grip under 0.9, or above about 50 km/h
			// on grip under 0.3.
			return (Mathf.Abs(lean) > 0.95f)
					&&
					(((speed > 22.22f) && grip < 0.9f) || 
					((speed > 13.9f) && grip < 0.3f));

		}

		bool CheckCollisionSituation() {

            if (!checkCollision)
                return false;

            // Compares the squared impact velocity, so the threshold is an impact speed of about
            // 11.1 m/s. This check sets no sign, so the direction comes from the last earlier
            // check that ran.
            return vehicle.localImpactVelocity.sqrMagnitude > 123.45f;
		}

		bool CheckBrakesWithLowGrip() {

            if (!checkBrakesWithLowGrip)
                return false;

            sign = 1.0f;
			// Above 10 km/h, with average grip under 0.71 and either brake past 0.6.
			return (speed > 2.78f) && (grip < 0.71f) && ((frontBrake>0.6f)|| (rearBrake>0.6f));
		}

		void DoGetUp() {
			leanController.doKeepVertical = true;
			leanController.enabled = true;
			// Clearing doFallOff lets the edge filter produce the falling edge that restores the
			// rigidbody caps and raises OnGetUp.
			doFallOff = doGetUp = false;
		}

		public void SetVehiclePhysics(VehicleBase v) {
			vehicle = v;
			leanController = GetComponent<MotorcycleLeanWorkarround>();
			flankedFallenOff = new FilteredSignalEdge(0.1f, 0.1f);
		}
	}
}
