/*
 * Runs infraction detection for each scene. InitializeInScene clears the counts and, when a
 * network service was injected, registers the INFRACTION message. It then creates the Infractions
 * object from the factory and hooks each IInfraction found among its children. Every detector
 * event becomes an InfractionEventData that Register counts by id and by category and passes to
 * subscribers; the event is also sent to the server when networking is present. FinalizeInScene
 * removes the hooks, disposes the MonoBehaviour detectors, unregisters the message and destroys
 * the created object.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.Network.Messages;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Infraction
{
    /// <summary>
    /// Detects the infractions of the exercise: instantiates the scene's Infractions prefab (its detectors,
    /// InfractionMonobehaviour components), initializes them, counts what they fire by id and by category, notifies
    /// the subscribers (while infractions are displayed) and relays each infraction to the instructor post.
    /// </summary>
    public class InfractionService : IInfractionService
    {
        protected const string LogTag = "[InfractionService]";

        private IFactory<Infractions> _infractionsFactory;
        protected INetworkMessageService _netMessageService;

        private Infractions _infractions;
        private readonly List<IInfraction> _detectors = new List<IInfraction>();
        /// <summary>
        /// Keys are added only when an infraction arrives; the Count overloads turn a missing key
        /// into 0, and ResetCounts empties both maps at the start of each scene.
        /// </summary>
        private readonly Dictionary<InfractionId, int> _countById = new Dictionary<InfractionId, int>();
        private readonly Dictionary<Category, int> _countByCategory = new Dictionary<Category, int>();
        private Action<InfractionEventData> _onAnyInfraction;
        private bool _displayInfractions = true;

        public virtual string ServiceName { get { return "InfractionService"; } }
        public bool IsServiceReady { get; protected set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        /// <summary>
        /// The network message service is optional, so each use of _netMessageService is guarded by
        /// a null check; without it infractions are still counted and notified locally.
        /// </summary>
        [Inject]
        void Construct(IFactory<Infractions> infractionsFactory, [InjectOptional] INetworkMessageService netMessageService)
        {
            _infractionsFactory = infractionsFactory;
            _netMessageService = netMessageService;
        }

        public virtual void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            ResetCounts();

            if (ObjectUtil.IsNotNull(_netMessageService))
            {
                _netMessageService.RegisterServerBroadcastOthers<InfractionNetMessage>(NetMessageType.INFRACTION);
            }

            _infractions = _infractionsFactory.Create();
            if (ObjectUtil.IsNull(_infractions))
            {
                // IsServiceReady stays false and no detector is hooked, but the INFRACTION
                // registration made above stays in place until FinalizeInScene.
                Fail("Infractions prefab not created");
                return;
            }

            _infractions.Initialize();
            // Each child detector is initialized, subscribed, kept for FinalizeInScene, enabled by
            // id on the Infractions object and added to InfractionsTypeCount, so three child
            // detectors raise that count by three.
            foreach (IInfraction detector in _infractions.GetComponentsInChildren<IInfraction>())
            {
                detector.Init();
                detector.OnInfraction += OnDetectorInfraction;
                _detectors.Add(detector);
                _infractions.AddInfractionEnabled(detector.infractionId);
                _infractions.InfractionsTypeCount++;
            }

            Debug.Log(LogTag + " " + _detectors.Count + " infraction detectors");
            SetReady();
        }

        public virtual void FinalizeInScene()
        {
            foreach (IInfraction detector in _detectors)
            {
                detector.OnInfraction -= OnDetectorInfraction;
                // Only detectors that are InfractionMonobehaviour get Dispose; other IInfraction
                // implementations are just unsubscribed.
                InfractionMonobehaviour monoDetector = detector as InfractionMonobehaviour;
                if (ObjectUtil.IsNotNull(monoDetector))
                {
                    monoDetector.Dispose();
                }
            }
            _detectors.Clear();

            if (ObjectUtil.IsNotNull(_netMessageService))
            {
                _netMessageService.UnRegisterServerMessageHandler(NetMessageType.INFRACTION);
            }

            if (ObjectUtil.IsNotNull(_infractions))
            {
                // Destroying the GameObject takes the child detectors with it; the reference is
                // cleared in every case, so a later call finds no stale object.
                UnityEngine.Object.Destroy(_infractions.gameObject);
            }
            _infractions = null;

            IsServiceReady = false;
        }

        public void OnExerciseEndInScene()
        {
        }

        public int Count(Category category)
        {
            int count;
            return _countByCategory.TryGetValue(category, out count) ? count : 0;
        }

        public int Count(InfractionId id)
        {
            int count;
            return _countById.TryGetValue(id, out count) ? count : 0;
        }

        public void SubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            _onAnyInfraction += callback;
        }

        public void UnSubscribeAnyInfraction(Action<InfractionEventData> callback)
        {
            _onAnyInfraction -= callback;
        }

        public void SetDisplayInfractions(bool display)
        {
            _displayInfractions = display;
        }

        public bool GetDisplayInfractions()
        {
            return _displayInfractions;
        }

        private void OnDetectorInfraction(IInfraction infraction)
        {
            // The locution key is the enum name of the id, so the localized text lookup depends on
            // those names.
            InfractionEventData data = new InfractionEventData
            {
                Id = infraction.infractionId,
                Category = infraction.Category,
                LocutionKey = infraction.infractionId.ToString()
            };

            // Counting happens before the relay, and the relay is sent even while display is off,
            // because _displayInfractions only gates the local callbacks.
            Register(data);

            if (ObjectUtil.IsNotNull(_netMessageService))
            {
                InfractionNetMessage message = new InfractionNetMessage();
                message.AddData((int)data.Id, (int)data.Category, data.LocutionKey);
                _netMessageService.ClientSendMessageToServer(NetMessageType.INFRACTION, message);
            }
        }

        /// <summary>
        /// Counts an infraction and notifies it to the subscribers, if infractions are displayed.
        /// </summary>
        protected void Register(InfractionEventData data)
        {
            Debug.Log(LogTag + " Infraction " + data.Id + " (" + data.Category + ")");

            // Count returns 0 for an unseen key, so the first infraction of an id stores 1 and the
            // second stores 2.
            _countById[data.Id] = Count(data.Id) + 1;
            _countByCategory[data.Category] = Count(data.Category) + 1;

            // Hidden infractions still raise both counts; only the subscriber callbacks are
            // skipped.
            if (_displayInfractions && _onAnyInfraction != null)
            {
                _onAnyInfraction(data);
            }
        }

        protected void ResetCounts()
        {
            _countById.Clear();
            _countByCategory.Clear();
        }

        protected void SetReady()
        {
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
            {
                OnServiceReady(this);
            }
        }

        protected void Fail(string reason)
        {
            Debug.LogError(LogTag + " " + reason);
            if (ObjectUtil.IsNotNull(OnServiceFailed))
            {
                // Reported with 0 for both numeric arguments, so only the reason text identifies
                // the cause.
                OnServiceFailed(this, 0, 0, reason);
            }
        }
    }
}
