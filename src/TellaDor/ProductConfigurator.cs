/*
 * Starts the simulator once its services are ready. Zenject calls Resolve with the orchestrator
 * and the FSM factory. The simulator then either starts at once or waits for the orchestrator's
 * completion callback. Starting means building the simulator FSM object through the factory and
 * sending one start event to every PlayMaker FSM on it. The event name depends on whether
 * training-manager files are present.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Zenject;
using TellaDor.Services;

namespace TellaDor
{
    public class ProductConfigurator : MonoBehaviour
    {
        public string InitialFsmEventName = "StartSimulator";
        public string InitialTmFsmEventName = "StartTMSimulator";

        private GlobalOrchestratorFromList _globalOrchestrator;
        private ProductFsmFactory _fsmFactory;
        private bool _LoadFailed;

        [Inject]
        void Resolve(GlobalOrchestratorFromList orchestrator, ProductFsmFactory productFsmFactory)
        {
            _globalOrchestrator = orchestrator;
            _fsmFactory = productFsmFactory;

            // if services are already initialized the simulator is started right away
            if (_globalOrchestrator.AreServiceInitialized)
            {
                StartSimulator();
                return;
            }
            else
            {
                // I don't want to get a infinite lock with "WaitUntil"
                // use a call back instead
                _globalOrchestrator.OnInitializationComplete += HandleOnInitializationComplete;
                // On failure the reason is only logged and the simulator is not started.
                _globalOrchestrator.OnLoadFailed += HandleOnLoadFailed;
                // let Unity OnAwake finish
                // after OnAwake is the first frame and SimulatorServices are loaded in second frame
                StartCoroutine(Initialize());
            }
        }

        /// <summary>
        /// Delays the orchestrator's Initialize call by 0.1 seconds of scaled time. The handlers
        /// are subscribed before this runs, so a completion raised during Initialize is still
        /// received.
        /// </summary>
        private IEnumerator Initialize()
        {
            yield return new WaitForSeconds(0.1f);
            _globalOrchestrator.Initialize();
        }

        private void HandleOnInitializationComplete()
        {
            // Unsubscribes first so a later completion event does not start the simulator a second
            // time.
            _globalOrchestrator.OnInitializationComplete -= HandleOnInitializationComplete;
            StartSimulator();
        }

        private void HandleOnLoadFailed(int errorGroup, int errorCode, string reason)
        {
            Debug.LogError(reason);
        }

        private void StartSimulator()
        {
            string eventName = InitialFsmEventName;
            // The path is relative to the process working directory; one or more files matching
            // *.tm there switch to the TM start event.
            if (Directory.Exists("TrainingManager")
                && Directory.GetFiles("TrainingManager", "*.tm").Length > 0)
                eventName = InitialTmFsmEventName;

            var SimulatorFsm = _fsmFactory.CreateSimulatorFsm();
            PlayMakerFSM[] playMakerFSMs = SimulatorFsm.GetComponents<PlayMakerFSM>();
            foreach (var playMakerFsm in playMakerFSMs)
            {
                playMakerFsm.SendEvent(eventName);
            }
        }
    }
}
