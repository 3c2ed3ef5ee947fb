/*
 * Keeps a visual wheel mesh in step with its WheelCollider. Initialize caches the collider and the
 * parent components, and each Update then moves the visual to the collider's height and turns it
 * by the steer angle plus an accumulated spin. OnEnable restores the visual's local position
 * captured at initialization. A car using super-simple physics disables this component, so no
 * syncing happens for it.
 */
using UnityEngine;

namespace Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts
{
    public partial class SMKTrafficSimpleCar_Wheel : MonoBehaviour
    {
        private Rigidbody _vehicleRigidbody;

        [SerializeField]
        private Transform _visualWheelTransform;

        private WheelCollider _wheelCollider;

        private JALTALORTrafficSimpleCar _simpleCarScript;

        private float _suspensionTravel;

        /// <summary>
        /// Accumulated spin angle in degrees about the local X axis, which keeps growing and is
        /// never wrapped.
        /// </summary>
        private float RotationValue;

        private float _antiRollBarForce;

        private float _compression;

        private bool _initialized;

        private float RotationMultiplier;

        private Vector3 _visualTransformInitialPosition;

        private Vector3 _newPosition;

        public float AntiRollBarForce
        {
            get { return _antiRollBarForce; }
            set { _antiRollBarForce = value; }
        }

        public float Compression
        {
            get { return _compression; }
        }

        public Transform VisualWheelTransform
        {
            get { return _visualWheelTransform; }
            set { _visualWheelTransform = value; }
        }

        public void OnEnable()
        {
            // Skipped before Initialize, because the initial position has not been captured yet.
            if (!_initialized || ObjectUtil.IsNull(_visualWheelTransform)) return;
            _visualWheelTransform.localPosition = _visualTransformInitialPosition;
        }

        public void Update()
        {
            if (_initialized && ObjectUtil.IsNotNull(_visualWheelTransform))
            {
                _newPosition.x = _visualWheelTransform.position.x;
                // Only Y follows the collider, while X and Z stay where the visual already is.
                _newPosition.y = _wheelCollider.transform.position.y;
                _newPosition.z = _visualWheelTransform.position.z;

                _visualWheelTransform.position = _newPosition;

                _visualWheelTransform.rotation = transform.rotation * Quaternion.Euler(RotationValue, _wheelCollider.steerAngle, 0f);
                // Spin advances by rpm times 3 per second, so at 100 rpm and a 0.02 s frame the
                // wheel turns 6 degrees.
                RotationValue += _wheelCollider.rpm * RotationMultiplier * Time.deltaTime;
            }
        }

        public void Initialize()
        {
            _vehicleRigidbody = transform.GetComponentInParent<Rigidbody>();
            _wheelCollider = GetComponent<WheelCollider>();
            _wheelCollider.enabled = true;
            _simpleCarScript = transform.GetComponentInParent<JALTALORTrafficSimpleCar>();

            _suspensionTravel = _wheelCollider.suspensionDistance;

            if (ObjectUtil.IsNotNull(_visualWheelTransform))
            {
                _visualTransformInitialPosition = _visualWheelTransform.localPosition;
            }

            // Disabling the component stops Update, so the visual wheel is never moved for such
            // cars.
            if (_simpleCarScript != null && _simpleCarScript.superSimplePhysics)
            {
                enabled = false;
            }

            _initialized = true;
        }

        public SMKTrafficSimpleCar_Wheel()
        {
            RotationMultiplier = 3f;
            _newPosition = Vector3.zero;
        }
    }
}
