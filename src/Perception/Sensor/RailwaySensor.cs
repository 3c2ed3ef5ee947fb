/*
 * Tracks whether contact with railway objects is under way. Each enabled Update scans the sight
 * stimuli for untracked objects tagged Railway and subscribes to their RigidBodyObservable trigger
 * events. Those events set or clear a single _inARailway flag, which RailwayDetected exposes.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;
namespace Perception.Sensor
{
    [System.Serializable]
    public class RailwaySensor : SensorBase
    {
        [HideInInspector] public bool RailwayDetected { get { return _inARailway; } }

        [Range(0.1f, 20f)]
        public float maxDistance;

        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }
        private Dictionary<GameObject, RigidBodyObservable> _railwayObservables;
        private bool _inARailway;
        private GameObject stimulusGO;
        /// <summary>
        /// Init must run before Update, since it creates the tracking dictionary.
        /// </summary>
        public void Init(IEnumerable<SightStimulus> entitiesDetected)
        {
            _railwayObservables = new Dictionary<GameObject, RigidBodyObservable>();
            EntitiesDetected = entitiesDetected;
        }

        public override void Update()
        {
            if (!enabled)
            {
                return;
            }

            CheckEntities();
        }

        public override void FinalizeInScene()
        {
            _railwayObservables.Clear();
        }

        private void CheckEntities()
        {
            foreach (SightStimulus stimuli in EntitiesDetected)
            {
                stimulusGO = (stimuli.Source as Transform).gameObject;
                bool tag = ObjectUtil.IsNotNull(stimuli.multiTag) && stimuli.multiTag.Tags.Contains(Tags.Railway);
                // Membership is tested on the dictionary keys, so each object is subscribed at
                // most once while tracked.
                bool inRailwayObservables = _railwayObservables.Keys.Contains(stimulusGO);
                if (tag && (!inRailwayObservables))
                {
                    // An object without a RigidBodyObservable is still recorded, with a null
                    // value, so it is not looked up again on later scans.
                    RigidBodyObservable rigidbodyObservable = stimulusGO.GetComponent<RigidBodyObservable>();
                    AddObservable(stimulusGO, rigidbodyObservable);
                }
            }
        }

        private void RemoveObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver -= PowerLineInContact;
                rigidbodyObservable.OnTriggerExitObserver -= PowerLineOutContact;
            }

            _railwayObservables.Remove(go);
        }

        private void AddObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver += PowerLineInContact;
                rigidbodyObservable.OnTriggerExitObserver += PowerLineOutContact;
            }

            _railwayObservables.Add(go, rigidbodyObservable);
        }

        private void PowerLineOutContact(Collider col, GameObject self)
        {
            // Contacts with colliders tagged Player and with trigger colliders are ignored on both
            // enter and exit.
            if (col.CompareTag("Player") || col.isTrigger)
            {
                return;
            }

            bool contains = _railwayObservables.Keys.Contains(stimulusGO);
            // The entry removed is keyed by stimulusGO, the object visited last by CheckEntities;
            // a later scan re-subscribes it if it is still detected.
            _inARailway = false;
            if (contains)
            {
                RemoveObservable(stimulusGO, _railwayObservables[stimulusGO]);
            }
        }

        private void PowerLineInContact(Collider col, GameObject self)
        {
            if (!col.CompareTag("Player") && !col.isTrigger)
            {
                _inARailway = true;
            }
        }
    }
}
