using System;
using System.Collections.Generic;
using FENVENIA.DeformableSurfaceCulling;
using UnityEngine;

namespace Legacy.Culling
{
    /// <summary>
    /// Culling of the deformable surfaces of the snow sceneries: the culling spheres of the snow system load a
    /// surface while the cameras see them and destroy it when they stop; this manager tells when a surface is
    /// spawned or destroyed and keeps the list of the surfaces in the scene now.
    /// </summary>
    public class CullingManager : MonoBehaviour
    {
        private readonly List<DeformableSurface> currentDeformableSurfaces = new List<DeformableSurface>();

        public event Action<DeformableSurface> OnDeformableSurfaceSpawn;
        public event Action<DeformableSurface> OnDeformableSurfaceDestroy;

        private void Awake()
        {
            foreach (SphereCullingFromBundleController sphere in FindObjectsOfType<SphereCullingFromBundleController>())
            {
                sphere.OnSpawn += DeformableSurfaceSpawned;
                sphere.OnDestroy += DeformableSurfaceDestroyed;
            }
        }

        /// <summary>
        /// The deformable surfaces in the scene now (the list follows the spawns and destructions).
        /// </summary>
        public List<DeformableSurface> CurrentDeformableSurfaces()
        {
            return currentDeformableSurfaces;
        }

        private void DeformableSurfaceSpawned(DeformableSurface deformableSurface)
        {
            currentDeformableSurfaces.Add(deformableSurface);
            OnDeformableSurfaceSpawn?.Invoke(deformableSurface);
        }

        private void DeformableSurfaceDestroyed(DeformableSurface deformableSurface)
        {
            OnDeformableSurfaceDestroy?.Invoke(deformableSurface);
            currentDeformableSurfaces.Remove(deformableSurface);
        }
    }
}
