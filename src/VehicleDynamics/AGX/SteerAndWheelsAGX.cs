/*
 * Turns a normalized steering input into target angles, in radians, for AGX lock controllers on
 * steering constraints. SteerAxleAGX drives a left and a right wheel. It takes inner and outer
 * maximum angles from an AckermanAngle when one is assigned, and from MaxTurnDegrees otherwise.
 * SteerSingleWheelAGX drives one constraint. Init looks up the controllers and sets Effectiveness
 * to 1; until then OnUpdate does nothing.
 */
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Components;
using agx;
using AGXUnity;
using System.Linq;
using System.Text;
using UnityEngine;
using AGXUnity.Model;
using Constraint = AGXUnity.Constraint;

namespace VehicleDynamics.AGX
{
    public class SteerAxleAGX : BaseVehicleComponent, ISteer
    {
        public float MaxTurnDegrees = 60; 

        public Constraint angleLeftWheels;
        public Constraint angleRightWheels;

        public AckermanAngle ackerman;

        private Constraint consAngleLeftWheel;
        private Constraint consAngleRightWheel;

        public float NormalizedSteer { get; set; }
        public float Effectiveness { get; set; }

        private LockController leftWheelLockController;
        private LockController rightWheelLockController;
        private StringBuilder _sb = new StringBuilder();

        private float _appliedSteer = 0.0f;
        private float maxRadIntWheel = 1.0f;
        private float maxRadExtWheel = 1.0f;

        private bool usesAckerman = false;
        public override void Init()
        {
            //Get reference to the left wheel angle constraint
            consAngleLeftWheel = angleLeftWheels.GetComponent<Constraint>();
            // The lock controller is looked up on the constraint's GameObject. GetInitialized
            // makes sure its native object exists, and its return value is not used.
            leftWheelLockController = consAngleLeftWheel.GetComponent<LockController>();
            leftWheelLockController.GetInitialized<LockController>();

            //Get reference to the right wheel angle constraint
            consAngleRightWheel = angleRightWheels.GetComponent<Constraint>();
            rightWheelLockController = consAngleRightWheel.GetComponent<LockController>();
            rightWheelLockController.GetInitialized<LockController>();

            // An assigned AckermanAngle switches OnUpdate to its per-wheel limits.
            if (ackerman != null)
            {
                usesAckerman = true;
            }

            Effectiveness = 1f;
        }

        public override void OnUpdate()
        {
            // Any Effectiveness other than exactly 1 leaves both lock targets at their last
            // values.
            if (Effectiveness == 1.0f)
            {
                _appliedSteer = NormalizedSteer;
                // Limits are read again on every update, so changes to the Ackerman limits or
                // MaxTurnDegrees take effect at once.
                if (usesAckerman)
                {
                    maxRadIntWheel = ackerman.maxRadIntWheel;
                    maxRadExtWheel = ackerman.maxRadExtWheel;    
                }
                else
                {
                    maxRadIntWheel = (float) agx.agxSWIG.degreesToRadians(MaxTurnDegrees);
                    maxRadExtWheel = (float) agx.agxSWIG.degreesToRadians(MaxTurnDegrees);
                }

                // Positive steer treats the left wheel as the inner one, and negative steer the
                // right. With MaxTurnDegrees 60 and steer 0.5, both wheels target about 0.524 rad.
                // With Ackerman limits of 0.6 inner and 0.4 outer and steer -0.5, left targets
                // -0.2 and right -0.3.
                if (_appliedSteer > 0.0f)
                {
                    leftWheelLockController.Position = _appliedSteer * maxRadIntWheel;
                    rightWheelLockController.Position = _appliedSteer * maxRadExtWheel;
                }
                else if (_appliedSteer < 0.0f)
                {
                    leftWheelLockController.Position = _appliedSteer * maxRadExtWheel;
                    rightWheelLockController.Position = _appliedSteer * maxRadIntWheel;
                }
                else
                {
                    leftWheelLockController.Position = 0.0f;
                    rightWheelLockController.Position = 0.0f;
                }
            }
        }

        public override string ToString()
        {
            // Reuses one StringBuilder for the debug text; it reads the lock controllers, so Init
            // must have run.
            _sb.Clear();
            _sb.Append("-- Steer Info ---\n");
            _sb.Append(string.Format("Normalized Steer: {0:F3}\n", NormalizedSteer));
            _sb.Append(string.Format("Effectiveness Steer: {0:F3}\n", Effectiveness));
            _sb.Append(string.Format("Applied Steer: {0:F3}\n", _appliedSteer));
            _sb.Append(string.Format("Left Wheel  -> Position [{0:F3}]\n", leftWheelLockController.Position));
            _sb.Append(string.Format("Right Wheel -> Position [{0:F3}]\n", rightWheelLockController.Position));
            return _sb.ToString();
        }
    }

    public class SteerSingleWheelAGX : BaseVehicleComponent, ISteer
    {
        public float MaxTurnDegrees = 90;  
        public float turnFactor = 1;

        public Constraint constraintDirection;

        private Constraint consAngleLeftWheel;

        public float NormalizedSteer { get; set; }
        public float Effectiveness { get; set; }

        private LockController wheelLockController;
        private StringBuilder _sb = new StringBuilder();

        private float _appliedSteer = 0.0f;

        public override void Init()
        {
            //Get reference to the wheel lock controller
            wheelLockController = constraintDirection.GetComponent<LockController>();
            wheelLockController.GetInitialized<LockController>();

            Effectiveness = 1f;
        }

        public override void OnUpdate()
        {
            // As with the axle, an Effectiveness other than exactly 1 keeps the last target.
            if (Effectiveness == 1.0f)
            {
                _appliedSteer = NormalizedSteer;
                if (_appliedSteer != 0f)
                {
                    // The target in radians is steer times turnFactor times the maximum angle:
                    // steer 0.5 with turnFactor 1 and 90 degrees gives about 0.785 rad.
                    wheelLockController.Position = _appliedSteer * turnFactor *  (float) agx.agxSWIG.degreesToRadians(MaxTurnDegrees);
                }
                else
                {
                    wheelLockController.Position = 0.0f;
                }
            }
        }

        public override string ToString()
        {
            _sb.Clear();
            _sb.Append("-- Steer Info ---\n");
            _sb.Append(string.Format("Normalized Steer: {0:F3}\n", NormalizedSteer));
            _sb.Append(string.Format("Effectiveness Steer: {0:F3}\n", Effectiveness));
            _sb.Append(string.Format("Applied Steer: {0:F3}\n", _appliedSteer));
            _sb.Append(string.Format("Wheel  -> Position [{0:F3}]\n", wheelLockController.Position));
            return _sb.ToString();
        }
    }
}
