/*
 * Drives a VehiclePhysics Gearbox by reading and writing the vehicle data bus. It writes the
 * manual gear (channel 0, id 5), the automatic mode (0, 6) and sequential shifts (0, 7). It reads
 * the current gear (1, 12), the automatic mode (1, 13) and the shifting flag (1, 14). A sequential
 * shift requested in D starts a temporary sequential mode: a coroutine sets mode 0, shifts, and
 * switches back to D after secuencialTimeFromAutomaticMode seconds. A second coroutine ends that
 * mode early once the read mode leaves M. SetVehiclePhysics must run before any other call, and
 * ResolveDependencies must run before anything that starts coroutines.
 */
using System.Collections.Generic;
using UnityEngine;
using VehiclePhysics;
using TellaDor.Services;

namespace VehicleDynamics
{
    [System.Serializable]
    public class GearboxController : IGearbox, IVehiclePhysicsReliant, IInternalObjectReliant
    {
        #region EXPOSE_ATTRIBUTES
        public bool IsBlocked { get { return isBlocked; } }
        public int ForwardGearCount { get; private set; }
        public int ReverseGearCount { get; private set; }
        public bool IsTemporalMode { get { return activeSecuencialModeTemporarily; } }
        public bool AutomaticGearUpRequiresThrottle
        {
            get { return gearbox.settings.automaticGearUpRequiresThrottle; }
            set { gearbox.settings.automaticGearUpRequiresThrottle = value; }
        }
        #endregion
        
        #region SERIALIZABLE_ATTRIBUTES
        /// <summary>
        /// ShiftAutomaticMode moves through this array by index and stops at both ends, so the
        /// order sets which mode is next to which.
        /// </summary>
        [SerializeField]
        private Gearbox.AutomaticGear[] automaticModes = new Gearbox.AutomaticGear[]
        {
            Gearbox.AutomaticGear.P, // Park
            Gearbox.AutomaticGear.R, // Reverse
            Gearbox.AutomaticGear.N, // Neutral
            Gearbox.AutomaticGear.D, // Drive
            Gearbox.AutomaticGear.M, // Manual
        };
        [Tooltip("Secods in Drive mode to enable secuential mode. (Only for temporal secuential mode)")]
        public float secuencialTimeFromAutomaticMode = 10;

  
        #endregion

        #region IMPLEMENTATION_ATTRIBUTES
        private VehicleBase vehicle;
        public bool isBlocked;

        private Gearbox             gearbox;
        private ICoroutineService   coroutineService;
        private IEnumerator<float>  gearCoroutine;
        private IEnumerator<float>  auxiliarCoroutine;

        private bool                activeSecuencialModeTemporarily;
        /// <summary>
        /// Kept so that SetHandBrakeParking can restore the gearbox's own setting after lifting it
        /// for a moment.
        /// </summary>
        private bool                defaultParkRequiresStopAndBrakes;
        private bool                isAutoManual = false;
        #endregion

        #region INITIALIZED_METHODS
        public void SetBlocked(bool b)
        {
            isBlocked = b;
        }

        public void ResolveDependencies(ICoroutineService coroutineService)
        {
            this.coroutineService = coroutineService;
        }

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
            this.vehicle = vehiclebase;
            GetInternalObject();

            ForwardGearCount = gearbox.settings.forwardGearRatios.Length;
            ReverseGearCount = gearbox.settings.reverseGearRatios.Length;
        }

        public void GetInternalObject()
        {
            gearbox = (Gearbox) vehicle.GetInternalObject(typeof(Gearbox));
            defaultParkRequiresStopAndBrakes = gearbox.settings.parkRequiresStopAndBrakes;
        }
        #endregion

        #region SET_GEAR_METHODS
        public bool SetManualGear(int gear)
        {
            // Returns false when blocked. It also returns false without writing when the requested
            // gear is already current and no shift is in progress; for example, current gear 3 and
            // request 3 while not shifting writes nothing.
            bool setted = !isBlocked;
            if (setted)
            {
                int gearBefore    = GetData(1, 12);
                bool isShifting   = GetData(1, 14) == 1;
                setted = gearBefore != gear || isShifting;
                if (setted)
                    SetData(0, 5, gear);
            }
            return setted;
        }
        public void ShiftManualGear(int shift)
        {
            if(isBlocked)
                return;
                    
            SetGearShift(shift);
        }
        public void SetAutomaticMode(int mode)
        {
            if (isBlocked)
                return;
            
            // D requests are rejected while the temporary or auto-manual sequential mode is
            // active. Callers that return to D on purpose clear those flags first, as
            // ActiveSecuencialModeFromAutomatic and SetAutoManualButton do.
            if (activeSecuencialModeTemporarily && mode == (int) Gearbox.AutomaticGear.D ||
                isAutoManual && mode == (int)Gearbox.AutomaticGear.D)
                return;
            
            SetData(0, 6, mode);
        }
        public void SetHandBrakeParking(int mode)
        {
            if (isBlocked == false)
            {
                // The park check is turned off so the mode write is not held back by stop and
                // brake conditions. The coroutine restores it after two frames; coroutineService
                // is used here without a null check, so it must already be set.
                gearbox.settings.parkRequiresStopAndBrakes = false;
                SetData(0, 6, mode);
                coroutineService.StartCoroutine(this, SetParkRequiresStopAndBrakes());
            }
        }

        IEnumerator<float> SetParkRequiresStopAndBrakes()
        {
            yield return CoroutineUtils.WaitForTheNextFrame();
            yield return CoroutineUtils.WaitForTheNextFrame();
            gearbox.settings.parkRequiresStopAndBrakes = defaultParkRequiresStopAndBrakes;
        }
  
        /// <summary>
        /// The temporary mode is stopped first so the D guard in SetAutomaticMode does not reject
        /// the move. With the default list, N (index 2) shifted by +1 gives D, and D shifted by +5
        /// clamps to index 4, M. If the current mode is not in the list, nothing changes.
        /// </summary>
        public void ShiftAutomaticMode(int shift)
        {
            int automaticGearCount = automaticModes.Length;

            Gearbox.AutomaticGear automaticGear = (Gearbox.AutomaticGear) GetData(1, 13);

            if(activeSecuencialModeTemporarily)
            {
                coroutineService.StopCoroutine(this, gearCoroutine);
                activeSecuencialModeTemporarily = false;
            }

            for (int i = 0; i < automaticGearCount; i++)
            {
                if(automaticModes[i] == automaticGear)
                {
                    int index = i + shift;
                    index = Mathf.Clamp(index, 0, automaticGearCount - 1);
                    SetAutomaticMode((int) automaticModes[index]);
                    return;
                }
            }
        }
        public void ShiftSecuencialGear(int shift)
        {
            if (isBlocked == true)
                return;

            Gearbox.AutomaticGear automaticGear = (Gearbox.AutomaticGear) GetData(1, 13);

            // A shift in D starts the temporary mode; in any other nonzero mode the request is
            // dropped.
            if ((int) automaticGear != 0)
            {
                if (automaticGear == Gearbox.AutomaticGear.D)
                    gearCoroutine = coroutineService.StartCoroutine(this, ActiveSecuencialModeFromAutomatic(shift));
            }
            else
            {
                if (activeSecuencialModeTemporarily)
                {
                    // Restarting the coroutine while the temporary mode is running resets its
                    // timer, so each shift extends the mode.
                    coroutineService.StopCoroutine(this, gearCoroutine);
                    gearCoroutine = coroutineService.StartCoroutine(this, ActiveSecuencialModeFromAutomatic(shift));
                }
                else
                {
                    SetGearShift(shift);
                }
            }
        }

        // If the first gear shift is in automatic mode, the temporary secuential mode appears.
        IEnumerator<float> ActiveSecuencialModeFromAutomatic(int shift)
        {
            activeSecuencialModeTemporarily = true;

            // Setting mode value 0 first, before the shift, lets the sequential shift written next
            // take effect.
            SetAutomaticMode(0); // For unlock the gear
            SetGearShift(shift);

            // A watcher runs alongside the timer so the temporary mode can end before the timer
            // does.
            auxiliarCoroutine = coroutineService.StartCoroutine(this, IsTemporalModeEnabled());

            yield return CoroutineUtils.WaitForSeconds(secuencialTimeFromAutomaticMode);

            coroutineService.StopCoroutine(this, auxiliarCoroutine);
            // The flag is cleared before requesting D, otherwise SetAutomaticMode would reject the
            // request.
            activeSecuencialModeTemporarily = false;
            
            SetAutomaticMode((int)Gearbox.AutomaticGear.D); // Return to Drive gear
        }

        IEnumerator<float> IsTemporalModeEnabled()
        {
            // Waits one frame so the mode just written can appear on the bus before it is checked.
            yield return CoroutineUtils.WaitForTheNextFrame();

            var automaticState = (Gearbox.AutomaticGear)GetData(1, 13);
            while (automaticState == Gearbox.AutomaticGear.M)
            {
                yield return CoroutineUtils.WaitForTheNextFrame();
                automaticState = (Gearbox.AutomaticGear)GetData(1, 13);
            }

            activeSecuencialModeTemporarily = false;

            // Stops every coroutine owned by this object, including the timer, so leaving M early
            // also cancels the timed return to D.
            coroutineService?.StopAllCoroutines(this);
        }

        public void SetAutoManualButton()
        {
            if (isBlocked == true)
                return;

            Gearbox.AutomaticGear automaticGear = (Gearbox.AutomaticGear)GetData(1, 13);
            // Toggles the mode. At mode value 0 it leaves sequential mode and requests D;
            // otherwise it sets isAutoManual and requests M.
            if((int)automaticGear == 0)
            {
                // Return to D
                if (activeSecuencialModeTemporarily)
                {
                    coroutineService?.StopCoroutine(this, gearCoroutine);
                    coroutineService?.StopCoroutine(this, auxiliarCoroutine);
                    activeSecuencialModeTemporarily = false;
                }

                // Cleared before the D request so SetAutomaticMode's auto-manual guard lets it
                // through.
                isAutoManual = false;
                SetAutomaticMode((int)Gearbox.AutomaticGear.D);
            }
            else
            {
                // Active the secuential
                isAutoManual = true;
                SetAutomaticMode((int)Gearbox.AutomaticGear.M);
            }
            
        }

        private void SetGearShift(int shift)
        {
            // Only single steps are sent; a shift of 2 becomes 1 and -3 becomes -1.
            shift = Mathf.Clamp(shift, -1, 1);
            SetData(0, 7, shift);
        }
        #endregion

        #region GET_GEAR_METHODS
        public bool IsManual()
        {
            return Type() == GearboxType.Manual;
        }

        public bool IsAutomatic()
        {
            return !IsManual();
        }

        public int Gear()
        {
            return GetData(1, 12);
        }

        public bool IsShifting()
        {
            return Utils.IsGearboxShifting(vehicle);
        }

        public GearboxType Type()
        {
            return gearbox.settings.type.ToGearboxType();
        }

        public GearboxAutomaticGear GetAutomaticMode()
        {
            return ((Gearbox.AutomaticGear)GetData(1, 13)).ToAutomaticGear();
        }
        #endregion

        #region IMPLEMENTATION_METHODS
        private int GetData(int channel, int id)
        {
            return vehicle.data.Get(channel, id);
        }
        private void SetData(int channel, int id, int value)
        {
            vehicle.data.Set(channel, id, value);
        }
        /// <summary>
        /// Stops any coroutines still registered for this object when it is garbage-collected.
        /// </summary>
        ~GearboxController()
        {
            coroutineService?.StopAllCoroutines(this);
        }
        #endregion
    }
}
