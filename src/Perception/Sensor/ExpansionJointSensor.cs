/*
 * Puts trigger observers only on expansion joints that sight stimuli place within maxDistance, and
 * counts the user-vehicle GameObjects touching any of them. Each Update walks the stimuli: a
 * tagged joint coming into range has its RigidBodyObservable enter and exit handlers subscribed,
 * and one reported out of range has them removed. The handlers share one contact list.
 * OnActivation fires when that list goes from empty to one entry (true) and back to empty (false).
 * Init must run before Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;
using VehicleDynamics;

namespace Perception.Sensor
{
    /// <summary>
    /// Watches the expansion joints of the bridges seen near the vehicle (entities tagged ExpansionJoint) and tells
    /// whether the user vehicle is going over one of them; OnActivation(true/false) when it starts and stops.
    /// </summary>
    [System.Serializable]
    public class ExpansionJointSensor : SensorBase
    {
        /// <summary>
        /// One limit decides both subscribing and unsubscribing. A joint stays observed until a
        /// stimulus reports it farther than this.
        /// </summary>
        [Range(0.1f, 20f)]
        public float maxDistance = 5f;

        public event Action<bool> OnActivation;

        /// <summary>
        /// Reads false before Init, while the list is still null.
        /// </summary>
        [HideInInspector] public bool ExpasionJointDetected { get { return ObjectUtil.IsNotNull(_vehicleObjectsInContact) && _vehicleObjectsInContact.Count > 0; } }

        /// <summary>
        /// A joint without a RigidBodyObservable is still recorded, with a null value, so it is not
        /// looked up again while it stays in range.
        /// </summary>
        private Dictionary<GameObject, RigidBodyObservable> _expansionJointObservables;
        private List<GameObject> _vehicleObjectsInContact;

        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }

        public void Init(IEnumerable<SightStimulus> entitiesDetected, IVehicleService vehicleService)
        {
            _expansionJointObservables = new Dictionary<GameObject, RigidBodyObservable>();
            _vehicleObjectsInContact = new List<GameObject>();
            // The sequence is stored as given and enumerated again on every Update.
            EntitiesDetected = entitiesDetected;
        }

        public override void Update()
        {
            if (!enabled) return;

            CheckEntities();
        }

        private void CheckEntities()
        {
            foreach (var entity in EntitiesDetected)
            {
                if (ObjectUtil.IsNull(entity.multiTag) || !entity.multiTag.Tags.Contains(Tags.ExpansionJoint))
                {
                    continue;
                }

                // Source is cast to Transform to reach the GameObject that keys the dictionary.
                GameObject entityGO = (entity.Source as Transform).gameObject;
                bool observed = _expansionJointObservables.ContainsKey(entityGO);
                if (entity.minDistance <= maxDistance)
                {
                    if (!observed)
                    {
                        AddObservable(entityGO, entityGO.GetComponent<RigidBodyObservable>());
                    }
                }
                else if (observed)
                {
                    RemoveObservable(entityGO, _expansionJointObservables[entityGO]);
                }
            }
        }

        private void RemoveObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver -= ExpansionJointInContact;
                rigidbodyObservable.OnTriggerExitObserver -= ExpansionJointOutContact;
            }

            _expansionJointObservables.Remove(go);
        }

        private void AddObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver += ExpansionJointInContact;
                rigidbodyObservable.OnTriggerExitObserver += ExpansionJointOutContact;
            }

            _expansionJointObservables.Add(go, rigidbodyObservable);
        }

        private void ExpansionJointOutContact(Collider col, GameObject self)
        {
            // Remove returns false for a GameObject that was never added, such as a trigger or
            // another layer, and then nothing fires.
            if (!_vehicleObjectsInContact.Remove(col.gameObject))
            {
                return;
            }

            if (_vehicleObjectsInContact.Count < 1 && ObjectUtil.IsNotNull(OnActivation))
            {
                OnActivation.Invoke(false);
            }
        }

        private void ExpansionJointInContact(Collider col, GameObject self)
        {
            // Only non-trigger colliders on the P_UserVehicle layer count, and each GameObject
            // counts once, so two of its colliders entering still give one entry.
            if (col.isTrigger || col.gameObject.layer != LayerMask.NameToLayer("P_UserVehicle") || _vehicleObjectsInContact.Contains(col.gameObject))
            {
                return;
            }

            _vehicleObjectsInContact.Add(col.gameObject);
            // A count of 1 right after an add means the list was empty. A second GameObject
            // touching while the first is still in contact fires nothing.
            if (_vehicleObjectsInContact.Count == 1 && ObjectUtil.IsNotNull(OnActivation))
            {
                OnActivation.Invoke(true);
            }
        }

        public override void FinalizeInScene()
        {
            if (!enabled)
            {
                return;
            }

            // ToList takes a snapshot because RemoveObservable removes entries, and changing a
            // Dictionary while enumerating it throws.
            foreach (var observable in _expansionJointObservables.ToList())
            {
                RemoveObservable(observable.Key, observable.Value);
            }
            _expansionJointObservables = null;
            _vehicleObjectsInContact.Clear();
        }
    }
}
