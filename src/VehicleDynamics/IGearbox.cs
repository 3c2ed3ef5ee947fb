namespace VehicleDynamics
{
    /// <summary>
    /// The gearbox of a vehicle: manual gears, automatic modes (P/R/N/D/M), temporary sequential mode and blocking.
    /// </summary>
    public interface IGearbox
    {
        bool IsBlocked { get; }

        int ForwardGearCount { get; }

        int ReverseGearCount { get; }

        /// <summary>
        /// Whether the automatic gearbox is temporarily in sequential mode.
        /// </summary>
        bool IsTemporalMode { get; }

        bool AutomaticGearUpRequiresThrottle { get; set; }

        bool IsManual();

        bool IsAutomatic();

        GearboxType Type();

        int Gear();

        bool IsShifting();

        GearboxAutomaticGear GetAutomaticMode();

        bool SetManualGear(int gear);

        void ShiftManualGear(int shift);

        void SetAutomaticMode(int mode);

        void ShiftAutomaticMode(int shift);

        void ShiftSecuencialGear(int shift);

        void SetHandBrakeParking(int mode);

        void SetAutoManualButton();

        void SetBlocked(bool isBlocked);
    }
}
