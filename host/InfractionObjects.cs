// What the project's assets hold for the infractions of the free practice, built in code as the host builds the other
// assets: the Infractions prefab that InfractionInstaller binds (InfractionFactory instantiates it under "Events" when
// the infraction service initializes), one child a detector (an InfractionMonobehaviour with its infraction id,
// category and thresholds), those that a truck can commit; and the parts of the truck's physics vehicle that the
// detectors read (its inclinometer and off-road controller, its HUD configuration's vehicle type).
using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.SceneryService;
using UnityEngine;
using VehicleDatabase.DataModel;
using Zenject;

namespace TellaDor.Host
{
    public static class InfractionObjects
    {
        // The Infractions prefab of the product's truck: its detectors.
        public static Infractions InfractionsPrefab()
        {
            var prefab = TellaDorHost.Prefab<Infractions>("Infractions");
            Detectors(prefab, true);
            return prefab.GetComponent<Infractions>();
        }

        // The truck's detectors that the vehicle feeds: a motor vehicle all; a tracked machine (TrackVehicle) has no
        // gearbox, inclinometer, kickstand or off-road controller, and feeds those of its speed, body and perception.
        internal static void Detectors(GameObject prefab, bool motorVehicle)
        {
            Detector<ExtremeWeatherSpeedLimitInfraction>(prefab, InfractionId.SpeedLimitExtremeWeather, Category.Security);
            Detector<ModerateWeatherSpeedLimitInfraction>(prefab, InfractionId.SpeedLimitModerateWeather, Category.Security);
            if (motorVehicle)
            {
                Detector<FreeAccelerationInfraction>(prefab, InfractionId.FreeAcceleration, Category.Efficiency);
                Detector<GearShiftAccelerationInfraction>(prefab, InfractionId.GearShiftAcceleration, Category.Efficiency);
                // Coasting in neutral above 10 km/h.
                Detector<NeutralGearDrivingInfraction>(prefab, InfractionId.NeutralGearDriving, Category.Security).SpeedInMetersPerSec = 10f / 3.6f;
                Detector<InclinationInfraction>(prefab, InfractionId.Inclination, Category.Security);
            }
            // Rolled over: pitch or roll of 60 degrees or more.
            TellaDorHost.SetSerializedField(Detector<OverturnInfraction>(prefab, InfractionId.Overturn, Category.Security), "inclinationForInfraction", 60f);
            if (motorVehicle)
            {
                // A truck has no kickstand: the detector disables itself.
                Detector<KickstandInfracction>(prefab, InfractionId.IgnitionWithKickstand, Category.Security);
                Detector<OffroadInfraction>(prefab, InfractionId.Offroad, Category.Security);
            }
            Detector<ParkedInARailwayInfracction>(prefab, InfractionId.ParkedInRailway, Category.Security);
            Detector<PowerLineCollisionInfraction>(prefab, InfractionId.PowerLineCollisionInfraction, Category.Security);
        }

        // The parts of the truck's physics vehicle that the detectors read: its inclinometer and off-road controller,
        // and its body and perception (ExerciseChecks.Perception, the one perception of each motor vehicle's root): the
        // sensors of the railways and power lines it touches, fed by the objects that come within 30 m of it. The motor
        // vehicle takes the off-road controller from its root when VPP initializes it (so it can't be a piece); it checks
        // the grounds that the scene's injection gives it, and is off until the scene injects the root (OffroadSwitch):
        // the copy of the root that the network spawns on the instructor post, which nothing injects, leaves it off.
        public static void RigidTruckParts(GameObject root)
        {
            root.AddComponent<VehicleDynamics.InclinometerController>();
            root.AddComponent<VehicleDynamics.OffroadController>().enabled = false;
            root.AddComponent<OffroadSwitch>();
            ExerciseChecks.Perception(root, ExerciseChecks.TruckSensors);
        }

        // The ground of Testland's roads, the one that its basic settings allow (off it, a wheel is off-road).
        public static PhysicMaterial Asphalt { get; } = new PhysicMaterial { name = "Asphalt" };

        // Testland's ground, on which the wheels of its vehicles stand: asphalt from the origin (where the vehicles are
        // made) past its spawn points' roads and bus stops, and a field of grass south of it (beyond z = -60).
        public static void TestlandGround()
        {
            Ground("Road", new Vector3(250f, -0.5f, 5f), new Vector3(540f, 1f, 130f), Asphalt);
            Ground("Field", new Vector3(250f, -0.5f, -120f), new Vector3(540f, 1f, 120f), TyreWiperAudio.Grass);
        }

        // A piece of a scenery's ground: a box of that physic material.
        internal static void Ground(string name, Vector3 center, Vector3 size, PhysicMaterial material)
        {
            var ground = new GameObject(name);
            ground.transform.position = center;
            var collider = ground.AddComponent<BoxCollider>();
            collider.size = size;
            collider.sharedMaterial = material;
        }

        // Testland's basic settings: the grounds that its roads allow.
        public static BasicScenerySetting AllowedGrounds(BasicScenerySetting setting)
        {
            setting.allowedGrounds = new[] { Asphalt };
            return setting;
        }

        // A child of the prefab with the detector of the infraction.
        internal static T Detector<T>(GameObject prefab, InfractionId id, Category category) where T : InfractionMonobehaviour
        {
            var detector = UnityHost.BuildAsset(() => new GameObject(typeof(T).Name)).AddComponent<T>();
            detector.transform.SetParent(prefab.transform, false);
            TellaDorHost.SetSerializedField(detector, "id", id);
            TellaDorHost.SetSerializedField(detector, "category", category);
            return detector;
        }
    }

    // On a vehicle's root: turns its off-road controller on when the scene injects the root.
    public class OffroadSwitch : MonoBehaviour
    {
        [Inject]
        public void Construct()
        {
            GetComponent<VehicleDynamics.OffroadController>().enabled = true;
        }
    }
}
