using agxCollide;
using UnityEngine;

namespace VehicleDynamics.AGX
{
    /// <summary>
    /// Handler of a contact of the forks with an object, with the tags of the object.
    /// </summary>
    public delegate void ForkCollision(GameObject collisionSource, GeometryContact geometryContact, Tags[] tags);
}
