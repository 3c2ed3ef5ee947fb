/*
 * Names each kind of vehicle failure; a Breakdown reports one through Id, and
 * BaseBreakdownController.Toggle matches on it.
 */
namespace VehicleDynamics.Breakdown
{
    /// <summary>
    /// Breakdowns of a vehicle. The names match those of TellaDor.EventLog.SocratesBreakdownID.
    /// </summary>
    public enum Id
    {
        /// <summary>
        /// The values are implicit, so Puncture is 0 and each later member is one more; inserting
        /// or reordering members renumbers all those after.
        /// </summary>
        Puncture,
        BlowoutLeftTire,
        SuspensionFailure,
        NoFuel,
        Overheating,
        BatteryOverheating,
        EmptyBatteryFailure,
        BrakeFailure,
        FrontBrakeFailure,
        RearBrakeFailure,
        LightsFailure,
        RotaryLightFailure,
        GlassBroken,
        DirtyGlass,
        LeftMirrorBroken,
        RightMirrorBroken,
        ClutchBroken,
        TransmissionBroken,
        EngineFailure,
        SteeringBroken,
        EspBroken,
        FifthWheelBroken,
        DoorBroken,
        SnowPlowHydraulicFailure,
        ForkliftHydraulicFailure,
        LiftJoystickFailure
    }
}
