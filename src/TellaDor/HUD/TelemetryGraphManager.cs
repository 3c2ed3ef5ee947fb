/*
 * Samples values from the global telemetry service at a fixed rate and feeds them to the Graph
 * component on the same object. Subclasses only declare what to sample, in CreateChannels.
 * Sampling runs in a coroutine that starts only when OnPlay finds the manager injected, telemetry
 * not paused, the service ready or subscribed, the panel enabled and no run active. Service
 * events, OnEnable and OnDisable all lead into OnPlay or OnPause, and a not-ready event removes
 * the component.
 */
using System.Collections;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    [RequireComponent(typeof(Graph))]
    public abstract class TelemetryGraphManager : MonoBehaviour
    {
        /// <summary>
        /// Samples per second. The wait of 1/fps seconds is computed once when the coroutine
        /// starts, so 3 gives a point about every 0.333 s, and a change takes effect only on the
        /// next start.
        /// </summary>
        public float fps = 3f;

        /// <summary>
        /// One sampled telemetry id: either a graph channel with its index, or a text-only entry
        /// marked by channelId -1 that is displayed but never plotted.
        /// </summary>
        private class TelemetryToGraph
        {
            public int channelId;
            public TelemetryId telemetryId;
            public Text text;
            public float value;

            public TelemetryToGraph(int channelId, TelemetryId telemetryId)
            {
                this.channelId = channelId;
                this.telemetryId = telemetryId;
            }

            public TelemetryToGraph(Text text, TelemetryId telemetryId)
            {
                this.channelId = -1;
                this.telemetryId = telemetryId;
                this.text = text;
            }

            /// <summary>
            /// Stores the latest value and, when a Text is attached, writes it with two decimals;
            /// for example, 3.14159 becomes "3.14".
            /// </summary>
            public void UpdateValue(IGlobalTelemetryService telemetry)
            {
                value = telemetry.GetValue(telemetryId);
                if (ObjectUtil.IsNotNull(text))
                {
                    text.text = string.Format("{0:0.00}", value);
                } 
            }
        }

        private IGlobalTelemetryService _globalTelemetryService;
        /// <summary>
        /// Set by the service's ready event. OnPlay also accepts an active subscription while this
        /// is still false.
        /// </summary>
        private bool _telemetryReady;
        private bool _initialized = false;
        private bool _panelEnabled;
        /// <summary>
        /// Prevents a second sampling coroutine and keeps the loop alive; FinalizedGraphSimulation
        /// clears it.
        /// </summary>
        private bool _isRunning;
        private IEnumerator updateGraphCoroutine;
        private Graph graph;
        private List<TelemetryToGraph> channels;

        protected abstract void CreateChannels();

        /// <summary>
        /// The Graph is cached before CreateChannels, because AddChannel calls graph.CreateChannel.
        /// </summary>
        void Awake()
        {
            graph = GetComponent<Graph>();
            CreateChannels();
        }

        [Zenject.Inject]
        void Inject(IGlobalTelemetryService globalTelemetryService)
        {
            _globalTelemetryService = globalTelemetryService;
            _globalTelemetryService.OnSceneTelemetryServiceReady += OnReadyTelemetryService;
            _globalTelemetryService.OnSceneTelemetryServiceNoReady += OnNoReadyTelemetryService;
            _globalTelemetryService.OnPauseGraph += OnPause;
            _globalTelemetryService.OnPlayGraph += OnPlay;

            // Set before OnPlay so its first guard passes and sampling can start right after
            // injection.
            _initialized = true;
            OnPlay();
        }

        void OnPlay()
        {
            if (!_initialized)
                return;
            if (_globalTelemetryService.TelemetryPaused())
                return;
            // Proceeds when either the ready event has arrived or the service reports a
            // subscription.
            if (!(_telemetryReady || _globalTelemetryService.AmSubscribedToService()))
                return;
            if (!_panelEnabled || _isRunning)
                return;

            graph.PlayGraph();
            InitializeGraphSimulation();
        }

        void OnPause()
        {
            if (!_isRunning)
                return;

            // Pauses the graph display and stops the sampling coroutine; does nothing when no run
            // is active.
            graph.PauseGraph();
            FinalizedGraphSimulation();
        }

        /// <summary>
        /// id is the index that AddChannel returned by position, in call order.
        /// </summary>
        public void ShowChannel(int id, bool isVisible)
        {
            graph.SetChannelVisible(id, isVisible);
        }

        protected void AddChannel(Color c, TelemetryId telemetryId, bool useSecondYaxis)
        {
            if (channels == null)
            {
                channels = new List<TelemetryToGraph>();
            }
            // The id is the current list size, so it also counts earlier AddValue entries. For
            // example, after two channels and one value, the next channel gets 3.
            var id = channels.Count;
            channels.Add(new TelemetryToGraph(id, telemetryId));
            graph.CreateChannel(id, c, useSecondYaxis);
        }

        protected void AddValue(Text text, TelemetryId telemetryId)
        {
            if (channels == null)
            {
                channels = new List<TelemetryToGraph>();
            }
            // Text entries share the list with channels and are sampled on the same ticks, but
            // they get channelId -1 and no graph channel.
            channels.Add(new TelemetryToGraph(text, telemetryId));
        }

        IEnumerator UpdateGraph()
        {
            _isRunning = true;
            var wait = new WaitForSeconds(1f / fps);
            while (_isRunning)
            {
                // Every entry sampled in one tick shares this time stamp, the seconds since the
                // scene loaded, so points from different channels line up on the X axis.
                var time = Time.timeSinceLevelLoad;
                for (int i = 0; i < channels.Count; ++i)
                {
                    var channel = channels[i];
                    channel.UpdateValue(_globalTelemetryService);
                    // Skips plotting for text-only entries; their UpdateValue has already written
                    // the text.
                    if (!channel.channelId.Equals(-1))
                    {
                        var point = new Vector2(time, channel.value);
                        graph.AddPoint(channel.channelId, point);
                    }
                }
                // Refreshes once per tick, after every point has been added.
                graph.Refresh();
                yield return wait;
            }
        }

        void OnEnable()
        {
            _panelEnabled = true;
            OnPlay();
        }

        void OnDisable()
        {
            _panelEnabled = false;
            OnPause();
        }

        /// <summary>
        /// Clears the flags first so that a late OnPlay returns early. Then stops sampling and
        /// clears channels before unsubscribing from the service events.
        /// </summary>
        void OnDestroy()
        {
            _initialized = false;
            _telemetryReady = false;
            FinalizedGraphSimulation();
            RemoveChannels();

            if (ObjectUtil.IsNotNull(_globalTelemetryService))
            {
                _globalTelemetryService.OnSceneTelemetryServiceReady -= OnReadyTelemetryService;
                _globalTelemetryService.OnSceneTelemetryServiceNoReady -= OnNoReadyTelemetryService;
                _globalTelemetryService.OnPauseGraph -= OnPause;
                _globalTelemetryService.OnPlayGraph -= OnPlay;
            }
        }

        void OnReadyTelemetryService()
        {
            _telemetryReady = true;
        }

        /// <summary>
        /// Ignored before injection. Otherwise stops sampling, hides and clears every channel, then
        /// removes this component; the Graph component stays.
        /// </summary>
        void OnNoReadyTelemetryService()
        {
            if (!_initialized)
                return;

            _telemetryReady = false;
            FinalizedGraphSimulation();
            RemoveChannels();
            Destroy(this);
        }

        void FinalizedGraphSimulation()
        {
            if (ObjectUtil.IsNotNull(updateGraphCoroutine))
            {
                // Stops the exact enumerator that InitializeGraphSimulation started.
                StopCoroutine(updateGraphCoroutine);
            }
            _isRunning = false;
        }

        private void RemoveChannels()
        {
            if (ObjectUtil.IsNotNull(channels))
            {
                for (int i = 0; i < channels.Count; ++i)
                {
                    graph.SetChannelVisible(channels[i].channelId, false);
                }
                channels.Clear();
            }
        }

        private void InitializeGraphSimulation()
        {
            // The enumerator is kept so FinalizedGraphSimulation can stop this coroutine.
            updateGraphCoroutine = UpdateGraph();
            StartCoroutine(updateGraphCoroutine);
        }
    }
}
