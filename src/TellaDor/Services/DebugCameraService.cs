using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// Camera service of the debug install: the main logic camera of the simulator's camera service, but free (moved by
    /// the camera input) and looking at the user vehicle where the driving camera would be set.
    /// </summary>
    public class DebugCameraService : AWSCameraService
    {
        public override void SetDrivingBehaviour()
        {
            ChangeBehaviour(CAMERA_BEHAVIOUR.FREE, VehicleRoot(PIVOT_SOURCE.LOCAL), null);
        }
    }
}
