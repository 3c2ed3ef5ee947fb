using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// The environment components of the scene: its environment events (the dust cloud, the deformable surfaces), a
    /// prefab that the environment service initializes under its own transform. A scenery without them has none.
    /// </summary>
    public class EnvironmentComponents : IEnvironmentComponents
    {
        [InjectOptional(Id = "environmentEvents")] private GameObject environmentEventsPrefab;
        [Inject] private DiContainer container;

        public event Action OnReady;

        public bool IsReady { get; private set; }

        public DustCloudEnvironment DustCloudEnvironment { get; private set; }

        public IDeformableSurfaceEnvironment DeformableSurfaceEnvironment { get; private set; }

        public GameObject EnvEvents { get; private set; }

        public void Initialize(Transform transform)
        {
            if (ObjectUtil.IsNotNull(environmentEventsPrefab))
            {
                EnvEvents = container.InstantiatePrefab(environmentEventsPrefab);
                EnvEvents.transform.SetParent(transform, false);
                DustCloudEnvironment = EnvEvents.GetComponentInChildren<DustCloudEnvironment>();
                DeformableSurfaceEnvironment = EnvEvents.GetComponentInChildren<IDeformableSurfaceEnvironment>();
            }

            IsReady = true;
            OnReady?.Invoke();
        }

        /// <summary>
        /// The graphic vehicle that drives on the deformable surfaces when there is no physics vehicle (the replay's).
        /// </summary>
        public void SetGraphicVehicle(GameObject vehicle)
        {
            if (ObjectUtil.IsNotNull(DeformableSurfaceEnvironment))
            {
                DeformableSurfaceEnvironment.SetReplayVehicle(vehicle);
            }
        }
    }
}
