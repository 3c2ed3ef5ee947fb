/*
 * Exposes the same ABS, ESP, ASR and differential-lock controls as the four-wheel controller, with
 * a fourth Aid for traction control held in step with ASR. ASR calls also drive tractionControl,
 * and ASR reads as engaged when either system intervenes. SetVehiclePhysics must run first, since
 * it creates all four wrappers and captures the default differential.
 */
using VehiclePhysics;

namespace VehicleDynamics {
    public class PickupAidsController : IVehiclePhysicsReliant, IAids {
        private Aid abs;
        private Aid asr;
        private Aid esp;
        private VPVehicleController vehicleController;
        private Differential.Type defaultDiferential;
        private Aid tcs;

        public bool IsAbsActive => abs.IsActive;
        public bool IsAbsEnabled => abs.Enabled;
        public bool IsEspEnabled => esp.Enabled;
        public bool IsAsrEnabled => asr.Enabled;
        /// <summary>
        /// Has no setter of its own; SetAsrEnabled sets it together with ASR.
        /// </summary>
        public bool IsTcsEnabled => tcs.Enabled;
        public bool IsAbsEngaged => abs.IsEngaged;
        public void SetAbsActive(bool active) => abs.SetActive(active);
        public void SetAbsEnabled(bool enabled) => abs.Enabled = enabled;
        public bool ToggleAbs() => abs.Toggle();

        public bool IsDifferentialLockActive => vehicleController.differential.type == Differential.Type.Locked;
        /// <summary>
        /// Releasing the lock restores the differential type captured in SetVehiclePhysics.
        /// </summary>
        public void SetDifferentialLockActive(bool activated) => vehicleController.differential.type = activated ? Differential.Type.Locked : defaultDiferential;
        public bool ToggleDifferentialLock() {
            this.SetDifferentialLockActive(!IsDifferentialLockActive);
            return IsDifferentialLockActive;
        }
        
        public bool IsEspActive => esp.IsActive;
        public bool IsEspEngaged => esp.IsEngaged;
        public void SetEspActive(bool active) => esp.SetActive(active);
        public void SetEspEnabled(bool enabled) => esp.Enabled = enabled;
        public bool ToggleEsp() => esp.Toggle();

        public bool IsAsrActive => asr.IsActive;
        /// <summary>
        /// True when either antiSpin or tractionControl is intervening.
        /// </summary>
        public bool IsAsrEngaged => asr.IsEngaged || tcs.IsEngaged;
        /// <summary>
        /// Both aids receive the request, but each is still gated by its own Enabled flag.
        /// </summary>
        public void SetAsrActive(bool active) {
            asr.SetActive(active);
            tcs.SetActive(active);
        }

        public void SetAsrEnabled(bool enabled) {
            asr.Enabled = enabled;
            tcs.Enabled = enabled;
        }

        public bool ToggleAsr() {
            // Only ASR is flipped; traction control then copies ASR's result, so a mismatch
            // between the two is corrected. If ASR is disabled, the result is false and traction
            // control is also switched off.
            bool active = asr.Toggle();
            tcs.SetActive(active);
            return active;
        }

        public void SetVehiclePhysics(VehicleBase v) {
            this.vehicleController = (VPVehicleController) v;
            defaultDiferential = vehicleController.differential.type;
            abs = new Aid(vehicleController, Busid.AbsEngaged, b => vehicleController.antiLock.enabled = b, 
                () => vehicleController.antiLock.enabled);
            asr = new Aid(vehicleController, Busid.AsrEngaged, b => vehicleController.antiSpin.enabled = b, 
                () => vehicleController.antiSpin.enabled);
            esp = new Aid(vehicleController, Busid.EspEngaged, b => vehicleController.stabilityControl.enabled = b, 
                () => vehicleController.stabilityControl.enabled);
            tcs = new Aid(vehicleController, Busid.TcsEngaged, b => vehicleController.tractionControl.enabled = b,
                () => vehicleController.tractionControl.enabled);
        }
    }
}
