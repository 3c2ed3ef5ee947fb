using UnityEngine;

namespace PathFinding
{
    /// <summary>
    /// A passenger walking Graph saved as an asset, as a vehicle of the database names it (the common and the
    /// handicapped graph of a bus).
    /// </summary>
    [CreateAssetMenu(fileName = "GraphAsset.asset", menuName = "PathFinding/Graph", order = 2000)]
    public class GraphAsset : ScriptableObject
    {
        public Graph graph = new Graph();
    }
}
