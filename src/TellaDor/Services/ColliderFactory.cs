using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Creates the collider that encapsulates the user vehicle, for the traffic to notice it from every side.
    /// </summary>
    public class ColliderFactory : Factory<EncapsulateColliderUtility>
    {
    }
}
