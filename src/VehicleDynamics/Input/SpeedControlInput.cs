/*
 * Maps pedals and a multifunction lever to a speed control device that acts either as a speed
 * limiter or as cruise control. Init subscribes the lever button to preselect and the upward lever
 * to deactivate. Each enabled Update forwards pedal values. When the device is preselected, a
 * lever release activates it with the current or memorized speed. When it is active, short and
 * long lever holds adjust the target speed. Init must run before Update, because Update uses
 * speedControl without a null check.
 */
using Rewired;
using TellaDor.Services;
using UnityEngine;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class SpeedControlInput : BaseInputModule
    {
        /// <summary>
        /// Unlike the other actions, it has no default, so it is 0 unless set in the inspector.
        /// </summary>
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int brakePedal;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int throttlePedal = RewiredActions.Vehicle_Throttle;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int clutchPedal = RewiredActions.Vehicle_Clutch;

        /// <summary>
        /// Held lever position used to decide whether the retarder is disengaged in SetPedals.
        /// </summary>
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int retarerLever0 = RewiredActions.Vehicle_Retarder0;

        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int leverButton = RewiredActions.Multifunction_Lever_Lever_Button;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int leverFront = RewiredActions.Multifunction_Lever_Lever_Front;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int leverBack = RewiredActions.Multifunction_Lever_Lever_Back;
        [Rewired.ActionIdProperty(typeof(RewiredActions))]
        public int leverUp = RewiredActions.Multifunction_Lever_Lever_Up;

        private ISpeedControlDevice speedControl;
        private SignalTime backLeverPressedTime;
        private SignalTime frontLeverPressedTime;
        /// <summary>
        /// Threshold passed to each SignalTime to separate short from long presses.
        /// </summary>
        private const float LONG_PRESSED_TIME = 1f;
        public override void Init(IVehicle v, IInputService inputService)
        {
            base.Init(v, inputService);
            // Fetched before the subscriptions below, whose lambdas call methods on this field.
            speedControl = v.GetInteriorComponent<ISpeedControlDevice>();
            inputService.SubscribeButtonPressed(_ => speedControl.Preselect(), leverButton);
            inputService.SubscribeButtonPressed(_ => speedControl.Deactive(), leverUp);

            // Separate trackers let back and front presses be classified independently.
            backLeverPressedTime = new SignalTime(LONG_PRESSED_TIME);
            frontLeverPressedTime = new SignalTime(LONG_PRESSED_TIME);
        }

        public override void Update()
        {
            if (!enabled)
                return;

            // Pedals are forwarded on every enabled frame, even when the device is neither
            // preselected nor active.
            SetPedals();

            // Preselection is checked first, so a preselected device never has its speed changed
            // in the same frame.
            if (speedControl.IsPreselected)
            {
                ChangeStatus();
            }
            else if (speedControl.IsActive)
            {
                ChangeSpeed();
            }
        }

        /// <summary>
        /// Activation happens on release (GetButtonUp), so it fires once per press. Back uses the
        /// current speed and front uses the memorized speed. Modes other than speed limiter and
        /// cruise control are ignored.
        /// </summary>
        private void ChangeStatus()
        {
            if (speedControl.CurrentMode == SpeedControlDevice.Mode.SpeedLimiter)
            {
                if (inputService.GetButtonUp(leverBack))
                {
                    speedControl.ActiveAndSetCurrentSpeedAsSpeedLimit();
                }
                else if (inputService.GetButtonUp(leverFront))
                {
                    speedControl.ActiveAndSetMemorizedSpeedAsSpeedLimit();
                }
            }
            else
            {
                if (speedControl.CurrentMode == SpeedControlDevice.Mode.CruiseControl)
                {
                    if (inputService.GetButtonUp(leverBack))
                        speedControl.ActiveAndSetCurrentSpeedAsCruiseSpeed();
                    else if (inputService.GetButtonUp(leverFront))
                        speedControl.ActiveAndSetMemorizedSpeedAsCruiseSpeed();
                }
            }
        }


        private void ChangeSpeed()
        {
            // Fed on every active frame so each SignalTime can classify how long each lever has
            // been held.
            backLeverPressedTime.SetSignalTime(inputService.GetButtonTimePressed(leverBack));
            frontLeverPressedTime.SetSignalTime(inputService.GetButtonTimePressed(leverFront));



            if (speedControl.CurrentMode == SpeedControlDevice.Mode.SpeedLimiter)
            {
                /*
             * INCREASE SPEED
             */
                if (backLeverPressedTime.IsShortTimePulse)
                {
                    speedControl.IncreaseSpeedLimit();
                }
                else if (backLeverPressedTime.IsLongTimePulse)
                {
                    speedControl.LongIncreaseSpeedLimit();
                }

                /*
                 * DECREASE SPEED
                 */
                if (frontLeverPressedTime.IsShortTimePulse)
                {
                    speedControl.DecreaseSpeedLimit();
                }
                else if (frontLeverPressedTime.IsLongTimePulse)
                {
                    speedControl.LongDecreaseSpeedLimit();
                }
            }
            else
            {
                if (speedControl.CurrentMode == SpeedControlDevice.Mode.CruiseControl)
                {
                    /*
                    * INCREASE SPEED
                    */
                    if (backLeverPressedTime.IsShortTimePulse)
                    {
                        speedControl.IncreaseCruiseSpeed();
                    }
                    else if (backLeverPressedTime.IsLongTime)
                    {
                        speedControl.ContinuousIncreaseCruiseSpeed();
                    }

                    /*
                    * DECREASE SPEED
                    */
                    if (frontLeverPressedTime.IsShortTimePulse)
                    {
                        speedControl.DecreaseCruiseSpeed();
                    }
                    else if (frontLeverPressedTime.IsLongTime)
                    {
                        speedControl.ContinuousDecreaseCruiseSpeed();
                    }
                }
            }
        }

        void SetPedals()
        {
            // Skips the frame rather than throwing when either dependency is missing.
            if (ObjectUtil.IsNull(inputService) || ObjectUtil.IsNull(speedControl))
                return;

            float throttle = inputService.GetAxis(throttlePedal);
            float brake = inputService.GetAxis(brakePedal);
            float clutch = inputService.GetAxis(clutchPedal);
            // The retarder counts as disengaged whenever the retarder-0 lever button is not held.
            bool retarderDisengaged = !inputService.GetButton(retarerLever0);

            speedControl.SetOtherSystemsInput(throttle, brake, clutch, retarderDisengaged);
        }
    }


}
