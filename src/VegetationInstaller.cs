/*
 * Zenject installer that binds the vegetation service prefab both as IVegetationService and as an
 * ISceneService, each through its own AsSingle binding.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;

public class VegetationInstaller : JALTALORMonoInstaller
{
    [SerializeField]
    private GameObject _vegetationServicePrefab;

    public override void InstallBindings()
    {
        Container.Bind<IVegetationService>().To<VegetationService>().FromPrefab(_vegetationServicePrefab).AsSingle();
        Container.Bind<ISceneService>().To<VegetationService>().FromPrefab(_vegetationServicePrefab).AsSingle();
    }
}
