/*
 * Chooses which traffic service implementation to bind, then binds the vehicle factory and the
 * collider and player-finder factories. The default service and factory prefabs come from
 * serialized fields. In training-manager mode the service is replaced with FakeTrafficService;
 * otherwise a custom services definition may override the service prefab, the factory prefab or
 * both. The concrete type bound is the ITrafficService component found on the chosen prefab, and
 * that same type limits where the factories can be injected.
 */
using TellaDor.Services;
using System;
using UnityEngine;
using Zenject;

namespace Assets.platform.installers
{
    public class TrafficInstaller : SMKMonoInstaller
    {
        public Settings settings;
                                 
        [SerializeField] private GameObject _trafficService;
        [SerializeField] private GameObject _trainingManagerTrafficService;
        [SerializeField] private GameObject _trafficVehiclesFactory;
        
        public override void InstallBindings()
        {
            // The default prefab must carry an ITrafficService component, because a null result
            // makes the GetType calls below throw.
            var service = _trafficService.GetComponent<ITrafficService>();            
            var service2Create = _trafficService;     

            // Check For TrainingManager
            if (SimMode.IsTrainingManagerMode())
            {
                Container.Bind<ITrafficService>().To<FakeTrafficService>().AsSingle();
                Container.Bind<ISceneService>().To<FakeTrafficService>().AsSingle();
            }
            else
            {
                var serviceDefinition = CustomServicesDefinition(Container);
                if (serviceDefinition != null)
                {                              
                    if (serviceDefinition.TrafficServiceImpl != null)
                    {
                        service = serviceDefinition.TrafficServiceImpl.GetComponent<ITrafficService>();
                        service2Create = serviceDefinition.TrafficServiceImpl;
                    }

                    if (serviceDefinition.TrafficVehicleFactoryImpl != null)
                    {
                        _trafficVehiclesFactory = serviceDefinition.TrafficVehicleFactoryImpl;
                    }
                }

                // Binding by runtime type lets any prefab with an ITrafficService component serve
                // here without naming its class.
                Container.Bind<ITrafficService>().To(service.GetType()).FromPrefab(service2Create).AsSingle();
                Container.Bind<ISceneService>().To(service.GetType()).FromPrefab(service2Create).AsSingle();
            }         
            
            Container.Bind<VehicleFactory.ITrafficVehicleFactoryService>().To<TrafficVehicleFactoryService>().FromPrefab(_trafficVehiclesFactory.gameObject).AsSingle();
            Container.Bind<ISceneService>().To<TrafficVehicleFactoryService>().FromPrefab(_trafficVehiclesFactory.gameObject).AsSingle();
                                    
            // In training-manager mode, service still holds the default prefab's component, so
            // this condition names that type there rather than FakeTrafficService.
            Container.BindFactory<EncapsulateColliderUtility, TrafficService.ColliderFactory>()
                .FromPrefab(settings.encapsulateColliderPrefab.gameObject)
                .WhenInjectedInto(service.GetType());

            Container.BindFactory<JALTALORTrafficPlayerFinder, TrafficService.PlayerFinderFactory>()
                .FromPrefab(settings.PlayerFinder.gameObject)
                .WhenInjectedInto(service.GetType());
        }

        [System.Serializable]
        public class Settings
        {
            public EncapsulateColliderUtility encapsulateColliderPrefab;

            public JALTALORTrafficPlayerFinder PlayerFinder;
        }
    }
}
