/*
 * Maps breakdown kinds to fixed numeric codes. Unknown is 0, so a default-initialized value reads
 * as Unknown.
 */
namespace TellaDor.EventLog
{
	public enum SocratesBreakdownID
	{
        Unknown                 = 0,
        WheelMisalignment       = 101,
        Puncture                = 16,
        SuspensionFailure       = 102,
        NoFuel                  = 13,
        Overheating             = 11,
        BrakeFailure            = 17,
        LightsFailure           = 18,
        GlassBroken             = 103,
        /// <summary>
        /// LeftMirrorBroken and RightMirrorBroken share the value 14, so they compare equal and
        /// cannot be told apart once stored as a number.
        /// </summary>
        LeftMirrorBroken        = 14,
        RightMirrorBroken       = 14,
        ClutchBroken            = 104,
        EngineFailure           = 105,
        SteeringBroken          = 15,
        FifthWheelBroken        = 108,
        DoorBroken              = 109,
        DiryGlass               = 115,
        AbsBroken               = 118,
        EspBroken               = 119,
        AsrBroken               = 120,
        FrontBrakeFailure       = 131,
        RearBrakeFailure        = 130,
        SnowPlowHydraulicFailure = 132,
        TransmissionBroken      = 136,
        BlowoutLeftTire         = 133,
        ForkliftHydraulicFailure = 231,
	}
}
