using System;

namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// Counts infractions and notifies subscribers of any infraction.
    /// </summary>
    public interface IInfractionService : ISceneService
    {
        int Count(Category category);
        int Count(InfractionId id);
        /// <summary>
        /// Unsubscribe with the same delegate instance. A new lambda with the same body does not
        /// compare equal, so it removes nothing.
        /// </summary>
        void SubscribeAnyInfraction(Action<InfractionEventData> callback);
        void UnSubscribeAnyInfraction(Action<InfractionEventData> callback);
        void SetDisplayInfractions(bool display);
        bool GetDisplayInfractions();
    }

    /// <summary>
    /// Codes are explicit, sparse and not sorted; WrongGearShiftMX = 259 appears after 100370.
    /// Search the whole list for a free code before adding one, and never renumber existing
    /// members.
    /// </summary>
    public enum InfractionId
    {
        WrongGearShift = 1,//Engranar mal las marchas
        SecurityBelt = 3,//Utilizar el cinturón
        Stalled = 6,
        Wiper = 15,//Poner/quitar limpiaparabrisas
        HandBrake = 17,
        SkipBusStop = 20,//Saltarse parada en bus
        BusPark = 22,//aparcar el bus
        PassengerBusError = 25,
        OpenDoor = 26,//Abrir puerta
        Clutch = 31,
        Collision = 32,//Ha habido una colision
        TrafficVehicleCollision = 33,
        AnimalCollision = 36,
        PedestrianCollision = 37,
        BikeCollision = 38,
        DrivingLaneReserved = 40,
        DrivingInOppositeDirection = 45,
        BadRetarder = 47,//No utilizar el retarder en las pendientes
        OpenTrailer = 48,//Dejar la batea abierta
        BusBadPosition = 49,
        FifthWheelError = 50,
        BreakDown = 52,
        PourSnowDown = 53,//Error vertir nieve abajo
        DrivingOnSnowWithoutShovel = 54,
        LaneChange = 55,
        HittingExpansionJoints = 56,
        RemoveSnowWithoutEmergencyLights = 57,//Retirar nieve sin luces de emergencia
        SpreadSaltWithoutEmergencyLights = 58,
        ExcessSpeedRemovingSnowToPlow = 59,
        PourSnowToAdjacentLanes = 60,//Evitar verter nieve a los carriles contiguos
        PourSnowOnVehicles = 61,//Nieve retirada sobre otros vehículos
        FreeAcceleration = 62,//Acelerar bruscamente
        GearShiftAcceleration = 63,//Acelerar bruscamente en cambio de marcha
        IgnitionWithKickstand = 65,
        DrivingWithoutSnowWithShovel = 66,
        PriorityNoRespectedInPedestrianCrossing = 83,//No respeta prioridad en paso de peatones
        PriorityNoRespected = 84,//No respeta prioridad
        SpeedLimit = 93,
        TooSlow = 96,
        Offroad = 133,
        ConeCollision = 135,
        LightsInfractionBadSituation = 139,
        LightsInfractionMandatorySituation = 202,
        ExcessSpeedRemovingSnowToWedge = 216,
        RotaryLights = 217,
        Traction = 218,
        TransferBox = 219,
        Differential = 220,
        Chains = 221,
        Inclination = 222,
        RespectCyclist = 223,
        CollisionWithTrain = 249,
        DistanceExceededAtBusStop = 250,
        AggressiveDriving = 251,
        UnboardHandicappedNotDone = 252,
        BoardHandicappedNotDone = 255,
        UnboardPassengersNotDone = 256,
        BoardPassengersNotDone = 257,
        ToRunARedLight = 305,
        InstructorCollision = 317,//Colision con el instructor
        ToRunAStop = 350,
        ObstructionToEmergencyVehicles = 354,
        SettedSpeedLimit = 355,
        NeutralGearDriving = 356,
        OperatorsSecurityDistance = 357,
        Overturn = 358,
        WrongApproachToCrusher = 359,
        UnloadWhileMoving = 360,
        OperatorCollision = 361,
        DumperBucketCollision = 362,
        PowerLineCollisionInfraction = 363,
        NotUseRetarderDownhill = 364,
        DrivingWithBucketRaised = 365,
        ParkWithBucketRaised = 366,
        ToRunAStopWithTrigger = 367,
        UnloadInWrongPlace = 368,
        /// <summary>
        /// These three use a separate range above 100000, apart from the other codes.
        /// </summary>
        DrivingWithForkRaised = 100368,
        DamagedFurniture = 100369,
        DamagedLoad = 100370,
        WrongGearShiftMX = 259,//Engranar mal las marchas Maquinaria
        ToRunARailway = 246,
        StoppedInRailway = 247,
        ParkedInRailway = 248,
        ClimbRampBackwards = 235,
        DownRampForwards = 236,
        StoppedEngineWithElevatedFork = 238,
        StartingEngineWithActivatedTransmission = 239,
        ForkliftOperationsWithCargo = 240,
        DirectionChangeOnSlope = 241,
        DirectionChangedWithElevatedForks = 242,
        DriveWithLifterShifted = 243,
        ForbiddenEntry = 244,
        GasPedalExcess = 274,
        SpeedLimitExtremeWeather = 275,
        SpeedLimitModerateWeather = 276,
        SpeedLimitOnIcyTrack = 277,
        BrakeExtremeWeather = 278,
        BrakeOnIcyTrack = 279,
        SpeedLimitAquaplaning = 280,
        BrakeOnAquaplaning = 281,
        BrakingUphill = 282,
        OverRevolutionizedEngine = 283,
        ExtremeOverRevolutionizedEngine = 284,
        SpeedLimitCrash = 285,
        DrivingWithOverturnRisk = 286,
        AggresiveDrivingAGX = 287,
        Random = 288,//Test infractions for graphics only.
        /// <summary>
        /// Declared last, but 0 is default(InfractionId), so an unset id reads as None.
        /// </summary>
        None = 0
    }
}
