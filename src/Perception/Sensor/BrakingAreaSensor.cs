/*
 * Raises OnVehicleDecelerating when the user vehicle drives onto an escape lane. Sight stimuli
 * tagged EscapeLane within maxDistance get their RigidBodyObservable trigger events subscribed,
 * and those events keep a list of user-vehicle objects touching the lane. While that list is
 * non-empty, Update inspects each wheel's last ground hit and raises true once when a wheel first
 * lands on the escape-lane material. It raises false when the last touching object leaves. Init
 * must run before Update, because it creates the collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;
using VehicleDynamics;

namespace Perception.Sensor
{
    [System.Serializable]
    public class BrakingAreaSensor : SensorBase
    {
        [Range(0.1f, 5f)]
        public float maxDistance;

        public event Action<bool> OnVehicleDecelerating;

        /// <summary>
        /// Keyed by the lane's GameObject, so each lane is subscribed at most once, and a null
        /// observable is still recorded.
        /// </summary>
        private Dictionary<GameObject, RigidBodyObservable> _brakingAreaObservables;
        /// <summary>
        /// Remembers whether the previous wheel check found the escape-lane material, so true is
        /// raised only on the change.
        /// </summary>
        private bool _vehicleDecelerating;
        private List<GameObject> _vehicleObjectsInContact;
        private IVehicleService _vehicleService;
        /// <summary>
        /// Matched against the name of the physic material under each wheel.
        /// </summary>
        private const string BreakingAreaPhysicMaterialName = "Escape Lane";

        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }

        public void Init(IEnumerable<SightStimulus> entitiesDetected, IVehicleService vehicleService)
        {
            _brakingAreaObservables = new Dictionary<GameObject, RigidBodyObservable>();
            _vehicleObjectsInContact = new List<GameObject>();
            EntitiesDetected = entitiesDetected;
            this._vehicleService = vehicleService;
        }

        public override void Update()
        {
            if (!enabled) return;

            CheckEntities();

            CheckWheelsContact();
        }

        private void CheckEntities()
        {
            foreach (var entity in EntitiesDetected)
            {
                if (ObjectUtil.IsNotNull(entity.multiTag) && entity.multiTag.Tags.Contains(Tags.EscapeLane))
                {
                    if (entity.minDistance <= maxDistance)
                    {
                        // The dictionary check stops the same handlers from being added twice
                        // while the lane stays in range.
                        if (!_brakingAreaObservables.Keys.Contains((entity.Source as Transform).gameObject))
                        {
                            var rigidbodyObservable = (entity.Source as Transform).gameObject
                                .GetComponent<RigidBodyObservable>();
                            AddObservable((entity.Source as Transform).gameObject, rigidbodyObservable);
                        }
                    }
                    else
                    {
                        // A lane that moves past maxDistance is unsubscribed and forgotten, so
                        // coming back into range subscribes it afresh.
                        if (_brakingAreaObservables.Keys.Contains((entity.Source as Transform).gameObject))
                        {
                            RemoveObservable((entity.Source as Transform).gameObject,
                                _brakingAreaObservables[(entity.Source as Transform).gameObject]);
                        }
                    }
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

            _brakingAreaObservables.Remove(go);
        }

        private void AddObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver += ExpansionJointInContact;
                rigidbodyObservable.OnTriggerExitObserver += ExpansionJointOutContact;
            }

            _brakingAreaObservables.Add(go, rigidbodyObservable);
        }

        /// <summary>
        /// Entries are the parent of the contacting collider, so the Contains check also filters
        /// out colliders that were never added.
        /// </summary>
        private void ExpansionJointOutContact(Collider col, GameObject self)
        {
            if (_vehicleObjectsInContact.Contains(col.transform.parent.gameObject))
            {
                _vehicleObjectsInContact.Remove(col.transform.parent.gameObject);
                // false is raised only when the list becomes empty, which means the last contact
                // has ended.
                if (_vehicleObjectsInContact.Count < 1 && ObjectUtil.IsNotNull(OnVehicleDecelerating))
                {
                    OnVehicleDecelerating.Invoke(false);
                }
            }
        }

        private void ExpansionJointInContact(Collider col, GameObject self)
        {
            // Only solid colliders on the P_UserVehicle layer count. Storing the collider's parent
            // makes several colliders under one parent share a single entry.
            if (col.gameObject.layer == LayerMask.NameToLayer("P_UserVehicle") && col.isTrigger == false)
            {
                if (!_vehicleObjectsInContact.Contains(col.transform.parent.gameObject))
                {
                    _vehicleObjectsInContact.Add(col.transform.parent.gameObject);
                }
            }
        }

        private void CheckWheelsContact()
        {
            if (ObjectUtil.IsNotNull(_vehicleObjectsInContact) && _vehicleObjectsInContact.Count > 0)
            {
                var dynamics = _vehicleService.MainVehicle.Dynamics;
                if (dynamics != null)
                {
                    // temp becomes true only when a wheel is on the material while the flag from
                    // the previous check is still false. For example, on the first pass wheel 0
                    // hits the lane, so temp and the flag become true and true is raised. On the
                    // next pass the flag is already true, so nothing is raised.
                    bool temp = false;
                    foreach (var vheel in dynamics.Wheels.WheelStates())
                    {
                        if (ObjectUtil.IsNotNull(vheel.lastGroundHit) &&
                            ObjectUtil.IsNotNull(vheel.lastGroundHit.physicMaterial))
                        {
                            if (!_vehicleDecelerating && vheel.lastGroundHit.physicMaterial.name.Equals(BreakingAreaPhysicMaterialName))
                            {
                                temp = true;
                            }

                            // Overwritten for each wheel that has a material, and the loop stops
                            // at the first match. The flag therefore ends up reflecting either a
                            // match or the last wheel checked.
                            _vehicleDecelerating = vheel.lastGroundHit.physicMaterial.name.Equals(BreakingAreaPhysicMaterialName);
                           
                            if (_vehicleDecelerating)
                            {
                                break;
                            }
                        }
                    }

                    if (temp)
                    {
                        if (ObjectUtil.IsNotNull(OnVehicleDecelerating)) OnVehicleDecelerating.Invoke(true);
                        return;
                    }
                }
            }
            else
            {
                // With nothing in contact the flag is reset, so a later entry can raise true
                // again.
                if (_vehicleDecelerating)
                {
                    _vehicleDecelerating = false;
                }
            }
        }

        /// <summary>
        /// Skipped when disabled. Otherwise the collections are dropped, so Update must not run
        /// again without a new Init.
        /// </summary>
        public override void FinalizeInScene()
        {
            if (!enabled)
            {
                return;
            }

            _brakingAreaObservables.Clear();
            _brakingAreaObservables = null;
            _vehicleObjectsInContact.Clear();
            _vehicleObjectsInContact = null;
        }
    }
}
