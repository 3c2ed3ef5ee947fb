/*
 * Shows engine smoke while the vehicle is overheated. Setup builds an OverHeatingEvent from the
 * smoke descriptor on the vehicle's 3D model root, its transform and the injected object-creation
 * service. Break and Repair fire and stop that smoke after the base state change.
 */
using TellaDor.Services;
using TellaDor.Vehicles;
using UnityEngine;
using Zenject;

namespace VehicleDynamics.Breakdown
{
    [System.Serializable]
    public class Overheating : global::VehicleDynamics.Breakdown.Breakdown
    {

        private IGameObjectCreationService _gameObjectCreationService;
        private OverHeatingEvent overHeatingEvent;
        private GameObject model;

        public override Id Id =>  Id.Overheating;
        public override string Locution => "Locution_0282";

        [Inject]
        private void Inject(IGameObjectCreationService gameObjectCreationService)
        {
			_gameObjectCreationService = gameObjectCreationService;
        }

		public override void Setup(IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);
            
			// Inject must run before Setup, because Init receives the creation service that Inject
			// stores; each Setup creates a fresh event.
			model = userVehicle.Model3D;
            var smokeDescriptor = model.GetComponent<OverHeatSmokeDescriptor>();
            overHeatingEvent = new OverHeatingEvent();
			overHeatingEvent.Init(smokeDescriptor, model.transform, _gameObjectCreationService);
        }

        public override void Break()
        {
            base.Break();
            overHeatingEvent.FireSmokeEvent();
        }

        public override void Repair()
        {
            base.Repair();
            overHeatingEvent.StopSmokeEvent();
        }
    }
}
