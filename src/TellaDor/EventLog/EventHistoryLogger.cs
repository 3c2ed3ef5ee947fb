using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using TellaDor.Services;
using TellaDor.Services.Infraction;
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.Breakdown;
using Zenject;

namespace TellaDor.EventLog
{
    /// <summary>
    /// Keeps the history of the events of the exercise: once the scene is loaded, the initial event, then every
    /// event that its event factories (the environment's) raise and every breakdown of the user vehicle, and every
    /// infraction that the infraction service notifies. At the end of the exercise it hands the history and the
    /// infractions to the exercise's result (the global FSM variable gExerciseResult, which EndExerciseAction sends in
    /// the session end report).
    /// </summary>
    public class EventHistoryLogger : MonoBehaviour, IDisposable, IFinalizeInExercise
    {
        private const string ExerciseResultVariable = "gExerciseResult";

        [Inject] private IOrchestrator orchestrator;
        [Inject] private DiContainer container;
        [Inject] private IVehicleService vehicleService;
        [Inject] private IContextService contextService;
        [Inject] private ILocalizationService localizationService;
        [Inject] private SMKTimeManager timeManager;
        [Inject] private IInfractionService infractionService;

        private readonly List<IEventFactory> factories = new List<IEventFactory>();
        private IBreakdownController breakdownController;

        private readonly string logTag = typeof(EventHistoryLogger).Name;

        public List<EventHistory> Events { get; } = new List<EventHistory>();

        public List<HistoryLog> Infractions { get; } = new List<HistoryLog>();

        private void Start()
        {
            orchestrator.OnLoadComplete += OnLoadComplete;
            SubscribeToFlow(orchestrator);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeFinalizeInExercise(this);
        }

        private void OnLoadComplete()
        {
            orchestrator.OnLoadComplete -= OnLoadComplete;

            Events.Add(new EventHistoryLog((int)OrchestratorEventID.INITIAL_EVENT, 0f));
            AddFactory(container.Instantiate<EnvironmentEventFactory>());
            infractionService.SubscribeAnyInfraction(OnInfraction);

            // The user vehicle's breakdowns (a replay or the Training Manager's editor has no user vehicle).
            breakdownController = ObjectUtil.IsNotNull(vehicleService.MainVehicle) ? vehicleService.MainVehicle.BreakdownController : null;
            if (ObjectUtil.IsNotNull(breakdownController))
            {
                breakdownController.OnBrokendown += OnBreakdown;
            }
        }

        private void AddFactory(IEventFactory factory)
        {
            factories.Add(factory);
            factory.OnEvent += OnEvent;
        }

        private void OnBreakdown(Breakdown breakdown)
        {
            OnEvent(new BreakdownHistoryLog(breakdown, timeManager.GetCurrentTime(), localizationService));
        }

        // An efficiency infraction goes to the report as its own subtype.
        private void OnInfraction(InfractionEventData infraction)
        {
            HistoryLog infractionLog = infraction.Category == Category.Efficiency
                ? new EfficiencyHistoryLog(infraction, timeManager.GetCurrentTime(), localizationService)
                : new HistoryLog(infraction, timeManager.GetCurrentTime(), localizationService);
            Debug.Log(logTag + " " + infractionLog);
            Infractions.Add(infractionLog);
        }

        private void OnEvent(EventHistory eventLog)
        {
            Debug.Log(logTag + " " + eventLog);
            Events.Add(eventLog);
        }

        /// <summary>
        /// The exercise is over: its result gets the history, the time it lasted (and the statistics that the context
        /// holds).
        /// </summary>
        public void FinalizeInExercise()
        {
            ExerciseResult result = ScriptableObject.CreateInstance<ExerciseResult>();
            result.Statistics = contextService.CurrentExerciseStatistics ?? new Dictionary<string, string>();
            result.Events = new List<EventHistory>(Events);
            result.Infractions = new List<HistoryLog>(Infractions);
            result.ExerciseTime = timeManager.GetCurrentTime();
            FsmVariables.GlobalVariables.GetFsmObject(ExerciseResultVariable).Value = result;
            Debug.Log(logTag + " " + Events.Count + " events and " + Infractions.Count + " infractions in the exercise's result");
        }

        public void Dispose()
        {
            foreach (IEventFactory factory in factories)
            {
                factory.OnEvent -= OnEvent;
                factory.Dispose();
            }
            factories.Clear();
            infractionService.UnSubscribeAnyInfraction(OnInfraction);

            if (ObjectUtil.IsNotNull(breakdownController))
            {
                breakdownController.OnBrokendown -= OnBreakdown;
            }
        }
    }
}
