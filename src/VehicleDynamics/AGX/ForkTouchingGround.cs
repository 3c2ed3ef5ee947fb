using UnityEngine;

namespace VehicleDynamics.AGX
{
    /// <summary>
    /// Handler of the forks touching the ground.
    /// </summary>
    public delegate void ForkTouchingGround(GameObject collisionSource);
}
