/*
 * Debug drawing of a Route in the Unity scene view. OnDrawGizmos, called by Unity, draws lines
 * between consecutive points and spheres at each point, then runs the label step, each step gated
 * by its own toggle. Nothing is drawn until a route is assigned in the inspector or through
 * SetRoute.
 */
namespace RouteCreator
{
    using System.Linq;
    using UnityEngine;

    /// <summary>
    /// Just a debugging component monobehavior that allows you to draw nodes, edges and ids in the scene
    /// Select an object with this component to draw gizmos
    /// </summary>
    public partial class RouteGizmos : MonoBehaviour
    {
        public Route route;

        public float nodeSize;
        public bool drawNodes;
        public bool drawEdges;
        public bool drawId;
        public bool drawDirection;
        public Color nodeColor;
        public Color edgeColor;

        /// <summary>
        /// Defaults only; serialized inspector values replace them when the component is loaded.
        /// </summary>
        public RouteGizmos()
        {
            nodeSize = 0.5f;
            nodeColor = Color.white;
        }

        /// <summary>
        /// You can use this to pass a route from code
        /// </summary>
        public void SetRoute(Route route)
        {
            this.route = route;
        }

        // monobehavior methods
        private void OnDrawGizmos()
        {
            if (route == null)
            {
                return;
            }

            DrawEdges();
            DrawNodes();
            DrawLabels();
        }

        private void DrawEdges()
        {
            if (!drawEdges)
            {
                return;
            }

            Gizmos.color = edgeColor;
            // Stops one short of Count so n points give n - 1 segments, for example 4 points give
            // 3 lines; fewer than 2 points draw nothing.
            for (int i = 0; i < route.Count - 1; ++i)
            {
                Vector3 origin = route[i].position;
                Vector3 destination = route[i + 1].position;
                Gizmos.DrawLine(origin, destination);
            }
        }
        private void DrawNodes()
        {
            if (!drawNodes)
            {
                return;
            }

            Gizmos.color = nodeColor;
            for (int i = 0; i < route.Count; ++i)
            {
                Gizmos.DrawSphere(route[i].position, nodeSize);
            }
        }

        private void DrawLabels()
        {
            if (!drawId)
            {
                return;
            }

            for (int i = 0; i < route.Count; ++i)
            {
                RoutePoint point = route[i];
            }
        }
        /// <summary>
        /// Builds the id followed by a space, then the first letter of the direction name: id 3
        /// with Left gives "3 L", direction alone with None gives "N", and both toggles off give an
        /// empty string.
        /// </summary>
        private string GetLabel(RoutePoint point, int id)
        {
            string label = string.Empty;
            if (drawId)
            {
                label += id + " ";
            }
            if (drawDirection)
            {
                label += point.direction.ToString()[0];
            }
            return label;
        }
    }
}
