/*
 * Keeps a requested gear on hold until the clutch input reaches clucthAcceptInput, then writes it
 * to the vehicle data bus as the new gear. A pending choice that is not accepted within timeOut
 * seconds is dropped. PreselectGear and PreselectNeutral fill the shared fields preselectedGear,
 * hasPreselectedGear and elapsedTime, and Update consumes them each frame. Every bus access goes
 * through the controller passed to SetVehiclePhysics, so that call must come first; until then
 * Update returns at once.
 */
using VehiclePhysics;
using UnityEngine;

namespace VehicleDynamics
{
    [System.Serializable]
    public class GearPreselector : IGearPreselector, IVehiclePhysicsReliant
    {
        #region EXPOSE_ATTRIBUTES
        /// <summary>
        /// GetClutch divides the raw bus value by 10000, so a reading of 9200 gives 0.92, which
        /// passes the default 0.9.
        /// </summary>
        [Range(0.5f, 0.95f)]
        public float clucthAcceptInput = 0.9f;
        /// <summary>
        /// Seconds counted with Time.deltaTime while a choice is pending and not accepted; reaching
        /// this value clears the choice.
        /// </summary>
        [Range(0, 120)]
        public float timeOut = 10;

        public int PreselectedGear { get { return preselectedGear; } }
        public bool HasPreselectedGear { get { return hasPreselectedGear; } }
        #endregion

        #region PRIVATE_ATTRIBUTES
        private int preselectedGear;
        private bool hasPreselectedGear = false;

        public bool isBlocked;
        public bool isPreselectedGearEnabled;

        private VPVehicleController vehicle;
        private int forwardGearCount;

        private float elapsedTime;
        private int currentGear;
        private int deltaGear;

        /// <summary>
        /// Limits how far the preselected gear can be from the current gear, in either direction.
        /// </summary>
        [Range(1, 6)]
        public int maximumDifference = 4;
        /// <summary>
        /// Delta sizes that CanPreselectReverseGear and CanPreselectFirstGearFromReverse treat as a
        /// request for reverse or for first gear. Both ±1 and ±2 qualify.
        /// </summary>
        private readonly int midGearDelta = 1;
        private readonly int fullGearDelta = 2;
        #endregion

        #region INITIALIZED_METHODS
        public void SetBlocked(bool b)
        {
            isBlocked = b;
        }
        public void SetPreselectedGearEnabled(bool isEnabled)
        {
            isPreselectedGearEnabled = isEnabled;
        }
        #endregion

        #region UPDATE_METHODS
        public void Update()
        {            
            if (IsReady() == false)
                return;

            if (hasPreselectedGear)
            {
                // While the preselector is blocked, an accepted clutch still does not apply the
                // gear, and the timeout keeps running.
                if(HasAcceptedPreselectedGear() && isBlocked == false)
                    SetGear();
                else
                    UpdateTime();
            }
        }

        private bool HasAcceptedPreselectedGear()
        {
            return GetClutch() >= clucthAcceptInput;
        }
        #endregion

        #region SET_GEAR_METHODS
        private void SetGear()
        {
            vehicle.data.bus[0][5] = preselectedGear;
            // Clearing the choice right after the write means each preselection is applied only
            // once.
            ResetPreseletedGear();
        }
        private void UpdateTime()
        {
            elapsedTime += Time.deltaTime;

            if (elapsedTime >= timeOut)
                ResetPreseletedGear();
        }
        public void ResetPreseletedGear()
        {
            preselectedGear = 0;
            hasPreselectedGear = false;
            elapsedTime = 0;
        }
        #endregion

        #region PRESELECT_METHODS
        public void PreselectNeutral()
        {
            if (CanPreselectNeutral())
            {
                currentGear = GetGear();
                deltaGear = 0;

                preselectedGear = 0;
                elapsedTime = 0;
                hasPreselectedGear = true;
            }
        }
        public void PreselectGear(int delta)
        {
            // Requests made while the gearbox reports shifting are ignored, and the pending state
            // is left unchanged.
            if (IsGearboxShifting())
                return;

            currentGear = GetGear();

            // From neutral, a gear can only be preselected when preselection is enabled.
            if (currentGear == 0 && isPreselectedGearEnabled == false)
                return;

            deltaGear = delta;

            CalculateNewPreselectedGear();
            // The timeout restarts on every accepted request, even one that ends with no gear
            // pending.
            elapsedTime = 0;
        }

        private void CalculateNewPreselectedGear()
        {
            if (CanPreselectReverseGear())
            {
                preselectedGear = -1;
                hasPreselectedGear = true;
                return;
            }

            if (CanPreselectFirstGearFromReverse())
            {
                preselectedGear = 1;
                hasPreselectedGear = true;
                return;
            }

            // Once the reverse and first-gear cases are ruled out, nothing is chosen while in
            // reverse unless preselection is enabled.
            if (currentGear < 0 && isPreselectedGearEnabled == false)
                return;

            // Adds up repeated presses. With current gear 2, gear 3 already pending and delta +1,
            // newGear is 2 + 1 + 1 = 4.
            int preselectedGearDelta = hasPreselectedGear ? preselectedGear - currentGear : 0;

            int newGear = currentGear + deltaGear + preselectedGearDelta;

            // Zero or negative results are ignored and any existing choice is kept; reverse can
            // only be reached through CanPreselectReverseGear.
            if (newGear <= 0)
                return;

            int minGear = Mathf.Max(1, currentGear - maximumDifference);
            int maxGear = Mathf.Min(forwardGearCount, currentGear + maximumDifference);

            // With maximumDifference 4, current gear 2 and five forward gears, the range is [1,
            // 5], so a newGear of 7 becomes 5.
            preselectedGear = Mathf.Clamp(newGear, minGear, maxGear);

            if (preselectedGear != currentGear)
            {
                hasPreselectedGear = true;
                return;

            }
            // A result equal to the current gear is not a change, so any pending choice is
            // cleared.
            ResetPreseletedGear();
        }

        private bool CanPreselectReverseGear()
        {
            bool isReverseDelta = deltaGear == -fullGearDelta || deltaGear == -midGearDelta;
            // Reverse from neutral also requires a brake to be pressed and the vehicle to be
            // stopped, as those helpers read them.
            bool isLastParkingDetection = currentGear == 0 && isReverseDelta && IsAnyBrake() && IsStopped();

            return (currentGear == 1 && isReverseDelta || isLastParkingDetection) && isPreselectedGearEnabled;
        }
        private bool CanPreselectFirstGearFromReverse()
        {
            bool isFirstGearDelta = deltaGear == fullGearDelta || deltaGear == midGearDelta;
            return currentGear < 0 && isFirstGearDelta && isPreselectedGearEnabled;
        }
        private bool CanPreselectNeutral()
        {
            return IsStopped() && IsAnyBrake();
        }
        #endregion

        #region CHANNEL_DATA_GETTERS
        public int GetGear()
        {
            return vehicle.data.bus[1][12];
        }

        public bool IsGearboxShifting()
        {
            return vehicle.data.bus[1][14] == 1;
        }

        private float GetClutch()
        {
            return vehicle.data.bus[0][4] / 10000f;
        }

        private bool IsAnyBrake()
        {
            // Raw brake and handbrake values above 1000 count as pressed.
            bool throttleBrakeIsPressed = vehicle.data.bus[0][2] > 1000;
            bool handBrakeIsPressed = vehicle.data.bus[0][3] > 1000;
            return throttleBrakeIsPressed || handBrakeIsPressed;
        }

        private bool IsStopped()
        {
            // A value below 1 in channel 1, id 0 counts as stopped.
            return vehicle.data.bus[1][0] < 1;
        }
        #endregion

        private bool IsReady()
        {
            return vehicle != null;
        }

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            this.vehicle = (VPVehicleController)vehiclebase;
            // The cast throws unless the vehicle is a VPVehicleController. The forward gear count
            // set here caps the clamp in CalculateNewPreselectedGear.
            this.forwardGearCount = vehicle.gearbox.forwardGearRatios.Length;
        }
    }
}
