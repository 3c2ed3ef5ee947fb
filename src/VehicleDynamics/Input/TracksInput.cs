/*
 * Converts stick axes into left and right track commands of -1, 0 or 1 for the vehicle's ITracks
 * component. In Double mode each track has its own axis with a small dead zone. In Single mode one
 * stick's forward and sideways axes, each quantised with a wider dead zone, are combined so
 * sideways input steers by stopping or reversing one track. The mode is a serialized field that
 * defaults to Double.
 */
using TellaDor.Services;
using UnityEngine;
using Rewired;

namespace VehicleDynamics.Input
{
    [System.Serializable]
    public class TracksInput : VehicleComponentInput<ITracks>
    {
        public enum JostickMode { Single, Double }
        /// <summary>
        /// Set in the inspector; Update switches on it every frame.
        /// </summary>
        [SerializeField] private JostickMode jostickMode = JostickMode.Double;

        [ActionIdProperty(typeof(RewiredActions))]
        public int leftTrackInputId = 255;

        [ActionIdProperty(typeof(RewiredActions))]
        public int rightTrackInputId = 256;

        [ActionIdProperty(typeof(RewiredActions))]
        public int forwardsTrackInputId = 290;

        [ActionIdProperty(typeof(RewiredActions))]
        public int sidewaysTrackInputId = 291;

        public override void Update()
        {
            switch (jostickMode)
            {
                case JostickMode.Single:
                    GetInputInSingleJostick();
                    break;
                case JostickMode.Double:
                    GetInputInDoubleJostick();
                    break;
            }
        }

        private void GetInputInSingleJostick()
        {
            var forwardAxisValue = inputService.GetAxis(forwardsTrackInputId);
            var sidewayAxisValue = inputService.GetAxis(sidewaysTrackInputId);

            // With thresholds of ±0.5 only a firm stick movement counts; values between them, ±0.5
            // included, give 0.
            int stepForwardAxisValue = step(forwardAxisValue, -.5f, .5f);
            int stepSidewayAxisValue = step(sidewayAxisValue, -.5f, .5f);

            int trackLeftSpeed = 0, trackRightSpeed = 0;

            //Legacy aproach using if-structure to create the differentials
            //MOVING FORWARD
            if (stepForwardAxisValue > 0)
            {
                // Moving forward with a sideways push stops the inner track: forward 0.8 and
                // sideways 0.6 give left 1 and right 0.
                if (stepSidewayAxisValue > 0) //RIGHT
                {
                    trackLeftSpeed = 1;
                    trackRightSpeed = 0;
                }
                else if (stepSidewayAxisValue < 0)
                {
                    trackLeftSpeed = 0;            //LEFT
                    trackRightSpeed = 1;
                }
                else
                {
                    trackLeftSpeed = 1;     //STRAIGHT
                    trackRightSpeed = 1;
                }
            }
            else if (stepForwardAxisValue < 0) //MOVING BACKWARDS
            {
                // In reverse the stopped side is the opposite of the forward case, so pushing
                // right gives left 0 and right -1.
                if (stepSidewayAxisValue > 0) //RIGHT
                {
                    trackLeftSpeed = 0;
                    trackRightSpeed = -1;
                }
                else if (stepSidewayAxisValue < 0) //LEFT
                {
                    trackLeftSpeed = -1;
                    trackRightSpeed = 0;
                }
                else
                {
                    trackLeftSpeed = -1;      //STRAIGHT
                    trackRightSpeed = -1;
                }
            }
            else
            {
                // With no forward input, sideways input turns the tracks in opposite directions to
                // turn on the spot; a centred stick leaves both at 0.
                if (stepSidewayAxisValue > 0)   //RIGHT
                {
                    trackLeftSpeed = 1;
                    trackRightSpeed = -1;
                }
                else if (stepSidewayAxisValue < 0)  //Left
                {
                    trackLeftSpeed = -1;
                    trackRightSpeed = 1;
                }
            }

            component.SetLeftTrackInput(trackLeftSpeed);
            component.SetRightTrackInput(trackRightSpeed);
        }

        private void GetInputInDoubleJostick()
        {
            var leftAxisValue = inputService.GetAxis(leftTrackInputId);
            var rightAxisValue = inputService.GetAxis(rightTrackInputId);

            // A ±0.1 dead zone per axis, so 0.05 gives 0 and -0.3 gives -1.
            int leftStepValue = step(leftAxisValue, -.1f, .1f);
            int rightStepValue = step(rightAxisValue, -.1f, .1f);

            component.SetLeftTrackInput(leftStepValue);
            component.SetRightTrackInput(rightStepValue);
        }

        //Function to determine tracks speed (-1, 0 or 1)
        private int step(float value, float minThreshold, float maxThreshold)
        {
            // Comparisons are strict, so a value equal to either threshold returns 0.
            if (value > maxThreshold)
                return 1;
            if (value < minThreshold)
                return -1;

            return 0;
        }
    }
}
