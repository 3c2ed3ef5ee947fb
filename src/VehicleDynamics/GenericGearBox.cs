/*
 * A simple gearbox whose state is an index into a configurable list of automatic modes. When
 * isAutomatic is true, Gear maps the selected mode to a gear: P and N give 0, D and L give 1, R
 * gives -1, and any other mode gives 0. In manual configuration Gear always returns 0, and the
 * manual and sequential members do nothing. The mode changes only through the enum overload of
 * SetAutomaticMode or through ShiftAutomaticMode, and both are ignored while blocked.
 */
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public class GenericGearBox : BaseVehicleComponent, IGearboxExtended
    {
        public bool isAutomatic = true;
        [SerializeField]
        private int automaticGearsIndex;
        [SerializeField]
        private List<GearboxAutomaticGear> automaticGears;
        [SerializeField]
        private int m_forwardGearCount;
        [SerializeField]
        private int m_reverseGearCount;

        public bool IsBlocked
        {
           get { return _isBlocked; }
        }

        public int ForwardGearCount
        {
            get
            {
                return m_forwardGearCount;
            }
            set { m_forwardGearCount = value; }
        }

        public int ReverseGearCount
        {
            get
            {
                return m_reverseGearCount;
            }
            set { m_reverseGearCount = value; }
        }

        public int Gear()
        {
            // Stays 0 in manual configuration and for any mode that none of the branches below
            // covers.
            int gear = 0;
            if (isAutomatic)
            {
                if (automaticGears[automaticGearsIndex] == GearboxAutomaticGear.P ||
                    automaticGears[automaticGearsIndex] == GearboxAutomaticGear.N)
                {
                    gear = 0;
                }

                else if (automaticGears[automaticGearsIndex] == GearboxAutomaticGear.D ||
                         automaticGears[automaticGearsIndex] == GearboxAutomaticGear.L)
                {
                    gear = 1;
                }

                else if (automaticGears[automaticGearsIndex] == GearboxAutomaticGear.R)
                {
                    gear = -1;
                }
            }
            return gear;
        }

        public GearboxAutomaticGear GetAutomaticMode()
        {
            return automaticGears[automaticGearsIndex];
        }

        public bool IsAutomatic()
        {
            return isAutomatic;
        }

        public bool IsManual()
        {
            return !isAutomatic;
        }

        public bool IsShifting()
        {
            return false;
        }

        public bool IsTemporalMode { get { return false; } }
        public bool AutomaticGearUpRequiresThrottle { get; set; }

        /// <summary>
        /// The integer overload ignores its argument; only the enum overload changes the mode.
        /// </summary>
        public void SetAutomaticMode(int mode)
        {
        }
        public void SetAutomaticMode(GearboxAutomaticGear _mode)
        {
            if (_isBlocked)
                return;
            
            // Selects the first matching entry. A mode that is not in the list leaves the
            // selection unchanged.
            int index = automaticGears.IndexOf(_mode);
            if (index >= 0)
                automaticGearsIndex = index;
        }

        public void ShiftSecuencialGear(int shift)
        {
           
        }

        void IGearbox.SetHandBrakeParking(int mode)
        {
        }

        bool _isBlocked;
        public void SetBlocked(bool isBlocked)
        {
            _isBlocked = isBlocked;
        }

        public bool SetManualGear(int gear)
        {
            return false;
        }

        public void ShiftAutomaticMode(int shift)
        {
            if (_isBlocked)
                return;
            
            // The index is clamped into the list; with four modes at index 3, a shift of +2 gives
            // 5, which becomes 3.
            automaticGearsIndex += shift;
            if (automaticGearsIndex < 0)
                automaticGearsIndex = 0;

            if (automaticGearsIndex > (automaticGears.Count - 1))
                automaticGearsIndex = (automaticGears.Count - 1);
        }

        public void ShiftManualGear(int shift)
        {
        
        }

        public GearboxType Type()
        {
            if (!isAutomatic)
                return GearboxType.Manual;

            return GearboxType.Automatic;
        }


        public void SetAutoManualButton()
        {
          
        }
    }
}
