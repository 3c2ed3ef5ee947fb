/*
 * Each frame, once the base input is ready, maps the snow plow's buttons and axis onto the plow
 * component. Three buttons act as toggles when pressed, flipping blade control, floating mode and
 * the salt spreader from the state the component reports. Held direction buttons go through
 * GetInput to become -1, 0 or 1 for the lift and for each blade's turn. The salt spreader part
 * runs only when the component has a spreader.
 */
using System;
using Rewired;

namespace VehicleDynamics.Input
{
    /// <summary>
    /// The controls of a snow plow: the blade control switch, blade up and down, the turn of each blade, the floating
    /// mode, the salt spreader switch and its spreading level.
    /// </summary>
    [Serializable]
    public class SnowPlowInput : VehicleComponentInput<ISnowPlow>
    {
        [ActionIdProperty(typeof(RewiredActions))]
        public int bladeUpButton = RewiredActions.SnowPlow_Blade_Up;

        [ActionIdProperty(typeof(RewiredActions))]
        public int bladeDownButton = RewiredActions.SnowPlow_Blade_Down;

        [ActionIdProperty(typeof(RewiredActions))]
        public int leftBladeToTheLeftButton = RewiredActions.SnowPlow_Turn_Left_Blade_To_The_Left;

        [ActionIdProperty(typeof(RewiredActions))]
        public int leftBladeToTheRightButton = RewiredActions.SnowPlow_Turn_Left_Blade_To_The_Right;

        [ActionIdProperty(typeof(RewiredActions))]
        public int rightBladeToTheLeftButton = RewiredActions.SnowPlow_Turn_Right_Blade_To_The_Left;

        [ActionIdProperty(typeof(RewiredActions))]
        public int rightBladeToTheRightButton = RewiredActions.SnowPlow_Turn_Right_Blade_To_The_Right;

        [ActionIdProperty(typeof(RewiredActions))]
        public int bladeControlButton = RewiredActions.SnowPlow_Blade_Control;

        [ActionIdProperty(typeof(RewiredActions))]
        public int floatingModeButton = RewiredActions.SnowPlow_Floating_Mode;

        [ActionIdProperty(typeof(RewiredActions))]
        public int saltControlButton = RewiredActions.SnowPlow_Salt_Control;

        [ActionIdProperty(typeof(RewiredActions))]
        public int saltSpreaderLevelAxis = RewiredActions.SnowPlow_Salt_Spreader_Level;

        public override void Update()
        {
            if (!IsReady())
            {
                return;
            }

            if (IsButtonDown(bladeControlButton))
            {
                // The new state comes from the component's current flag rather than a field kept
                // here, so the toggle always flips whatever state the plow holds.
                component.EnableBladeControl(!component.BladeControlEnabled);
            }
            component.SetLiftInput(GetInput(bladeUpButton, bladeDownButton));
            // The left blade's value goes first and the right blade's second. For each blade, its
            // to-the-right button gives 1 and its to-the-left button gives -1.
            component.SetTurnInput(GetInput(leftBladeToTheRightButton, leftBladeToTheLeftButton),
                GetInput(rightBladeToTheRightButton, rightBladeToTheLeftButton));

            if (IsButtonDown(floatingModeButton))
            {
                component.SetFloatingMode(!component.IsInFloatingMode);
            }

            ISaltSpreader saltSpreader = component.SaltSpreader;
            // A plow without a spreader skips both the salt toggle and the level axis.
            if (saltSpreader != null)
            {
                if (IsButtonDown(saltControlButton))
                {
                    saltSpreader.SetOn(!saltSpreader.IsOn);
                }
                saltSpreader.SetSaltSpreaderInput(inputService.GetAxis(saltSpreaderLevelAxis));
            }
        }

        /// <summary>
        /// A held positive button gives 1, a held negative button -1, and neither gives 0. With
        /// both held the positive button wins, so up and down pressed together lift at 1.
        /// </summary>
        private float GetInput(int positiveButton, int negativeButton)
        {
            if (IsButton(positiveButton))
            {
                return 1f;
            }
            if (IsButton(negativeButton))
            {
                return -1f;
            }
            return 0f;
        }
    }
}
