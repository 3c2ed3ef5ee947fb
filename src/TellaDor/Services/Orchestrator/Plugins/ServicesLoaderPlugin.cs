/*
 * Resolves every ISceneService from the container and walks initializationOrder with
 * currentService as a cursor. Each step finds the first service that is an instance of the listed
 * type, subscribes to its events, starts InitializeInScene and returns. OnServiceReady records the
 * service and resumes the walk. A listed type whose service is already initialized is skipped, and
 * a missing or failed service reports a plugin error and stops the walk. initializedServices then
 * drives the exercise end, the finalization and the reboot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TellaDor.HUD;
using Zenject;

namespace TellaDor.Services.Orchestrator.Plugins
{
    /// <summary>
    /// Initializes the scene services (those the scene's container holds) one after the other, in the order of the configured list
    /// (see ServicesInitializationList), with the exercise of the exercise configuration plugin: each one through
    /// InitializeInScene and its OnServiceReady / OnServiceFailed events. Then ends the exercise on them, finalizes
    /// them (in reverse order) and reboots them.
    /// </summary>
    public class ServicesLoaderPlugin : OrchestratorPlugin, IServicesLoaderPlugin
    {
        [Inject(Id = "initializationOrder")] private List<Type> initializationOrder;
        [Inject] private DiContainer container;
        [Inject] private IExerciseConfigurationPlugin exerciseConfigurationPlugin;

        private readonly List<ISceneService> initializedServices = new List<ISceneService>();
        private List<ISceneService> services;

        private IHUDMessage progressMessage;
        private int currentService;

        public override void Initialize(IHUDMessage progressMessage)
        {
            this.progressMessage = progressMessage;
            services = container.ResolveAll<ISceneService>();
            currentService = 0;
            initializedServices.Clear();

            InitializeNextService();
        }

        void InitializeNextService()
        {
            // The loop repeats only for skipped services. Every started service makes the method
            // return, and its ready callback resumes the walk, so services start one at a time.
            while (currentService < initializationOrder.Count)
            {
                Type type = initializationOrder[currentService++];
                // IsInstanceOfType lets an interface or base type select a service. When several
                // services match, the first one resolved is used.
                ISceneService service = services.FirstOrDefault(item => type.IsInstanceOfType(item));
                if (ObjectUtil.IsNull(service))
                {
                    PluginError(ErrorCodes.GROUP_ORCHESTRATOR, ErrorCodes.CODE_ORCHESTRATOR_SERVICE_NOTFOUND, string.Format("Service [{0}] not found", type));
                    return;
                }
                if (initializedServices.Contains(service))
                {
                    continue;
                }

                // currentService is already incremented here, so with eight types the first
                // service logs (1/8).
                UnityEngine.Debug.Log(logTag + " Initializing service [" + service.ServiceName + "] (" + currentService + "/" + initializationOrder.Count + ")");
                progressMessage.message = service.ServiceName;
                // Subscribing before InitializeInScene lets a service that finishes synchronously
                // still reach the handlers.
                service.OnServiceReady += OnServiceReady;
                service.OnServiceFailed += OnServiceFailed;
                service.InitializeInScene(exerciseConfigurationPlugin.ExerciseConfiguration);
                return;
            }

            PluginInitialized();
        }

        void OnServiceReady(IService service)
        {
            // Unsubscribing first stops any later event from this service from advancing the walk
            // again.
            service.OnServiceReady -= OnServiceReady;
            service.OnServiceFailed -= OnServiceFailed;
            UnityEngine.Debug.Log(logTag + " Service [" + service.ServiceName + "] ready");

            // The cast holds because only services taken from the resolved ISceneService list are
            // subscribed.
            initializedServices.Add((ISceneService)service);
            InitializeNextService();
        }

        void OnServiceFailed(IService service, int groupCode, int errorCode, string reason)
        {
            service.OnServiceReady -= OnServiceReady;
            service.OnServiceFailed -= OnServiceFailed;

            PluginError(groupCode, errorCode, string.Format("Service [{0}] failed: {1}", service.ServiceName, reason));
        }

        public void FinalizeInExercise()
        {
            foreach (ISceneService service in initializedServices)
            {
                service.OnExerciseEndInScene();
            }
        }

        public void FinalizeInScene()
        {
            // This runs in reverse order of initialization, so the last service initialized is
            // finalized first.
            for (int idx = initializedServices.Count - 1; idx >= 0; idx--)
            {
                initializedServices[idx].FinalizeInScene();
            }
        }

        public IEnumerator Reboot()
        {
            // The loop works over a copy, and it yields each Reboot, so that under a coroutine the
            // next reboot starts only after the previous one's enumerator finishes.
            foreach (IRebootable rebootable in initializedServices.OfType<IRebootable>().ToList())
            {
                yield return rebootable.Reboot();
            }
        }

        public override void Dispose()
        {
            // Dispose only forgets the services and doesn't call FinalizeInScene on them.
            initializedServices.Clear();
            base.Dispose();
        }
    }
}
