using UnityEngine;

namespace RouteCreator
{
    /// <summary>
    /// Minimal implementation needed to exposte 
    /// an object to the ADCanvas AttributesManager
    /// </summary>
    public interface IAttributesExposable
    {
        Transform transform { get;set; }
        GameObject gameObject { get;}
        /// <summary>
        /// Kind flags queried alongside the AssetType value returned by type.
        /// </summary>
        bool isPedestrian { get; }
        bool isVehicle { get; }
        bool isBall { get; }
        bool isBicycle { get; }

        Animator animator { get;set; }
        bool lights { get;set; }
        /// <summary>
        /// Read-only here, so only the implementer advances the travelled distance.
        /// </summary>
        float distanceTraveled { get;}
    
        AssetType type { get;}
    }
    public enum AssetType
    {
        pedrestrian,
        vehicle,
        ball,
        logsimVehicle
    }
}
