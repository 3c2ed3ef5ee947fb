using agxCollide;
using UnityEngine;

namespace VehicleDynamics.AGX
{
    /// <summary>
    /// An AGX lifting mast: the fork contacts with pallets and the ground.
    /// </summary>
    public interface ILifterAGX
    {
        void NotifyCollision(GameObject collisionSource, GeometryContact geometryContact, Tags[] tags);
        void NotifyIsNotTouchingGround();
        void NotifyIsPalletLoaded(GameObject loadedPallet);
        void NotifyIsPalletUnloaded(GameObject unloadedPallet);
        void NotifyTouchingGround(GameObject collisionSource);
    }
}
