/*
 * Holds camera selection buttons in two matching sets, suffixed PI and PO. Each set has next
 * student, next instructor, driving and free camera buttons. The PI set also has a clone button,
 * and a separate minimap button stands on its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_GeneralCamera : AbstractHComponentDescriptor
    {
        public Selectable NextStudentCameraPISelectable;
        public Selectable NextInstructorCameraPISelectable;
        public Selectable DrivingCameraPISelectable;
        public Selectable FreeCameraPISelectable;
        public Selectable CloneCameraSelectable;
        
        public Selectable NextStudentCameraPOSelectable;
        public Selectable NextInstructorCameraPOSelectable;
        public Selectable DrivingCameraPOSelectable;
        public Selectable FreeCameraPOSelectable;

        public Selectable MinimapSelectable;
    }
}
