/*
 * Makes a VehiclePhysics Gearbox behave as a continuously variable transmission by cutting it down
 * to one forward gear and rewriting that gear's ratio on every update. SetVehiclePhysics caches
 * four things: the gearbox, a wheel radius, the engine's maximum-power speed and the combined
 * transmission ratio. Update then picks the ratio that would hold the engine at that speed for the
 * current vehicle speed. The IGearbox query members return fixed one-gear manual values, and the
 * shift and set members do nothing.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    [System.Serializable]
    public class CVT : IGearbox, IVehiclePhysicsReliant, IInternalObjectReliant
    {
        #region EXPOSE_VARIABLES
        /// <summary>
        /// Used as the ratio below minSpeed and as the upper clamp; it is also the single gear's
        /// starting ratio.
        /// </summary>
        [SerializeField]
        private float maxRatio;
        /// <summary>
        /// Below this vehicle speed the ratio formula is skipped, which also keeps its division
        /// away from zero speed.
        /// </summary>
        [SerializeField]
        private float minSpeed = 5;
        [SerializeField]
        private float minRatio;
        #endregion

        #region PRIVATE_VARIABLES
        private VehicleBase vehicle;
        private Gearbox gearbox;

        private float wheelRadius;
        private float maxPowerEngineSpeed;
        private float differential;
        #endregion

        #region INIT
        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            // The vehicle has to be stored first, because every following step reads it.
            this.vehicle = vehiclebase;
            GetGearboxAndConfigure();
            GetWheelRadius();
            GetMaxPowerEngineSpeed();
            GetDifferential();
        }

        public void GetInternalObject()
        {
            GetGearboxAndConfigure();
        }

        void GetGearboxAndConfigure()
        {
            gearbox = (Gearbox) vehicle.GetInternalObject(typeof(Gearbox));
            // Replaces the whole forward ratio table with one entry. Update writes into index 0 of
            // this array, so Update must not run before this call.
            gearbox.settings.forwardGearRatios = new float[] { maxRatio };
            // Writes gear 1 to channel 0, id 5, the same slot that GearboxController.SetManualGear
            // and GearPreselector write a requested gear to.
            vehicle.data.Set(0, 5, 1);
        }
    
        void GetDifferential()
        {
            // The cast throws InvalidCastException unless the vehicle is a VPTwoWheelController.
            VPTwoWheelController vp = (VPTwoWheelController) vehicle;
            differential = vp.primaryTransmissionRatio * vp.finalTransmissionRatio;
        }

        void GetMaxPowerEngineSpeed()
        {
            VehiclePhysics.Engine.EngineSpecs espec = new VehiclePhysics.Engine.EngineSpecs();
            (vehicle.GetInternalObject(typeof(VehiclePhysics.Engine)) as VehiclePhysics.Engine).GetEngineSpecifications(ref espec, -1f);
            // Converts rpm to rad/s: 6000 rpm × π/30 ≈ 628.3.
            maxPowerEngineSpeed = espec.maxPowerRpm * (Mathf.PI / 30.0f);
        }

        void GetWheelRadius()
        {
            int frontWheelIndex = vehicle.GetWheelIndex(1, VehicleBase.WheelPos.Default);
            wheelRadius = vehicle.GetWheelRadius(frontWheelIndex);
        }
        #endregion

        #region UPDATE
        public void Update()
        {
            float ratio = GetRatio();
            // Overwrites the entry created in GetGearboxAndConfigure. GetInternalObject rebuilds
            // that array with maxRatio, and the next Update replaces it again.
            gearbox.settings.forwardGearRatios[0] = ratio;
        }

        private float GetRatio()
        {
            float currentSpeed = vehicle.speed;
            if (currentSpeed < minSpeed)
                return maxRatio;
         
            // Rearranges engine speed = speed / wheelRadius × ratio × differential to find the
            // ratio that puts the engine at maxPowerEngineSpeed. For example, radius 0.3, 628.3
            // rad/s, speed 20 and differential 4 give 0.3 × 628.3 / 80 ≈ 2.36, which is then
            // clamped into [minRatio, maxRatio].
            return Mathf.Clamp(wheelRadius*maxPowerEngineSpeed/ (currentSpeed * differential), minRatio, maxRatio);
        }
        #endregion

        #region GET_GEARS_METHODS
        public bool IsManual()
        {
            return true;
        }

        public bool IsAutomatic()
        {
            return false;
        }

        public int Gear()
        {
            return 1;
        }

        public bool IsShifting()
        {
            return true;
        }

        public GearboxType Type()
        {
           return GearboxType.Manual;
        }

        public GearboxAutomaticGear GetAutomaticMode()
        {
            return GearboxAutomaticGear.M;
        }
        #endregion

        public bool IsBlocked { get { return false; } }
        public int ForwardGearCount { get { return 1; } }
        public int ReverseGearCount { get { return 0; } }
        public bool IsTemporalMode { get { return false; } }
        public bool AutomaticGearUpRequiresThrottle { get; set; }

        #region METHODS_NOT_IMPLEMENTED
        public bool SetManualGear(int gear) { return false; }

        public void ShiftManualGear(int shift) { }

        public void SetAutomaticMode(int mode) { }

        public void ShiftAutomaticMode(int shift) { }

        public void ShiftSecuencialGear(int shift) { }

        public void SetHandBrakeParking(int mode) { }

        public void SetBlocked(bool isBlocked) { }
        #endregion

        public void SetAutoManualButton()
        {
           
        }
    }
}
