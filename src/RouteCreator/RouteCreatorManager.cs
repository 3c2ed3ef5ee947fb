/*
 * Owns the current Route and a single Root node created through DependencySolver. Each build call
 * first collapses the previous root, then either rebuilds from existing points (as a route visor
 * or as editable lanes) or starts a fresh expansion. When the root reports completion, the new
 * route replaces the stored one and is handed to the solver and to listeners. Initialize must run
 * before the rebuild methods, which read the stored route.
 */
namespace RouteCreator
{
    using UnityEngine;

    /// <summary>
    /// Every time this component helps you to construct a route:
    ///     1. Instatiates root node into a memory space
    ///     2. Initiates a Expansion Process and its response Rebuilding
    /// Dispose method:
    ///     1. Collapse proccess
    /// </summary>
    public class RouteCreatorManager : MonoBehaviour
    {
        [SerializeField]
        private DependencySolver dependencySolver;
        private Route route;
        public Route Route
        {
            get
            {
                return route;
            }
        }

        private Root root;
        public event System.Action<Route> onRouteCompleted;

        public void Initialize(Route route, IRouteEditor routeEditor)
        {
            this.route = route;
            dependencySolver.Initialize(routeEditor);
            dependencySolver.SetRoute(route);

        }

        public void RebuildWithRouteVisor()
        {
            RemoveRoot();
            // With an empty route the old root is collapsed and no new one is built.
            if (route.HasPoints)
            {
                root = dependencySolver.Create<Root>();
                root.onRouteCompleted += RouteCompletedHandler;
                RebuildStream stream = RebuildStream.CreateOriginStream();
                root.RebuildWithRouteVisor(stream);
            }
        }

        public void RebuildWithEditableLanes()
        {
            RemoveRoot();
            if (route.HasPoints)
            {
                root = dependencySolver.Create<Root>();
                root.onRouteCompleted += RouteCompletedHandler;
                RebuildStream stream = RebuildStream.CreateOriginStream();
                root.RebuildWithEditableLanes(stream);
            }
        }

        public void CreateRoute()
        {
            RemoveRoot();
            root = dependencySolver.Create<Root>();
            root.onRouteCompleted += RouteCompletedHandler;
            // A new route has no lane or point to start from, so both ids are MEANINGLESS_ID.
            root.Expand(new ExpandStream(Node.MEANINGLESS_ID, Node.MEANINGLESS_ID));
        }

        public void Dispose()
        {
            RemoveRoot();
        }
        
        public void RemoveRoot ()
        {
            if (root != null)
            {
                // Unsubscribing first keeps a completion raised during collapse from reaching this
                // manager.
                root.onRouteCompleted -= RouteCompletedHandler;
                root.Collapse();
            }
        }

        private void RouteCompletedHandler(Route newRoute)
        {
            // Without subscribers the new route is ignored and the stored route stays unchanged.
            if (onRouteCompleted != null)
            {
                route = newRoute;
                dependencySolver.SetRoute(route);
                onRouteCompleted(newRoute);
            }
        }

        public class Factory : Zenject.Factory<RouteCreatorManager>
        {
        }
    }
}
