// What Mineland's assets hold for its deformable sand, built in code as the host builds the other assets: a
// deformable mesh zone (DeformableMeshZone: 2 x 2 tiles of 10 m, 11 vertexes a side, flat at 0 m) whose tiles
// (MeshController, tagged TileMesh, with a high and a low resolution mesh and a collider) the mining operations
// service's controller creates, and the wheel loader's sand manipulator (SandManipulator, a trigger box under the
// bucket's sand container) that digs the tiles it touches down to its floor reference, 0.5 m under the bucket.
using TellaDor.Services;
using UnityEngine;

namespace TellaDor.Host
{
    public static class MiningTerrain
    {
        public static readonly Vector3 ZonePosition = new Vector3(60f, 0f, 0f);

        // Mineland's sand zone.
        public static void SandZone()
        {
            var zone = new GameObject("SandZone");
            zone.transform.position = ZonePosition;
            var deformable = zone.AddComponent<DeformableMeshZone>();
            TellaDorHost.SetSerializedField(deformable, "_numOfTiles", 2);
            TellaDorHost.SetSerializedField(deformable, "_tileSideSize", 10);
            TellaDorHost.SetSerializedField(deformable, "_verticesPerTileSide", 11);
            TellaDorHost.SetSerializedField(deformable, "_tilePrefab", Tile());
            deformable._obstacleLayer = "Default";
        }

        // A tile of the zone.
        private static GameObject Tile()
        {
            var tile = TellaDorHost.Prefab<MeshController>("DeformableMeshTile");
            tile.tag = "TileMesh";
            tile.AddComponent<MeshCollider>();
            var controller = tile.GetComponent<MeshController>();
            TellaDorHost.SetSerializedField(controller, "_highResMeshFilter", Filter(tile, "HighRes"));
            TellaDorHost.SetSerializedField(controller, "_lowResMeshFilter", Filter(tile, "LowRes"));
            return tile;
        }

        private static MeshFilter Filter(GameObject tile, string name)
        {
            var child = UnityHost.BuildAsset(() => new GameObject(name));
            child.transform.SetParent(tile.transform, false);
            child.AddComponent<MeshRenderer>();
            return child.AddComponent<MeshFilter>();
        }

        // The bucket's sand manipulator, under its sand container.
        public static void Manipulator(SandContainer sand)
        {
            var manipulator = UnityHost.BuildAsset(() => new GameObject("SandManipulator"));
            manipulator.transform.SetParent(sand.transform, false);
            var box = manipulator.AddComponent<BoxCollider>();
            box.size = new Vector3(2.5f, 1f, 1.2f);
            box.isTrigger = true;
            var floor = UnityHost.BuildAsset(() => new GameObject("Floor"));
            floor.transform.SetParent(manipulator.transform, false);
            floor.transform.localPosition = new Vector3(0f, -0.5f, 0f);
            var sandManipulator = manipulator.AddComponent<SandManipulator>();
            sandManipulator._floorRef = floor.transform;
            sandManipulator.m_SandModifier = 0.1f;
        }
    }
}
