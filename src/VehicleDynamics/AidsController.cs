/*
 * Wraps each driver aid of a four-wheel vehicle controller in an Aid object, which switches the
 * aid through a setter and getter delegate and reads whether it is engaged from the vehicle data
 * bus. AidsController exposes ABS, ESP and ASR through these wrappers, plus a differential lock
 * that swaps the differential type. SetVehiclePhysics must run before any other member, because
 * every Aid and the default differential type are created there. An aid's Enabled flag gates it:
 * SetActive can turn an aid on only while Enabled is true.
 */
using VehiclePhysics;

namespace VehicleDynamics {
    public enum AidState { Off, Active }
    public enum AidType { Abs, EspOrTcs, Asr }
    public class Aid {
        private readonly VehicleBase vehicle;
        private readonly System.Action<bool> setActive;
        private readonly System.Func<bool> getActive;
        /// <summary>
        /// Bus id read on the Vehicle channel to tell whether the aid is intervening right now, as
        /// opposed to merely being switched on.
        /// </summary>
        private readonly int busEngaged;
        public bool Enabled { get; set; }

        public Aid(VehicleBase v, int busEngaged, System.Action<bool> set, System.Func<bool> get) {
            vehicle = v;
            this.busEngaged = busEngaged;
            this.setActive = set;
            this.getActive = get;
        }

        /// <summary>
        /// Engaged means the bus value is nonzero, so any nonzero value counts as engaged.
        /// </summary>
        public bool IsEngaged => vehicle.data.Get(Channel.Vehicle, busEngaged) != 0;
        public bool IsActive => getActive();
        /// <summary>
        /// ANDing with Enabled means a disabled aid can always be switched off but never on; for
        /// example, with Enabled false, SetActive(true) writes false to the controller.
        /// </summary>
        public void SetActive(bool isActive) => setActive(isActive && Enabled);
        /// <summary>
        /// Reads the live controller state, flips it through the Enabled gate and then re-reads it,
        /// so toggling an off, disabled aid returns false.
        /// </summary>
        public bool Toggle() {
            SetActive(!getActive());
            return IsActive;
        }
    }

    public class AidsController : IVehiclePhysicsReliant, IAids {
        private Aid abs;
        private Aid asr;
        private Aid esp;
        private VPVehicleController vehicleController;
        /// <summary>
        /// Differential type captured in SetVehiclePhysics; releasing the lock returns to it rather
        /// than to a fixed type.
        /// </summary>
        private Differential.Type defaultDiferential;

        public bool IsAbsActive => abs.IsActive;
        public bool IsAbsEnabled => abs.Enabled;
        public bool IsEspEnabled => esp.Enabled;
        public bool IsAsrEnabled => asr.Enabled;
        public bool IsAbsEngaged => abs.IsEngaged;
        public void SetAbsActive(bool active) => abs.SetActive(active);
        public void SetAbsEnabled(bool enabled) => abs.Enabled = enabled;
        public bool ToggleAbs() => abs.Toggle();

        public bool IsDifferentialLockActive => vehicleController.differential.type == Differential.Type.Locked;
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
        public bool IsAsrEngaged => asr.IsEngaged;
        public void SetAsrActive(bool active) => asr.SetActive(active);
        public void SetAsrEnabled(bool enabled) => asr.Enabled = enabled;
        public bool ToggleAsr() => asr.Toggle();

        public void SetVehiclePhysics(VehicleBase v) {
            // Throws InvalidCastException when the vehicle is not a VPVehicleController, leaving
            // every aid unset.
            this.vehicleController = (VPVehicleController) v;
            defaultDiferential = vehicleController.differential.type;
            abs = new Aid(vehicleController, Busid.AbsEngaged, b => vehicleController.antiLock.enabled = b, 
                () => vehicleController.antiLock.enabled);
            asr = new Aid(vehicleController, Busid.AsrEngaged, b => vehicleController.antiSpin.enabled = b, 
                () => vehicleController.antiSpin.enabled);
            esp = new Aid(vehicleController, Busid.EspEngaged, b => vehicleController.stabilityControl.enabled = b, 
                () => vehicleController.stabilityControl.enabled);
        }
    }
}
