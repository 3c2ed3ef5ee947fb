/*
 * Maps IAids onto a two-wheel controller: the ABS members drive antiLock, and the ASR members
 * drive tractionControl through the TCS bus id. The ESP and differential-lock queries always
 * return false, and SetVehiclePhysics must run before any aid member is used.
 */
using VehiclePhysics;

namespace VehicleDynamics {
    public class MotorcycleAidsController : IVehiclePhysicsReliant, IAids {
        private Aid abs;
        private Aid tcs;
        private VPTwoWheelController vehicleController;

        public bool IsEspEnabled => false;
        public bool IsAbsActive => abs.IsActive;
        public bool IsAbsEnabled => abs.Enabled;
        public bool IsAbsEngaged => abs.IsEngaged;
        public void SetAbsActive(bool active) => abs.SetActive(active);
        public void SetAbsEnabled(bool enabled) => abs.Enabled = enabled;
        public bool ToggleAbs() => abs.Toggle();

        public bool IsAsrActive => tcs.IsActive;
        public bool IsAsrEngaged => tcs.IsEngaged;
        public void SetAsrActive(bool active) => tcs.SetActive(active);
        public void SetAsrEnabled(bool enabled) => tcs.Enabled = enabled;
        public bool ToggleAsr() => tcs.Toggle();


        /// <summary>
        /// Reports the traction-control wrapper, matching the other ASR members.
        /// </summary>
        public bool IsAsrEnabled => tcs.Enabled;

        public void SetVehiclePhysics(VehicleBase v) {
            this.vehicleController = (VPTwoWheelController) v;
            // Throws InvalidCastException when the vehicle is not a VPVehicleController of the
            // two-wheel kind, leaving both wrappers unset.
            this.abs = new Aid(vehicleController, Busid.AbsEngaged, b => vehicleController.antiLock.enabled = b,
                () => vehicleController.antiLock.enabled);
            tcs = new Aid(vehicleController, Busid.TcsEngaged, b => vehicleController.tractionControl.enabled = b,
                () => vehicleController.tractionControl.enabled);
        }

        public bool IsDifferentialLockActive => false;
        /// <summary>
        /// Throws, whereas the toggle below returns false without changing anything.
        /// </summary>
        public void SetDifferentialLockActive(bool activated) => throw new System.NotImplementedException();
        public bool ToggleDifferentialLock() => false;
        public bool IsEspActive => false;
        public bool IsEspEngaged => false;
        // A motorcycle has no ESP: the configuration parser's setting of it changes nothing.
        public void SetEspActive(bool active) { }
        public void SetEspEnabled(bool enabled) { }
        /// <summary>
        /// Throws, unlike the ESP setters above, which do nothing.
        /// </summary>
        public bool ToggleEsp() => throw new System.NotImplementedException();
    }
}
