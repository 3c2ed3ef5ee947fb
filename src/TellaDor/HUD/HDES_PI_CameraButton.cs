/*
 * Configures one camera button: a clone flag, the camera type it targets, the camera it applies
 * on, and whether it shows the student or the instructor camera.
 */
using UnityEngine;
using TellaDor.Services;

namespace TellaDor.HUD
{
    public class HDES_PI_CameraButton : AbstractHComponentDescriptor
    {
        public bool IsCloneButton;
        public CAMERA_TYPES CameraButtonType;
        [Tooltip("True is student external camera. False is instructor external camera")]
        public bool ShowStudentCamera;
        public APPLY_ON_CAMERA ApplyOnCamera;
    }
}
