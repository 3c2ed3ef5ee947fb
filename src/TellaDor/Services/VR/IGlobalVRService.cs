using UnityEngine;

namespace TellaDor.Services.VR
{
    /// <summary>
    /// Global virtual reality state: whether the simulator runs in VR, and the calibrated placement of
    /// the cockpit pieces that the driver touches.
    /// </summary>
    public interface IGlobalVRService : IGlobalService
    {
        bool IsVR();

        /// <summary>
        /// Local position of a calibrated piece, or (5000, 5000, 5000) when it has no calibration.
        /// </summary>
        Vector3 GetCalibratedPosition(CalibrableObject.CalibrablePiece piece);

        /// <summary>
        /// Local rotation (Euler angles) of a calibrated piece, or (5000, 5000, 5000) when it has no calibration.
        /// </summary>
        Vector3 GetCalibratedRotation(CalibrableObject.CalibrablePiece piece);
    }
}
