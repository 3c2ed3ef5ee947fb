/*
 * Defines a fixed set of statistic identifiers as static instances of a class whose constructor is
 * private, so no other code can add new ones. Each instance carries a header string equal to its
 * own field name, taken through nameof, so renaming a field also changes the key it produces. The
 * headers are plain strings that can serve as dictionary keys, while the instances themselves
 * compare by reference because the class does not override Equals.
 */
namespace TellaDor.Services.Statistics
{
    /// <summary>
    /// The exercise statistics. Header is the key of a statistic in the exercise results (IExerciseResult.Statistics)
    /// </summary>
    public class StatisticId
    {
        /// <summary>
        /// Each field passes its own identifier to nameof, so its header is exactly the field's
        /// spelling; this one yields "DistanceTraveled", and renaming the field changes any key
        /// stored or looked up under the old text.
        /// </summary>
        public static StatisticId DistanceTraveled = new StatisticId(nameof(DistanceTraveled));
        public static StatisticId DrivingTime = new StatisticId(nameof(DrivingTime));
        public static StatisticId AverageSpeed = new StatisticId(nameof(AverageSpeed));
        /// <summary>
        /// The header here is "AccumulateEmissions", while the field further down yields
        /// "AccumulatedConsumption"; because headers come from nameof, each key is spelled exactly
        /// as its field, so lookups must use that spelling.
        /// </summary>
        public static StatisticId AccumulateEmissions = new StatisticId(nameof(AccumulateEmissions));
        public static StatisticId AverageFuelConsumption = new StatisticId(nameof(AverageFuelConsumption));
        public static StatisticId Range = new StatisticId(nameof(Range));
        public static StatisticId GearNumberOfChanges = new StatisticId(nameof(GearNumberOfChanges));
        public static StatisticId Clutches = new StatisticId(nameof(Clutches));
        public static StatisticId GasTime = new StatisticId(nameof(GasTime));
        public static StatisticId ClutchTime = new StatisticId(nameof(ClutchTime));
        public static StatisticId BrakeTime = new StatisticId(nameof(BrakeTime));
        public static StatisticId HandBrakeTime = new StatisticId(nameof(HandBrakeTime));
        public static StatisticId InchingPedalTime = new StatisticId(nameof(InchingPedalTime));
        public static StatisticId DeadManPedalTime = new StatisticId(nameof(DeadManPedalTime));
        public static StatisticId WrongGearShifts = new StatisticId(nameof(WrongGearShifts));
        /// <summary>
        /// The gear time fields run from GearBack2Time and GearBack1Time through Gear0Time up to
        /// Gear18Time, and each header matches its field name exactly; for example, Gear3Time
        /// yields "Gear3Time".
        /// </summary>
        public static StatisticId GearBack2Time = new StatisticId(nameof(GearBack2Time));
        public static StatisticId GearBack1Time = new StatisticId(nameof(GearBack1Time));
        public static StatisticId Gear0Time = new StatisticId(nameof(Gear0Time));
        public static StatisticId Gear1Time = new StatisticId(nameof(Gear1Time));
        public static StatisticId Gear2Time = new StatisticId(nameof(Gear2Time));
        public static StatisticId Gear3Time = new StatisticId(nameof(Gear3Time));
        public static StatisticId Gear4Time = new StatisticId(nameof(Gear4Time));
        public static StatisticId Gear5Time = new StatisticId(nameof(Gear5Time));
        public static StatisticId Gear6Time = new StatisticId(nameof(Gear6Time));
        public static StatisticId Gear7Time = new StatisticId(nameof(Gear7Time));
        public static StatisticId Gear8Time = new StatisticId(nameof(Gear8Time));
        public static StatisticId Gear9Time = new StatisticId(nameof(Gear9Time));
        public static StatisticId Gear10Time = new StatisticId(nameof(Gear10Time));
        public static StatisticId Gear11Time = new StatisticId(nameof(Gear11Time));
        public static StatisticId Gear12Time = new StatisticId(nameof(Gear12Time));
        public static StatisticId Gear13Time = new StatisticId(nameof(Gear13Time));
        public static StatisticId Gear14Time = new StatisticId(nameof(Gear14Time));
        public static StatisticId Gear15Time = new StatisticId(nameof(Gear15Time));
        public static StatisticId Gear16Time = new StatisticId(nameof(Gear16Time));
        public static StatisticId Gear17Time = new StatisticId(nameof(Gear17Time));
        public static StatisticId Gear18Time = new StatisticId(nameof(Gear18Time));
        public static StatisticId FuelRate = new StatisticId(nameof(FuelRate));
        public static StatisticId AccumulatedConsumption = new StatisticId(nameof(AccumulatedConsumption));
        public static StatisticId SnowVol = new StatisticId(nameof(SnowVol));
        public static StatisticId MaxPitching = new StatisticId(nameof(MaxPitching));
        public static StatisticId MaxRolling = new StatisticId(nameof(MaxRolling));
        public static StatisticId SandUnloadedInGround = new StatisticId(nameof(SandUnloadedInGround));
        public static StatisticId SandUnloadedInDumper = new StatisticId(nameof(SandUnloadedInDumper));
        public static StatisticId RockUnloadedInGround = new StatisticId(nameof(RockUnloadedInGround));
        public static StatisticId RockUnloadedInDumper = new StatisticId(nameof(RockUnloadedInDumper));
        public static StatisticId MaterialUnloadedInCrusher = new StatisticId(nameof(MaterialUnloadedInCrusher));
        public static StatisticId CargosMoved = new StatisticId(nameof(CargosMoved));
        public static StatisticId LiftTotalDisplacement = new StatisticId(nameof(LiftTotalDisplacement));
        public static StatisticId DirectiveWheelEuler = new StatisticId(nameof(DirectiveWheelEuler));
        public static StatisticId CollisionAccelerationAverage = new StatisticId(nameof(CollisionAccelerationAverage));
        public static StatisticId CruiseSpeed = new StatisticId(nameof(CruiseSpeed));
        public static StatisticId EngineIdle = new StatisticId(nameof(EngineIdle));
        public static StatisticId EngineInertia = new StatisticId(nameof(EngineInertia));

        /// <summary>
        /// Read-only access to the key; it cannot change after construction because the backing
        /// field is readonly.
        /// </summary>
        public string Header { get { return header; } }
        private readonly string header;

        /// <summary>
        /// Private constructor, so only the static fields above create instances and the set of
        /// headers is fixed at compile time.
        /// </summary>
        private StatisticId(string header)
        {
            this.header = header;
        }
    }
}
