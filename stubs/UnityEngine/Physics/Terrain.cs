// Stand-in for UnityEngine.Terrain and TerrainData (Unity engine): the terrain component (src/ only holds
// references to it) and its data's size, what a TerrainCollider's bounds are made of; no heightmap here.
namespace UnityEngine
{
    public sealed class Terrain : Behaviour
    {
    }

    public sealed class TerrainData : Object
    {
        public Vector3 size { get; set; } = new Vector3(1000f, 600f, 1000f);
    }
}
