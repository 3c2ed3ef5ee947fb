/*
 * Binds only the global scenery service, loaded once from the "SceneryService" resources prefab
 * under all its interfaces, the same binding the simulation scene installer makes.
 */
using Core.CullingSystem;
using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Audio;
using TellaDor.SimulatorModes;
using Zenject;

using UnityEngine;

public class StartingSceneInstaller : JALTALORMonoInstaller
{
    public override void InstallBindings()
    {
        Debug.Log("StartingSceneInstaller Installing StartingSceneInstaller");
        Container.BindAllInterfaces<GlobalSceneryService>().To<GlobalSceneryService>().FromPrefabResource("SceneryService").AsSingle();
    }
}
