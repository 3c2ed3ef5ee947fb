using System.Collections.Generic;
using UnityEngine;

namespace VehicleDynamics.AGX
{
    /// <summary>
    /// An AGX object whose contacts the collisions service reports to the listeners added for it: its geometries, its
    /// object, the tags of the objects it collides with (any, when it names none) and the time of its last contact.
    /// </summary>
    public interface ICollisionable
    {
        List<Tags> CollisionWith { get; }

        agxCollide.Geometry[] NativeGeometries { get; }

        GameObject GameObject { get; }

        double LastCollision { get; set; }
    }
}
