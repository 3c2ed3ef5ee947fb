/*
 * Puts trigger observers only on power lines that sight stimuli place within maxDistance, and
 * keeps the user-vehicle colliders that touch any of them. Each Update walks the stimuli: a tagged
 * line coming into range gets enter and exit handlers, and they are removed when a stimulus
 * reports it out of range. PowerLineDetected is true while the contact list is not empty. There is
 * no event, so callers poll that property.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{
    /// <summary>
    /// Watches the power lines seen near the vehicle (entities tagged PowerLine) and tells whether a collider of
    /// the user vehicle is touching one of them.
    /// </summary>
    [System.Serializable]
    public class PowerLineSensor : SensorBase
    {
        [Range(0.1f, 50f)]
        public float maxDistance = 20f;

        /// <summary>
        /// The list has a field initializer, so this reads false instead of failing before Init.
        /// </summary>
        [HideInInspector] public bool PowerLineDetected { get { return _powerLinesInContact.Count > 0; } }

        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }
        private Dictionary<GameObject, RigidBodyObservable> _powerLineObservables;
        /// <summary>
        /// Holds Collider references, so two colliders of one GameObject count as two contacts.
        /// </summary>
        private List<Collider> _powerLinesInContact = new List<Collider>();

        public void Init(IEnumerable<SightStimulus> entitiesDetected)
        {
            _powerLineObservables = new Dictionary<GameObject, RigidBodyObservable>();
            // Init swaps in a fresh list, dropping any contacts from before.
            _powerLinesInContact = new List<Collider>();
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
            if (!enabled)
            {
                return;
            }

            // ToList snapshots the entries because RemoveObservable removes each one from the
            // dictionary being walked. The dictionary ends up empty but not null.
            foreach (var observable in _powerLineObservables.ToList())
            {
                RemoveObservable(observable.Key, observable.Value);
            }
            _powerLinesInContact.Clear();
        }

        private void CheckEntities()
        {
            foreach (SightStimulus stimuli in EntitiesDetected)
            {
                if (ObjectUtil.IsNull(stimuli.multiTag) || !stimuli.multiTag.Tags.Contains(Tags.PowerLine))
                {
                    continue;
                }

                // Source is cast to Transform to get the key GameObject. A line with no
                // RigidBodyObservable is recorded with null and gets no handlers.
                GameObject stimulusGO = (stimuli.Source as Transform).gameObject;
                bool observed = _powerLineObservables.ContainsKey(stimulusGO);
                if (stimuli.minDistance <= maxDistance)
                {
                    if (!observed)
                    {
                        AddObservable(stimulusGO, stimulusGO.GetComponent<RigidBodyObservable>());
                    }
                }
                else if (observed)
                {
                    RemoveObservable(stimulusGO, _powerLineObservables[stimulusGO]);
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

            _powerLineObservables.Remove(go);
        }

        private void AddObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver += PowerLineInContact;
                rigidbodyObservable.OnTriggerExitObserver += PowerLineOutContact;
            }

            _powerLineObservables.Add(go, rigidbodyObservable);
        }

        private void PowerLineOutContact(Collider col, GameObject self)
        {
            // List.Remove has no effect for a collider that was never added, so exits of triggers
            // or of other layers change nothing.
            _powerLinesInContact.Remove(col);
        }

        private void PowerLineInContact(Collider col, GameObject self)
        {
            // Only non-trigger colliders on the P_UserVehicle layer count, and each one only once.
            if (!col.isTrigger && col.gameObject.layer == LayerMask.NameToLayer("P_UserVehicle") && !_powerLinesInContact.Contains(col))
            {
                _powerLinesInContact.Add(col);
            }
        }
    }
}
