/*
 * Adapts a serialized GearboxController to the IGearbox interface used by the component model.
 * During the container's passes, it fetches a VehicleBase from whichever component exposes one and
 * hands it to the controller. Every other member passes straight through to the controller.
 */
using System;
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.ComponentBasedModel
{
    public class Gearbox : BaseVehicleComponent, IGearbox
    {
        [SerializeField] private GearboxController gearboxController;

        private VehiclePhysics.VehicleBase vehicle;

        /// <summary>
        /// Gets null if no component in the container exposes a VehicleBase; the value is passed on
        /// unchanged.
        /// </summary>
        public override void InjectDependencies(IContainer container) =>
            vehicle = container.GetVehicleComponent<VehicleBase>();

        /// <summary>
        /// Runs after every component's InjectDependencies, so vehicle is final here.
        /// </summary>
        public override void InitWithDependencies() => gearboxController.SetVehiclePhysics(vehicle);

        public bool IsManual() => gearboxController.IsManual();

        public bool IsAutomatic() => gearboxController.IsAutomatic();

        public int Gear() => gearboxController.Gear();
        /// <summary>
        /// Reads the controller's field directly, while SetBlocked goes through the controller's
        /// method.
        /// </summary>
        public bool IsBlocked => gearboxController.isBlocked;

        public int ForwardGearCount => gearboxController.ForwardGearCount;

        public int ReverseGearCount => gearboxController.ReverseGearCount;

        public bool SetManualGear(int gear) => gearboxController.SetManualGear(gear);

        public void ShiftManualGear(int shift) => gearboxController.ShiftManualGear(shift);

        public void SetAutomaticMode(int mode) => gearboxController.SetAutomaticMode(mode);

        public void ShiftAutomaticMode(int shift) => gearboxController.ShiftAutomaticMode(shift);

        public void ShiftSecuencialGear(int shift) => gearboxController.ShiftSecuencialGear(shift);

        public void SetHandBrakeParking(int mode) => gearboxController.SetHandBrakeParking(mode);

        public void SetBlocked(bool isBlocked) => gearboxController.SetBlocked(isBlocked);

        /// <summary>
        /// The value returned by GetInternalObject is discarded.
        /// </summary>
        public override void RefreshDependencies() => gearboxController.GetInternalObject();

        public bool IsShifting() => gearboxController.IsShifting();

        public GearboxType Type() => gearboxController.Type();

        public GearboxAutomaticGear GetAutomaticMode() => gearboxController.GetAutomaticMode();

        public bool IsTemporalMode => gearboxController.IsTemporalMode;

        public bool AutomaticGearUpRequiresThrottle
        {
            get => gearboxController.AutomaticGearUpRequiresThrottle;
            // Both the getter and the setter use the controller's property, so the two values
            // never differ.
            set => gearboxController.AutomaticGearUpRequiresThrottle = value;
        }

        public void SetAutoManualButton() => gearboxController.SetAutoManualButton();
    }
}
