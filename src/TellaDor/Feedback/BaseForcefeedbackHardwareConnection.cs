using TellaDor.Services;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Sensor;
using Zenject;

namespace TellaDor.Feedback
{
    /// <summary>
    /// Base Plataforma Feedback Controller
    /// </summary>
    public abstract class BaseForcefeedbackHardwareConnection : MonoBehaviour, IFinalizeInScene
    {
        protected IVehicleService vehicleService;
        protected IOutputService hardwareConnection;
        protected IOrchestrator orchestrator;
        protected ISensorController mainVehicleSensorController;

        protected bool isReady;

        /// <summary>
        /// Subscriptions to vehicle-ready and scene finalization are made at injection time, before
        /// Start.
        /// </summary>
        [Inject]
        private void Inject(IVehicleService vehicleService, IOutputService hardwareConnection, IOrchestrator orchestrator)
        {
            this.vehicleService = vehicleService;
            this.hardwareConnection = hardwareConnection;
            this.orchestrator = orchestrator;

            vehicleService.SubscribeVehicleReady(OnVehicleReady);
            SubscribeToFlow(orchestrator);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeFinalizeInScene(this);
        }

        protected virtual void OnVehicleReady()
        {
            // The sensor controller is fetched before Init so subclasses can use it there.
            mainVehicleSensorController = vehicleService.MainVehicle.Dynamics.GetInteriorComponent<ISensorController>();
            Init();
        }

        private void Update()
        {
            // Nothing is sent to the hardware until IsReady returns true.
            if (!IsReady())
            {
                return;
            }

            UpdateHardwareFeedback();
        }

        /// <summary>
        /// The base only reports the flag. Setting it is left to subclasses.
        /// </summary>
        protected virtual bool IsReady()
        {
            return isReady;
        }

        /// <summary>
        /// Se ejecuta después de que el vehículo principal esté configurado
        /// </summary>
        public abstract void Init();

        /// <summary>
        /// Actualiza la información de telemetría de la simulación y actualiza el feedback hardware.
        /// Suele usarse en un ciclo continuo para actualizar el estado del Hardware permanentemente.
        /// </summary>
        public abstract void UpdateHardwareFeedback();

        /// <summary>
        /// Clearing the flag first stops Update from sending feedback on the next frame. Finish
        /// then releases the hardware.
        /// </summary>
        public void FinalizeInScene()
        {
            isReady = false;
            Finish();
        }
        
        /// <summary>
        /// Se ejecuta cuando el mundo da por terminada la tarea
        /// </summary>
        public abstract void Finish();
    }
}
