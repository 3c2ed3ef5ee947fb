/*
 * Registers, for a debug scene, the traffic vehicle factory and DebugTrafficService from assigned
 * prefabs. Each is bound under its own interface and also as ISceneService. Two prefab-based
 * factories are then added and restricted to DebugTrafficService. Prefab references come from
 * serialized fields and the nested Settings, so all of them must be assigned in the Inspector
 * before InstallBindings runs.
 */
using TellaDor.Services;
using System;
using UnityEngine;
using Zenject;

namespace Assets.platform.installers
{
    public class DebugTrafficInstaller : SMKMonoInstaller
    {
        public Settings settings;
                                
        [SerializeField] private GameObject _trafficService;

        [SerializeField] private TrafficVehicleFactoryService _trafficVehiclesFactory;
        
        public override void InstallBindings()
        {            
            // Only the component's GameObject is used as the prefab, and the field must be
            // assigned or this line throws.
            Container.Bind<VehicleFactory.ITrafficVehicleFactoryService>().To<TrafficVehicleFactoryService>().FromPrefab(_trafficVehiclesFactory.gameObject).AsSingle();
            Container.Bind<ISceneService>().To<TrafficVehicleFactoryService>().FromPrefab(_trafficVehiclesFactory.gameObject).AsSingle();

            Container.Bind<ITrafficService>().To<DebugTrafficService>().FromPrefab(_trafficService).AsSingle();
            Container.Bind<ISceneService>().To<DebugTrafficService>().FromPrefab(_trafficService).AsSingle();

            // WhenInjectedInto keeps these two factories visible only to DebugTrafficService and
            // not to other consumers.
            Container.BindFactory<EncapsulateColliderUtility, DebugTrafficService.ColliderFactory>()
                .FromPrefab(settings.encapsulateColliderPrefab.gameObject)
                .WhenInjectedInto<DebugTrafficService>();

            Container.BindFactory<JALTALORTrafficPlayerFinder, DebugTrafficService.PlayerFinderFactory>()
                .FromPrefab(settings.PlayerFinder.gameObject)
                .WhenInjectedInto<DebugTrafficService>();
        }

        [System.Serializable]
        public class Settings
        {
            public EncapsulateColliderUtility encapsulateColliderPrefab;

            public JALTALORTrafficPlayerFinder PlayerFinder;
        }
    }
}
