/*
 * Implements IAids with flags that have private setters never assigned in the class, so every
 * query reports false. Every setter and toggle throws NotImplementedException, so callers may read
 * state but must not change it.
 */
using System;
using VehiclePhysics;

namespace VehicleDynamics {
    public class FakeAids : IAids {
        public bool IsAbsActive { get; private set; }
        public bool IsAbsEnabled { get; private set; }
        public bool IsAbsEngaged { get; private set; }

        /// <summary>
        /// Throws, like every other setter and toggle here, so no aid can be switched through this
        /// class.
        /// </summary>
        public void SetAbsActive(bool active) {
            throw new NotImplementedException();
        }

        public void SetAbsEnabled(bool enabled) {
            throw new NotImplementedException();
        }

        public bool ToggleAbs() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Never assigned, so the differential lock always reads as released.
        /// </summary>
        public bool IsDifferentialLockActive { get; private set; }

        public void SetDifferentialLockActive(bool active) {
            throw new NotImplementedException();
        }

        public bool ToggleDifferentialLock() {
            throw new NotImplementedException();
        }

        public bool IsEspActive { get; private set; }
        public bool IsEspEnabled { get; private set; }
        public bool IsEspEngaged { get; private set; }

        public void SetEspActive(bool active) {
            throw new NotImplementedException();
        }

        public void SetEspEnabled(bool enabled) {
            throw new NotImplementedException();
        }

        public bool ToggleEsp() {
            throw new NotImplementedException();
        }

        public bool IsAsrActive { get; private set; }
        public bool IsAsrEnabled { get; private set; }
        public bool IsAsrEngaged { get; private set; }

        public void SetAsrActive(bool active) {
            throw new NotImplementedException();
        }

        public void SetAsrEnabled(bool enabled) {
            throw new NotImplementedException();
        }

        public bool ToggleAsr() {
            throw new NotImplementedException();
        }
    }
}
