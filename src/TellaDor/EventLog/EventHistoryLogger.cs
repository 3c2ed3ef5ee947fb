using System;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace TellaDor.EventLog
{
    /// <summary>
    /// Keeps the history of the events of the exercise: once the scene is loaded, the initial event, then every
    /// event that its event factories (the environment's) raise.
    /// </summary>
    public class EventHistoryLogger : MonoBehaviour, IDisposable
    {
        [Inject] private IOrchestrator orchestrator;
        [Inject] private DiContainer container;

        private readonly List<IEventFactory> factories = new List<IEventFactory>();

        private readonly string logTag = typeof(EventHistoryLogger).Name;

        public List<EventHistoryLog> Events { get; } = new List<EventHistoryLog>();

        private void Start()
        {
            orchestrator.OnLoadComplete += OnLoadComplete;
        }

        private void OnLoadComplete()
        {
            orchestrator.OnLoadComplete -= OnLoadComplete;

            Events.Add(new EventHistoryLog((int)OrchestratorEventID.INITIAL_EVENT, 0f));
            AddFactory(container.Instantiate<EnvironmentEventFactory>());
        }

        private void AddFactory(IEventFactory factory)
        {
            factories.Add(factory);
            factory.OnEvent += OnEvent;
        }

        private void OnEvent(EventHistoryLog eventLog)
        {
            Debug.Log(logTag + " " + eventLog);
            Events.Add(eventLog);
        }

        public void Dispose()
        {
            foreach (IEventFactory factory in factories)
            {
                factory.OnEvent -= OnEvent;
                factory.Dispose();
            }
            factories.Clear();
        }
    }
}
