/*
 * Turns a wheel axis into a steering-wheel angle for the vehicle's ILFSteer component in a mode
 * taken from the product configuration and a mode button. In the default mode the axis maps
 * directly to an angle between 0 and -180 degrees. In the 180 and 360 modes the axis is read as a
 * position on a circle and the change since the last frame is added to the current angle, kept
 * within 0 to -180 in 180 mode. Construct runs during BaseInput.Init, before Init reads the
 * configured mode.
 */
using UnityEngine;
using Zenject;
using TellaDor.Configuration;
using TellaDor.Services;
using Rewired;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class LFSteerComponentInput : VehicleComponentInput<ILFSteer>
    {
        private LateralForkliftWheelMode _forkLiftMode;
        [Header("Babel input")]
        [ActionIdProperty(typeof(RewiredActions))]
        public int WheelAxis = 28;

        [Header("Editor input (joystick)")]      
        [ActionIdProperty(typeof(RewiredActions))]
        public int WheelAxis_H = 443;
        [ActionIdProperty(typeof(RewiredActions))]
        public int WheelAxis_V = 444;

        [Header("Other settings")]
        [ActionIdProperty(typeof(RewiredActions))]
        public int WheelMode = 451;

        [Range(-1, 1)]
        public float manualWheel;

        private bool _mode360;
        private bool _prevMode360;
        private Vector2 _currentInput = new Vector2(0, 0);
        private Vector2 _lastInput = new Vector2(1, 0);
        public float wheelMultiplier = 0.1f;
        [Inject]
        private void Construct(IConfiguration configuration)
        {
            _forkLiftMode = (LateralForkliftWheelMode)configuration.ProductModel.ForkliftWheelMode;
            _lastInput = new Vector2(1,0);
        }
        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            // A non-default configured mode is replaced here by 360 or 180: 360 when the mode
            // button is not held at Init, 180 when it is.
            if (_forkLiftMode != LateralForkliftWheelMode.default_wheel)
            {
                _mode360 = !inputService.GetButton(WheelMode);
                _forkLiftMode = _mode360 ? LateralForkliftWheelMode.wheel_360 : LateralForkliftWheelMode.wheel_180;
            }
            component.WheelMode = _forkLiftMode;
        }

        public override void Update()
        {
            if (!isReady) return;
            switch (_forkLiftMode)
            {
                case LateralForkliftWheelMode.default_wheel:
                    Update_WheelMode();
                    break;

                default:
                    Update_180_360_Mode();
                    break;
            }
        }

        private void Update_WheelMode()
        {

            float babelWheel = -inputService.GetAxis(WheelAxis);
           
            // MathUtils.Scale is asked to map -1..1 onto 0..-180, so after the sign flip a raw
            // axis of +1 gives 0 and -1 gives -180.
            component.WheelAngle = MathUtils.Scale(babelWheel,-1,1,0,-180);
           
        }

        private void Update_180_360_Mode()
        {
            // In 180 mode the stored angle is first pulled back into range, so -200 becomes -180.
            float angle = component.WheelAngle;
            if (!_mode360)
            {
                const float minAngle = -180;
                const float maxAngle = 0;
                angle = Mathf.Clamp(angle, minAngle, maxAngle);
                component.WheelAngle = angle;
            }
            _prevMode360 = _mode360;
            float delta = 0;
            component.DeltaAngle = 0;
            float input = -inputService.GetAxis(WheelAxis);
            delta = CalculateBabelDeltaIncrement(input);
            // With the default multiplier of 0.1, an 18-degree move of the input on its circle
            // turns the wheel 1.8 degrees.
            delta *= wheelMultiplier;

            if (_mode360)
            {
                component.DeltaAngle = delta;
                angle += delta;
                

            }
            else
            {
                // A step that would leave the range is dropped whole rather than clamped, and
                // DeltaAngle stays 0 for that frame.
                if ((angle + delta) <= 0 && (angle + delta) >= -180)
                {
                    component.DeltaAngle = delta;
                    angle += delta;
                  
                }
            }          
            component.WheelAngle = angle;
        }

        /// <summary>
        /// Returns the signed angle in degrees from the new stick direction back to the previous
        /// one, then remembers the new direction; a centred stick returns 0 and keeps the old
        /// direction.
        /// </summary>
        private float CalculateDeltaIncrement(float joystickH, float joystickV)
        {
            if (joystickH == 0 && joystickV == 0)
            {
                return 0;
            }
            else
            {
                _currentInput.x = joystickH;
                _currentInput.y = joystickV;
                float angle = Vector2.SignedAngle(_currentInput, _lastInput);
                _lastInput = _currentInput;
                return angle;
            }

        }
        /// <summary>
        /// Places the axis value on the unit circle at 0 to 360 degrees, with cos as x and sin as
        /// y. Going from 0 (180 degrees) to 0.1 (198 degrees) gives SignedAngle from 198 to 180,
        /// which is -18. Since -1 and 1 land on the same point, passing from one end to the other
        /// adds only the short arc.
        /// </summary>
        private float CalculateBabelDeltaIncrement(float wheel)
        {
            const float _initAngle = 360;
            const float MIN_WHEEL_VALUE = -1;
            const float MAX_WHEEL_VALUE = 1;
            float babelWheel = MathUtils.Scale(wheel, MIN_WHEEL_VALUE, MAX_WHEEL_VALUE, 0, _initAngle);
            float babelJoystickH = Mathf.Sin(babelWheel * Mathf.Deg2Rad);
            float babelJoystickV = Mathf.Cos(babelWheel * Mathf.Deg2Rad);
            return CalculateDeltaIncrement(babelJoystickV, babelJoystickH);
        }
    }
}
