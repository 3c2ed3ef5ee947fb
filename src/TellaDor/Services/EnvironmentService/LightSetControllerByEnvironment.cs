/*
 * Switches a serialized set of LightSetController children off when the daytime is DAY and on for
 * any other daytime, following the environment service. Zenject injection registers the component
 * with the orchestrator for the scene-initialize and scene-finalize phases. Initialize subscribes
 * to configuration changes and applies the current daytime at once; finalize removes that
 * subscription. Change events are only handled between these two calls.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Services.EnvironmentService
{
    public class LightSetControllerByEnvironment : MonoBehaviour, IInitializeInScene, IFinalizeInScene
    {
        #region AGX Members
        
        private IEnvironmentService environmentService;

        /// <summary>
        /// Filled in the inspector or by Reset. TurnOn and TurnOff iterate it directly, so it must
        /// be assigned and hold no null entries.
        /// </summary>
        [SerializeField]
        private LightSetController[] lightSetController;

        #endregion AGX Members

        #region AGX Methods
        [Inject]
        private void Inject(IOrchestrator orchestrator, IEnvironmentService environmentService)
        {
            this.environmentService = environmentService;

            SubscribeToFlow(orchestrator);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
            orchestrator.SubscribeFinalizeInScene(this);
        }

        public void InitializeInScene()
        {
            environmentService.OnEnvConfiguration += OnEnvironmentConfiguration;
            // Applies the daytime already configured at this point instead of waiting for the next
            // configuration event.
            ChangeLights(environmentService.EnvironmentConfig.CurrentDaytime);
        }

        public void FinalizeInScene()
        {
            environmentService.OnEnvConfiguration -= OnEnvironmentConfiguration;
        }

        void OnEnvironmentConfiguration(IEnvironmentConfiguration environmentConfiguration)
        {
            ChangeLights(environmentConfiguration.CurrentDaytime);
        }

        /// <summary>
        /// Only DAY turns the lights off; every other daytime value turns them on.
        /// </summary>
        void ChangeLights(EnvironmentParams.TDaytime daytime)
        {
            if (daytime == EnvironmentParams.TDaytime.DAY) {
                TurnOff();
            } else {
                TurnOn();
            }
        }

        private void TurnOn()
        {
            foreach (var item in lightSetController) {
                item.TurnOn();
            }
        }

        private void TurnOff()
        {
            foreach (var item in lightSetController) {
                item.TurnOff();
            }
        }
        
        void Reset()
        {
            // Unity calls Reset in the editor when the component is added or reset. Passing true
            // also collects controllers on inactive children.
            lightSetController = GetComponentsInChildren<LightSetController>(true);
        }

        #endregion AGX Methods
    }
}
