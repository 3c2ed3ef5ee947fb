// What the assets of MS, the mining simulator (a deformable-mesh product: the simulation scene's
// MiningOperationsServiceInstaller binds the mining operations service), hold, built in code as the host builds the
// other assets: the mining operations service's prefab (its deformable meshes' controller, the scenery's cargo
// accounting and the AI dumpers' spawner), the network physics of the machines (a Resource), the Mineland scenery and
// the wheel loader's bucket.
//
// Mineland: its spawn zone, its floor (of the ground that its settings, Testland's, allow), on which the wheels of its
// machines stand, and its unload zones (trigger boxes with an UnloadZoneContainer): a sand pile and a rock pile of 10 t
// each, the crusher (no limit) and the dump body of a parked sand dumper (2 t).
// The wheel loader's bucket (on its bucket joint, a piece of its collection under its CargoAnchorSwitcher): the user's
// cargo container (3 t, the anchor's payload) with a sand and a rock container, and the unload zone checker (a trigger box) that tells them which unload zones
// are under the bucket; the vehicle's cargo (CargoManager) holds a solid load of the bucket's payload, whose fill level
// the container sets.
using Assets.platform.installers;
using TellaDor.Services;
using TellaDor.Services.SceneryService;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Host
{
    /// <summary>
    /// Builds the MS simulator's assets in code: its scene, its service prefab, its network physics
    /// and the wheel loader's bucket.
    /// </summary>
    public static class Mining
    {
        // The product's key and root, and the Mineland scenery (its SCENARIO).
        public const string Product = "MS";
        public const string Mineland = "Mineland";

        // The bucket's payload (kg) and the zones' capacities (kg).
        public const float BucketPayload = 3000f;
        /// <summary>
        /// Zone capacities and the bucket payload are in kilograms: 10000 is a 10 t pile and 2000
        /// the 2 t dumper.
        /// </summary>
        public const float PileCapacity = 10000f;
        public const float DumperCapacity = 2000f;

        public static void Define()
        {
            // The Mineland scene's contents come from BuildMineland, which is registered under the
            // scenery's name.
            UnityHost.AddScene(Mineland, BuildMineland);
            // The network physics manager is registered as a prefab resource under its type's
            // name.
            TellaDorHost.AddPrefabResource<NetworkPhysicsManager>("NetworkPhysicsManager");
        }

        // Mineland's settings: Testland's.
        public static void SceneSettings(ScenesDataSetting scenesData)
        {
            Machinery.TestlandSettings(scenesData, SceneryParams.TScenery.MINELAND);
        }

        // The simulation scene's mining installer and the mining operations service's prefab.
        public static void AddInstaller(GameObject contextObject, SceneContext context)
        {
            // Every field is set by name as a string, so each string must match the serialized
            // field of its target type.
            var installer = contextObject.AddComponent<MiningOperationsServiceInstaller>();
            var prefab = TellaDorHost.Prefab<MiningOperationsService>("MiningOperationsService");
            var service = prefab.GetComponent<MiningOperationsService>();
            // The controller, cargo manager and spawner are added to the prefab itself, so they
            // are instantiated together with the service.
            TellaDorHost.SetSerializedField(service, "_deformableMeshController", prefab.AddComponent<DeformableMeshController>());
            TellaDorHost.SetSerializedField(service, "_cargoManager", prefab.AddComponent<SceneryCargoManager>());
            TellaDorHost.SetSerializedField(service, "_cargoDumperSpawnerManager", prefab.AddComponent<CargoDumperSpawnerManager>());
            TellaDorHost.SetSerializedField(installer, "_miningOperationsServicePrefab", prefab);
            // The installer is added to the context only once its prefab and the prefab's fields
            // are set.
            context.Installers.Add(installer);
        }

        // Mineland: its spawn zone, its floor (under the spawn point, the unload zones, the dumpers' lane and the sand
        // zone) and its unload zones along x.
        private static void BuildMineland()
        {
            var zone = new GameObject("SpawnZone").AddComponent<SpawnZoneDescriptor>();
            var point = new GameObject("SpawnPoint1").AddComponent<SpawnPointDescriptor>();
            // With worldPositionStays false, the spawn point sits at its zone's origin.
            point.transform.SetParent(zone.transform, false);
            InfractionObjects.Ground("Floor", new Vector3(45f, -1f, 15f), new Vector3(150f, 1f, 100f), InfractionObjects.Asphalt);

            // Inside this class, the name UnloadZone resolves to the helper method below, so the
            // zone kind enum needs global::.
            UnloadZone("SandPile", global::UnloadZone.Sand, PileCapacity, new Vector3(10f, 0f, 20f));
            UnloadZone("RockPile", global::UnloadZone.Rocks, PileCapacity, new Vector3(20f, 0f, 20f));
            UnloadZone("Crusher", global::UnloadZone.Crusher, 0f, new Vector3(30f, 0f, 20f));
            // The dumper body is raised 1.5 m, while the piles and the crusher stand at ground
            // level; zones are 10 m apart along x.
            UnloadZone("SandDumperBody", global::UnloadZone.SandDumper, DumperCapacity, new Vector3(40f, 1.5f, 20f));
            Traffic.Mineland();
            MiningTerrain.SandZone();
        }

        /// <summary>
        /// Creates a 4 x 3 x 4 m trigger box with an UnloadZoneContainer, of the given kind and
        /// capacity in kg.
        /// </summary>
        private static void UnloadZone(string name, global::UnloadZone kind, float capacity, Vector3 position)
        {
            var zone = new GameObject(name);
            zone.transform.position = position;
            var trigger = zone.AddComponent<BoxCollider>();
            trigger.size = new Vector3(4f, 3f, 4f);
            // As a trigger, the box only reports overlaps, so machines pass through it.
            trigger.isTrigger = true;
            var container = zone.AddComponent<UnloadZoneContainer>();
            container._unloadZone = kind;
            container.zoneCargo = capacity;
        }

        // The wheel loader's bucket and the vehicle's cargo: on the bucket joint, the cargo's anchor (which the backhoe
        // loader's dynamics find when VPP initializes the root) and, hanging from it, the piece of the bucket's
        // containers, checker and manipulator, which the scene's services set up through injection (the copy of the
        // root that the network spawns on the instructor post carries none: its sand zone takes the dug tiles from the
        // simulator).
        public static void Bucket(GameObject root, Transform bucketJoint)
        {
            // The vehicle's cargo hangs from the root, while the bucket's parts hang from the
            // bucket joint.
            var cargo = UnityHost.BuildAsset(() => new GameObject("Cargo"));
            cargo.transform.SetParent(root.transform, false);
            cargo.AddComponent<CargoManager>();
            var load = UnityHost.BuildAsset(() => new GameObject("Load"));
            load.transform.SetParent(cargo.transform, false);
            load.AddComponent<Rigidbody>();
            var solid = load.AddComponent<SolidCargo>();
            // The load's payload matches the anchor's payload (both BucketPayload), and its mass
            // starts at 0.
            solid.SetPayload = BucketPayload;
            solid.mass = 0f;

            var anchor = UnityHost.BuildAsset(() => new GameObject("Bucket")).AddComponent<CargoAnchorSwitcher>();
            // With worldPositionStays false, the anchor takes the joint's frame, so it moves with
            // the bucket.
            anchor.transform.SetParent(bucketJoint, false);
            TellaDorHost.SetSerializedField(anchor, "payload", BucketPayload);

            var bucket = UnityHost.CreatePrefab(root.name + "Bucket");
            // The parent is handed over as a method group, so the anchor's transform is only
            // looked up when Piece calls it.
            UserVehicles.Piece(root, "bucketPrefab", bucket, anchor.GetComponent<Transform>);
            var trigger = bucket.AddComponent<BoxCollider>();
            // This trigger box is the checker's volume, 2.5 x 1 x 1.2 m around the bucket's
            // origin.
            trigger.size = new Vector3(2.5f, 1f, 1.2f);
            trigger.isTrigger = true;
            var checker = bucket.AddComponent<UnloadZoneChecker>();
            var sand = UnityHost.BuildAsset(() => new GameObject("Sand")).AddComponent<SandContainer>();
            sand.transform.SetParent(bucket.transform, false);
            // The bucket's own transform is the shovel floor that the sand is measured against.
            TellaDorHost.SetSerializedField(sand, "_shovelFloorReference", bucket.transform);
            // The sand and rock containers share one checker, so they see the same unload zones.
            TellaDorHost.SetSerializedField(sand, "_checker", checker);
            MiningTerrain.Manipulator(sand);
            var rocks = UnityHost.BuildAsset(() => new GameObject("Rocks")).AddComponent<RockContainer>();
            rocks.transform.SetParent(bucket.transform, false);
            TellaDorHost.SetSerializedField(rocks, "_checker", checker);
            var user = bucket.AddComponent<UserCargoContainer>();
            TellaDorHost.SetSerializedField(user, "_sandContainer", sand);
            TellaDorHost.SetSerializedField(user, "_rockContainer", rocks);
            // The root prefab's anchor, whose payload the bucket can carry.
            TellaDorHost.SetSerializedField(user, "cargoSwitcher", anchor);
        }
    }
}
