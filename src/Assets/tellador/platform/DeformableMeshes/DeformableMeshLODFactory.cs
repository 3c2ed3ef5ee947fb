using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace Assets.tellador.platform.DeformableMeshes
{
    /// <summary>
    /// Creates the LOD controller of a deformable mesh zone: a new GameObject under the zone with the controller,
    /// injected, that works on that zone.
    /// </summary>
    public class DeformableMeshLODFactory : Factory<DeformableMeshZone, DeformableMeshLODController>
    {
        [Inject] private DiContainer _container;

        public override DeformableMeshLODController Create(DeformableMeshZone zone)
        {
            GameObject lodObject = new GameObject(zone.name + "_LOD");
            lodObject.transform.parent = zone.transform;
            lodObject.transform.localPosition = Vector3.zero;

            DeformableMeshLODController lod = (DeformableMeshLODController)_container.InstantiateComponent(typeof(DeformableMeshLODController), lodObject);
            lod.MeshZone = zone;
            return lod;
        }
    }
}
