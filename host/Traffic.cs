// What the traffic's assets hold (Unity assets, not in the sources), built in code as the host builds the others:
// - the traffic vehicles of the traffic vehicles factory (its TrafficVehiclePieceCollections): a concrete mixer
//   (Mixta3CX, a medium vehicle) and a dumper (Dumper, a heavy one), each a physics root (a rigidbody and its body
//   collider on the traffic layer, tagged TrafficCar; the iTS car JALTALORTrafficSimpleCar with its lights' shader
//   properties, four wheels with their wheel colliders and SMKTrafficSimpleCar_Wheel, the physics descriptor;
//   JALTALORTrafficAI with the vehicle's kind and size; JALTALORTrafficNavigator) and a 3D model in the bundles (its
//   graphics descriptor: chassis renderer, minimap icon, dust, dip light, animator); the AGX ones add an AGX body to
//   the root and the model's tags (the car's metal), which the AGX traffic service registers;
// - the user vehicle's trigger box around it (the EncapsulateCollider prefab), tagged Player, which the traffic AI's
//   sensor tells from the traffic cars;
// - Cityland's traffic (its TrafficSetting): four traffic vehicles (half mixers, half dumpers) kept within 445 m and
//   beyond 25 m of the user vehicle, the accident, the broken car and the ambulance that the instructor places, and
//   the crossing entities (a pedestrian and a dog);
// - Cityland's road network additions: a traffic light ruling both lanes at x = 250 (green 3 s, yellow 1 s, red 3 s;
//   its graphic light, the scenery's model, shows its halos), a stop sign on the right lane at x = 300, and a level
//   crossing at x = 350: the railway (a lane across the road, for heavy vehicles, which the instructor's train takes),
//   its light (tagged Railway: green 3 s, red 6 s) ruling the road there and its barrier (an animator under the
//   graphic light, whose trigger tells when a vehicle hits it);
// - Mineland's road network: the dumpers' lane;
// - the AGX traffic: the forklift's custom services (its vehicle database entry's CustomServiceImpl) bring the AGX
//   traffic service and a traffic vehicles factory of AGX vehicles.
using System.Collections.Generic;
using System.Linq;
using Assets.platform.installers;
using Assets.platform.traffic.Core.iTS.Simple_Car_Physics.Scripts;
using TellaDor.Services;
using TellaDor.Services.SceneryService;
using UnityEngine;
using VehicleDatabase.DataModel;
using VehicleFactory;

namespace TellaDor.Host
{
    public static class Traffic
    {
        // The traffic vehicles' 3D models (bundle assets), their lengths and the cars' lights' shader properties.
        public const string MixerModel = "TrafficMixta3CX";
        public const string DumperModel = "TrafficDumper";
        public const float MixerLength = 8f;
        public const float DumperLength = 10f;
        public const string DipLightsProperty = "_DipLights";
        public const string BrakeLightsProperty = "_BrakeLights";
        public const string LeftBlinkerProperty = "_LeftBlinker";
        public const string RightBlinkerProperty = "_RightBlinker";

        // Cityland's traffic: the cars kept on the road at full intensity.
        public const int Cars = 4;

        // Cityland's signals along its road (its lanes' points every 10 m from x = -50) and the railway's lane.
        public const float TrafficLightX = 250f;
        public const float StopX = 300f;
        public const float LevelCrossingX = 350f;
        public const int RailwayLane = 2;
        public const int TrafficLightId = 1;
        public const int LevelCrossingId = 2;

        public static void Define()
        {
            UnityHost.AddResource(MixerModel, Model(MixerModel, false));
            UnityHost.AddResource(DumperModel, Model(DumperModel, false));
            UnityHost.AddResource(MixerModel + "AGX", Model(MixerModel + "AGX", true));
            UnityHost.AddResource(DumperModel + "AGX", Model(DumperModel + "AGX", true));
        }

        // The traffic vehicles factory's vehicles.
        public static GameObject VehiclesFactory(GameObject factoryPrefab)
        {
            return VehiclesFactory(factoryPrefab, false);
        }

        // The user vehicle's trigger box, tagged as the traffic AI knows the player.
        public static void PlayerCollider(EncapsulateColliderUtility encapsulateCollider)
        {
            encapsulateCollider.gameObject.tag = "Player";
        }

        // Cityland's traffic setting (ExerciseChecks gives Cityland one with no cars).
        public static void SceneSettings(ScenesDataSetting scenesData)
        {
            var traffic = scenesData.Setting[new ScenesDataKey(SceneryParams.TScenery.CITYLAND)].GetScenerySetting<TrafficSetting>();
            traffic.amount = Cars;
            traffic.totalAmountOfCars = Cars;
            traffic.VehiclesIds.Add(new TrafficSetting.AIVehicleProportion { Id = TrafficVehicleInfo.Id.Mixta3CX, Proportion = 50 });
            traffic.VehiclesIds.Add(new TrafficSetting.AIVehicleProportion { Id = TrafficVehicleInfo.Id.Dumper, Proportion = 50 });
            traffic.CrashPrefab = Obstacle("Accident", new Vector3(4f, 2f, 6f));
            traffic.BrokenCarPrefab = Obstacle("BrokenCar", new Vector3(2f, 2f, 5f));
            var ambulance = Obstacle("Ambulance", new Vector3(2.4f, 3f, 6f));
            var ai = ambulance.AddComponent<JALTALORTrafficAI>();
            ai.myVehicleType = TSLaneInfo.VehicleType.Light;
            ai.carDepth = 6f;
            traffic.EmergencyCars = new List<GameObject> { ambulance };
            traffic.CrossingEntities = new List<GameObject> { CrossingEntity("Pedestrian", TCrossingEntityType.pedestrian, 5f), CrossingEntity("Dog", TCrossingEntityType.dog, 12f) };
        }

        // Cityland's traffic light, stop sign and level crossing with its railway.
        public static void Cityland(TSMainManager network)
        {
            var railway = new TSLaneInfo { vehicleType = TSLaneInfo.VehicleType.Heavy, maxSpeed = 80f };
            railway.points = Enumerable.Range(0, 20).Select(i => new TSPoints { point = new Vector3(LevelCrossingX, 0f, -95f + 10f * i) }).ToArray();
            railway.StartingPoint = railway.points[0].point;
            railway.EndPoint = railway.points[railway.points.Length - 1].point;
            network.lanes = network.lanes.Concat(new[] { railway }).ToArray();

            var lights = new GameObject("TrafficLights");
            var trafficLight = LogicLight(lights, "TrafficLight", TrafficLightId, new Vector3(TrafficLightX, 0f, -3f),
                (TSTrafficLight.LightType.Green, 3f), (TSTrafficLight.LightType.Yellow, 1f), (TSTrafficLight.LightType.Red, 3f));
            var crossingLight = LogicLight(lights, "LevelCrossingLight", LevelCrossingId, new Vector3(LevelCrossingX, 0f, -6f),
                (TSTrafficLight.LightType.Green, 3f), (TSTrafficLight.LightType.Red, 6f));
            crossingLight.gameObject.AddComponent<MultiTag>().AddTag(Tags.Railway);
            foreach (var lane in network.lanes.Take(2))
            {
                lane.points.Single(p => p.point.x == TrafficLightX).trafficLight = trafficLight;
                lane.points.Single(p => p.point.x == LevelCrossingX).trafficLight = crossingLight;
            }
            network.lanes[0].points.Single(p => p.point.x == StopX).stop = true;

            GraphicLight("TrafficLightModel", TrafficLightId, new Vector3(TrafficLightX, 0f, -3f), "Green", "Yellow", "Red");
            var barrier = GraphicLight("LevelCrossingModel", LevelCrossingId, new Vector3(LevelCrossingX, 0f, -6f), "Green", "Red");
            var animator = new GameObject("Barrier").AddComponent<Animator>();
            animator.transform.SetParent(barrier.transform, false);
            var root = new GameObject("root");
            root.transform.SetParent(animator.transform, false);
            new GameObject("Barrier_bn").transform.SetParent(root.transform, false);
            var arm = barrier.gameObject.AddComponent<BoxCollider>();
            arm.size = new Vector3(0.2f, 0.2f, 8f);
            arm.isTrigger = true;

            var crossing = new GameObject("LevelCrossing").AddComponent<LevelCrossingDescriptor>();
            crossing.transform.position = new Vector3(LevelCrossingX, 0f, 0f);
            crossing.lane = RailwayLane;
        }

        // Mineland's road network: the dumpers' lane along x at z = 30.
        public static void Mineland()
        {
            var lane = new TSLaneInfo { vehicleType = TSLaneInfo.VehicleType.Heavy, maxSpeed = 30f };
            lane.points = Enumerable.Range(0, 10).Select(i => new TSPoints { point = new Vector3(10f * i, 0f, 30f) }).ToArray();
            new GameObject("TrafficNetwork").AddComponent<TSMainManager>().lanes = new[] { lane };
        }

        // The forklift's custom services: the AGX traffic service and the factory of AGX traffic vehicles.
        public static void AddAgxTraffic(GameObject databasePrefab)
        {
            var userData = databasePrefab.GetComponent<DataModelManager>().userData;
            var services = ScriptableObject.CreateInstance<CustomServicesDefinition>();
            services.TrafficServiceImpl = TellaDorHost.Prefab<AlgoryxTrafficService>("AlgoryxTrafficService");
            services.TrafficVehicleFactoryImpl = VehiclesFactory(TellaDorHost.Prefab<TrafficVehicleFactoryService>("AGXTrafficVehiclesFactory"), true);
            UserVehicles.ObjectVariable(userData, userData.userVehicles.First(u => u.key == LogSim.Forklift), "CustomServiceImpl", services);
        }

        private static GameObject VehiclesFactory(GameObject factoryPrefab, bool agx)
        {
            var suffix = agx ? "AGX" : "";
            factoryPrefab.GetComponent<TrafficVehicleFactoryService>().trafficVehicles = new List<TrafficVehiclePieceCollection>
            {
                Pieces(TrafficVehicleInfo.Id.Mixta3CX, Root("Mixta3CX" + suffix, TSLaneInfo.VehicleType.Medium, MixerLength, agx), MixerModel + suffix),
                Pieces(TrafficVehicleInfo.Id.Dumper, Root("Dumper" + suffix, TSLaneInfo.VehicleType.Heavy, DumperLength, agx), DumperModel + suffix)
            };
            return factoryPrefab;
        }

        private static TrafficVehiclePieceCollection Pieces(TrafficVehicleInfo.Id id, GameObject root, string model)
        {
            return new TrafficVehiclePieceCollection { Id = id, RootPrefab = root, Model3DPrefab = new TrafficVehiclePieceCollection.BundleAsset { assetNameInBundle = model } };
        }

        // A traffic vehicle's physics root.
        private static GameObject Root(string name, TSLaneInfo.VehicleType type, float length, bool agx)
        {
            var root = UnityHost.CreatePrefab(name);
            root.layer = ExerciseChecks.TrafficLayer;
            root.tag = "TrafficCar";
            root.AddComponent<Rigidbody>();
            var body = root.AddComponent<BoxCollider>();
            body.size = new Vector3(2.4f, 3f, length);
            body.center = new Vector3(0f, 1.5f, 0f);

            var car = root.AddComponent<JALTALORTrafficSimpleCar>();
            car.DipLights.ShaderPropertyName = DipLightsProperty;
            car.BrakeLights.ShaderPropertyName = BrakeLightsProperty;
            car.LeftBlinkerLights.ShaderPropertyName = LeftBlinkerProperty;
            car.RightBlinkerLights.ShaderPropertyName = RightBlinkerProperty;
            var ai = root.AddComponent<JALTALORTrafficAI>();
            ai.myVehicleType = type;
            ai.carWidth = 2.4f;
            ai.carDepth = length;
            root.AddComponent(typeof(JALTALORTrafficAI).Assembly.GetType("JALTALORTrafficNavigator"));

            var physics = root.AddComponent<JALTALORTrafficVehiclePhysicsDescriptor>();
            TellaDorHost.SetSerializedField(physics, "_frontWheels", new List<WheelCollider> { Wheel(root, "WheelFL", -1f, length / 2f - 1.5f), Wheel(root, "WheelFR", 1f, length / 2f - 1.5f) });
            TellaDorHost.SetSerializedField(physics, "_backWheels", new List<WheelCollider> { Wheel(root, "WheelRL", -1f, 1.5f - length / 2f), Wheel(root, "WheelRR", 1f, 1.5f - length / 2f) });
            TellaDorHost.SetSerializedField(physics, "_collider", body);

            if (agx)
            {
                root.AddComponent<AGXUnity.RigidBody>();
                root.AddComponent<AGXUnity.Collide.Box>().HalfExtents = new Vector3(1.2f, 1.5f, length / 2f);
            }
            return root;
        }

        // A wheel: its collider and the SMK wheel that turns its visual wheel (a child).
        private static WheelCollider Wheel(GameObject root, string name, float x, float z)
        {
            var wheel = UnityHost.BuildAsset(() => new GameObject(name));
            wheel.transform.SetParent(root.transform, false);
            wheel.transform.localPosition = new Vector3(x, 0.5f, z);
            var collider = wheel.AddComponent<WheelCollider>();
            var visual = UnityHost.BuildAsset(() => new GameObject("Visual"));
            visual.transform.SetParent(wheel.transform, false);
            wheel.AddComponent<SMKTrafficSimpleCar_Wheel>().VisualWheelTransform = visual.transform;
            return collider;
        }

        // A traffic vehicle's 3D model and its graphics descriptor; an AGX vehicle's carries its tags.
        private static GameObject Model(string name, bool agx)
        {
            var model = UnityHost.CreatePrefab(name);
            var graphics = model.AddComponent<JALTALORTrafficVehicleGraphicsDescriptor>();
            graphics.ChasisRenderer = Child(model, "Bodywork").AddComponent<MeshRenderer>();
            graphics.MinimapIcon = UnityHost.CreatePrefab("TrafficMinimapIcon");
            graphics.MinimapIconPivot = Child(model, "MinimapIconPivot").transform;
            graphics.DustParticleSystem = UnityHost.CreatePrefab("TrafficDust").AddComponent<ParticleSystem>();
            graphics.DustParticleSystemPivot = Child(model, "DustPivot").transform;
            graphics.DipLight = UnityHost.CreatePrefab("TrafficDipLight").AddComponent<Light>().transform;
            graphics.DipLightPivot = Child(model, "DipLightPivot").transform;
            graphics.VehicleAnimator = Child(model, "Animator").AddComponent<Animator>();
            if (agx)
            {
                model.AddComponent<MultiTag>().AddTag(Tags.Metal_Collider);
            }
            return model;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = UnityHost.BuildAsset(() => new GameObject(name));
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        // A vehicle standing on the road (an accident, a broken car, an ambulance's body).
        private static GameObject Obstacle(string name, Vector3 size)
        {
            var obstacle = UnityHost.CreatePrefab(name);
            obstacle.layer = ExerciseChecks.TrafficLayer;
            var body = obstacle.AddComponent<BoxCollider>();
            body.size = size;
            body.center = new Vector3(0f, size.y / 2f, 0f);
            obstacle.AddComponent<MultiTag>().AddTag(Tags.VehicleStoppedOnRoad);
            return obstacle;
        }

        // A pedestrian or an animal that crosses the road at its speed (km/h), animated.
        private static GameObject CrossingEntity(string name, TCrossingEntityType type, float kmhSpeed)
        {
            var entity = UnityHost.CreatePrefab(name);
            entity.layer = ExerciseChecks.TrafficLayer;
            entity.AddComponent<Rigidbody>().isKinematic = true;
            entity.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1.8f, 0.6f);
            var movement = entity.AddComponent<CrossingEntityMovement>();
            movement.Type = type;
            movement.kmhSpeed = kmhSpeed;
            Child(entity, "Body").AddComponent<Animator>();
            return entity;
        }

        // A traffic light of the network: its lights in turn, each for its time.
        private static TSTrafficLight LogicLight(GameObject parent, string name, int id, Vector3 position, params (TSTrafficLight.LightType Type, float Time)[] lights)
        {
            var light = new GameObject(name);
            light.transform.SetParent(parent.transform, false);
            light.transform.position = position;
            var trafficLight = light.AddComponent<TSTrafficLight>();
            trafficLight.lights = lights.Select(l => new TSTrafficLight.TSLight { lightType = l.Type, lightTime = l.Time }).ToArray();
            light.AddComponent<LogicTrafficLight>()._id = id;
            return trafficLight;
        }

        // A traffic light's model in the scenery: its halo with a light of each colour (the red one's two lamps,
        // which blink at a level crossing).
        private static GameObject GraphicLight(string name, int id, Vector3 position, params string[] colours)
        {
            var model = new GameObject(name);
            model.transform.position = position;
            var graphic = model.AddComponent<GraphicTrafficLight>();
            graphic._id = id;
            graphic._Halo = new GameObject("Halo");
            graphic._Halo.transform.SetParent(model.transform, false);
            foreach (var colour in colours)
            {
                var halo = new GameObject(colour);
                halo.transform.SetParent(graphic._Halo.transform, false);
                new GameObject(colour + "Left").transform.SetParent(halo.transform, false);
                new GameObject(colour + "Right").transform.SetParent(halo.transform, false);
            }
            return model;
        }
    }
}
