using System;
using UnityEngine;

namespace TellaDor.Services.Algoryx.Plugins
{
    /// <summary>
    /// Notifies when a cargo breaks on collision.
    /// </summary>
    public interface ICargoCollisionPlugin : IAlgoryxCollisionPlugin
    {
        event Action<GameObject> OnCargoBroken;
        /// <summary>
        /// Receives the breaking contact, but OnCargoBroken subscribers get only the GameObject.
        /// </summary>
        void NotifyCargoBroken(GameObject gameObject1, agxCollide.GeometryContact geometryContact);
    }
}
