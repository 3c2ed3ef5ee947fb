/*
 * Acts only on products whose key matches a fixed list. For those it binds the mining operations
 * service from a prefab under IMiningOperationsService and ISceneService, a factory that builds
 * DeformableMeshLODController from a DeformableMeshZone, and NetworkPhysicsManager from a
 * Resources prefab. On any other product nothing is bound, so these types must not be requested
 * there.
 */
using Assets.tellador.platform.DeformableMeshes;
using TellaDor.Services;
using UnityEngine;

namespace Assets.platform.installers
{
    public class MiningOperationsServiceInstaller: SMKMonoInstaller
    {
        [SerializeField] private GameObject _miningOperationsServicePrefab;

        public override void InstallBindings()
        {
            if (IsDeformableMeshProduct())
            {
                Container.BindFactory<DeformableMeshZone, DeformableMeshLODController,
                    DeformableMeshLODFactory>();
                Container.Bind<IMiningOperationsService>().To<MiningOperationsService>()
                    .FromPrefab(_miningOperationsServicePrefab).AsSingle();
                Container.Bind<ISceneService>().To<MiningOperationsService>().FromPrefab(_miningOperationsServicePrefab)
                    .AsSingle();
                // The unload zones' checkers ask for the network physics of the machines (nothing else bound it).
                Container.Bind<NetworkPhysicsManager>().FromPrefabResource("NetworkPhysicsManager").AsSingle();
                // Also binding it as IInitializable makes the container call its Initialize, and
                // both bindings load the same Resources prefab name.
                Container.Bind<Zenject.IInitializable>().To<NetworkPhysicsManager>().FromPrefabResource("NetworkPhysicsManager").AsSingle();
            }
        }
        
        private bool IsDeformableMeshProduct()
        {
            // The comparison is exact and case-sensitive, so any key outside the list, including
            // null, yields false.
            var productModel = Configuration.ProductModel.ProductKey;
            return productModel == "MS" || productModel == "MSPI" || productModel == "MQ" ||
                   productModel == "MQPI" || 
                   productModel == "MQBL" || productModel == "MQWL" || productModel == "MQBLPI" ||
                   productModel == "MQWLPI" || productModel == "MQBDZ";
        }
    }
}
