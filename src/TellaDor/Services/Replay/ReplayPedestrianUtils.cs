/*
 * Holds the animator parameter hashes for speed, angular speed and direction, shared by the
 * pedestrian recorder and player so both address the same parameters.
 */
using UnityEngine;

namespace TellaDor.Services.Replay
{
    public class ReplayPedestrianUtils
    {
        public static int SpeedId = Animator.StringToHash("Speed");
        public static int AngularSpeedId = Animator.StringToHash("AngularSpeed");
        public static int DirectionId = Animator.StringToHash("Direction");
    }
}
