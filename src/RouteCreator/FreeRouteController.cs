namespace RouteCreator
{
    using System.Xml.Serialization;
    using UnityEngine;
    using Zenject;

    /// <summary>
    /// A free route of the exercise (a scripted path of an entity), created in the scene editor at a position
    /// </summary>
    [System.Serializable]
    public class FreeRouteController
    {
        public FreeRouteController()
        {
        }

        [Inject]
        public FreeRouteController(Vector3 position)
        {
            Position = position;
        }

        /// <summary>Position where the route was created</summary>
        [XmlElement("position")]
        public Vector3 Position { get; set; }

        /// <summary>The route itself: its character, nodes and settings</summary>
        public TMFreeRouteData routeData;

        public class FreeRouteFactory : Factory<Vector3, FreeRouteController>
        {
        }
    }
}
