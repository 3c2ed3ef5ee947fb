/*
 * Initializes the injected global services one at a time, in the injected type order, waiting for
 * each service's ready event before starting the next. Services are first mapped by the interfaces
 * they implement, and the first service found for each listed type wins. A listed type with no
 * service, or a service that fails, stops the chain and reports the error. Once all services are
 * ready the completion event fires, and later Initialize calls fire it again without
 * reinitializing. Separately, the class loads and unloads the simulation scene additively.
 */
using TellaDor.Exceptions;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// Initializes the global services one after the other, in the order of the configured list
    /// (see ServicesInitializationList): each one through GlobalInitialization and its OnServiceReady /
    /// OnServiceFailed events.
    /// </summary>
    public class GlobalOrchestratorFromList
    {
        public event LoadComplete OnInitializationComplete;
        public event LoadFailed OnLoadFailed;

        public bool AreServiceInitialized { get; private set; }

        [Inject] private List<IGlobalService> services;
        [Inject(Id = "globalInitializationOrder")] private List<Type> initializationOrder;
        [Inject] private IErrorHandler errorHandler;

        private const string SimulationScene = "SimulationScene";

        private readonly string logTag = "GlobalOrchestratorFromList";

        /// <summary>
        /// A service implementing several listed interfaces appears under each of them.
        /// </summary>
        private readonly Dictionary<Type, IGlobalService> servicesMap = new Dictionary<Type, IGlobalService>();

        /// <summary>
        /// Index of the next entry of initializationOrder to start. It is advanced before the
        /// service starts, so the progress log shows it one-based.
        /// </summary>
        private int currentService;
        private bool initializing;

        public void Initialize()
        {
            if (AreServiceInitialized)
            {
                if (OnInitializationComplete != null)
                {
                    OnInitializationComplete();
                }
                return;
            }
            // A run already waiting on a service is not restarted; the pending run's events report
            // the outcome.
            if (initializing)
            {
                return;
            }
            initializing = true;
            currentService = 0;

            // Also runs when a failed run is retried. The map is not cleared, and the ContainsKey
            // check keeps existing entries from being added twice.
            ServicesToMap();
            InitializeNextService();
        }

        /// <summary>
        /// The product's FSM goes to the exercise: the simulation scene is loaded beside the current one (as
        /// LoadSimScene does); its scene orchestrator loads the exercise.
        /// </summary>
        public void OnGoToSimulation()
        {
            Debug.Log(logTag + " Going to simulation");
            SceneManager.LoadScene(SimulationScene, LoadSceneMode.Additive);
        }

        /// <summary>
        /// The exercise has been finalized: the simulation scene is unloaded and the product's FSM goes on in the menus.
        /// </summary>
        public void OnBackFromSimulation()
        {
            Debug.Log(logTag + " Back from simulation");
            if (SceneManager.GetSceneByName(SimulationScene).isLoaded)
            {
                SceneManager.UnloadSceneAsync(SimulationScene);
            }
        }

        void ServicesToMap()
        {
            foreach (IGlobalService service in services)
            {
                foreach (Type type in service.GetType().GetInterfaces())
                {
                    if (initializationOrder.Contains(type) && !servicesMap.ContainsKey(type))
                    {
                        Debug.Log("Map [" + type + "] -> [" + service + "]");
                        servicesMap.Add(type, service);
                    }
                }
            }
        }

        void InitializeNextService()
        {
            while (currentService < initializationOrder.Count)
            {
                Type type = initializationOrder[currentService++];
                IGlobalService service;
                if (!servicesMap.TryGetValue(type, out service))
                {
                    OnError(null, 43, 1, string.Format("Service [{0}] not found", type));
                    return;
                }
                // Services that are already ready, including those a failed run got through, are
                // skipped, so a retry resumes at the first unfinished one.
                if (service.IsServiceReady)
                {
                    Debug.Log(logTag + " Service [" + service.ServiceName + "] already initialized");
                    continue;
                }

                Debug.Log(logTag + " Initializing service [" + service.ServiceName + "] (" + currentService + "/" + initializationOrder.Count + ")");
                // Handlers are attached before GlobalInitialization because a service may report
                // ready synchronously inside that call, as the scenery service does. The chain
                // then continues recursively through OnServiceReady.
                service.OnServiceReady += OnServiceReady;
                service.OnServiceFailed += OnError;
                service.GlobalInitialization();
                return;
            }
            OnServicesInitialized();
        }

        void OnServiceReady(IService service)
        {
            // Detaching first keeps a service that signals again from advancing the chain twice.
            service.OnServiceReady -= OnServiceReady;
            service.OnServiceFailed -= OnError;
            Debug.Log(logTag + " Service [" + service.ServiceName + "] ready");

            InitializeNextService();
        }

        void OnServicesInitialized()
        {
            initializing = false;
            AreServiceInitialized = true;
            Debug.Log(logTag + " All global services initialized");

            if (OnInitializationComplete != null)
            {
                OnInitializationComplete();
            }
        }

        void OnError(IService service, int groupCode, int errorCode, string reason)
        {
            // A null service means the failure came from the orchestrator itself, as with a listed
            // type that has no mapped service.
            if (service != null)
            {
                service.OnServiceReady -= OnServiceReady;
                service.OnServiceFailed -= OnError;
                reason = string.Format("Service [{0}] failed: {1}", service.ServiceName, reason);
            }
            // Clearing the flag lets a later Initialize call retry, resuming from the first
            // service that is not ready.
            initializing = false;
            Debug.LogError(logTag + " " + reason);
            errorHandler.RaiseError(groupCode, errorCode, reason);

            if (OnLoadFailed != null)
            {
                OnLoadFailed(groupCode, errorCode, reason);
            }
        }
    }
}
