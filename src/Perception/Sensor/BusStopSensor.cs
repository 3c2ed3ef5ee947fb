/*
 * Tracks bus-stop stimuli in two tiers. Detected stops are within maxDistance and nearby stops are
 * within indicationDistance, and an event fires when a stop joins either tier or leaves the
 * detected one. Stops are identified by their Source Transform, and the
 * BusStopPassengersDescriptor is read from that transform's grandparent. GetNextBusStop picks the
 * closest detected stop facing the vehicle's direction and subscribes to its collider, so the
 * vehicle entering it raises OnBusStopEnter. Init must run before Update or BusStopDetected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using TellaDor.Services.Passengers;
using UnityEngine;
using VehicleDynamics;

namespace Perception.Sensor
{
    [System.Serializable]
    public class BusStopSensor : SensorBase
    {
        [Range(0.1f, 100f)]
        public float maxDistance = 100f;

        [Range(0.1f, 60f)]
        public float indicationDistance = 60f;

        /// <summary>
        /// Stops currently within maxDistance; BusStopDetected is true while this holds at least
        /// one.
        /// </summary>
        private List<BusStopStimulus> _busStopObservables;

        /// <summary>
        /// Stops that have come within indicationDistance and have not yet been dropped.
        /// </summary>
        private List<BusStopStimulus> _busStopNearby;

        /// <summary>
        /// Bus-stop collider objects whose enter trigger is subscribed, which keeps each
        /// subscription single.
        /// </summary>
        private List<GameObject> _busStopsSelected;

        private IVehicleService _vehicleService;

        public event Action<BusStopPassengersDescriptor> OnBusStopDetected;
        public event Action<BusStopPassengersDescriptor> OnBusStopMissing;
        public event Action<BusStopPassengersDescriptor> OnBusStopNearby;
        public event Action<BusStopPassengersDescriptor> OnBusStopEnter;

        [HideInInspector]
        public bool BusStopDetected
        {
            get
            {
                return (_busStopObservables.Count > 0);
            }
        }

        private IEnumerable<BusStopStimulus> EntitiesDetected { get; set; }

        public void Init(IEnumerable<BusStopStimulus> entitiesDetected, IVehicleService vehicleService)
        {
            _busStopObservables = new List<BusStopStimulus>();
            _busStopNearby = new List<BusStopStimulus>();
            _busStopsSelected = new List<GameObject>();

            EntitiesDetected = entitiesDetected;
            this._vehicleService = vehicleService;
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
                // The nearby check sits inside this branch, so a stop must also be within
                // maxDistance to become nearby. With the defaults, a stop at 50 joins both tiers
                // and a stop at 80 joins only the detected tier.
                if (entity.distance <= this.maxDistance)
                {
                    if (!ContainsBusStopStimulus(_busStopObservables, entity))
                    {
                        AddBusStopDetected(entity);
                    }
                    if (entity.distance <= this.indicationDistance)
                    {
                        if (!ContainsBusStopStimulus(_busStopNearby, entity))
                        {
                            AddBusStopNearby(entity);
                        }
                    }
                }
                else
                {
                    if (ContainsBusStopStimulus(_busStopObservables, entity))
                    {
                        RemoveBusStopDetected(entity);
                    }

                    // Nearby entries are removed only here, which requires the stop to be past
                    // maxDistance as well as past indicationDistance.
                    if (entity.distance > this.indicationDistance)
                    {
                        if (ContainsBusStopStimulus(_busStopNearby, entity))
                        {
                            RemoveBusStopNearby(entity);
                        }
                    }
                }
            }
            // Also drops detected stops that vanished from the stimulus collection entirely, not
            // just ones that moved out of range.
            ClearMissingBusStops();
        }

        private void ClearMissingBusStops()
        {
            if (_busStopObservables == null || _busStopObservables.Count < 1) return;

            // Iterates backwards because RemoveBusStopDetected shrinks the list during the loop.
            for (int i = _busStopObservables.Count - 1; i >= 0; i--)
            {
                if (!ContainsBusStopStimulus(EntitiesDetected, _busStopObservables[i]))
                {
                    RemoveBusStopDetected(_busStopObservables[i]);
                }
            }
        }

        /// <summary>
        /// Linear scan that matches on the Source Transform, not on the stimulus instance, so a
        /// fresh stimulus for the same stop counts as already present.
        /// </summary>
        private bool ContainsBusStopStimulus(IEnumerable<BusStopStimulus> source, BusStopStimulus value)
        {
            foreach (var stimulus in source)
            {
                if ((stimulus.Source as Transform).Equals(value.Source as Transform))
                {
                    return true;
                }
            }
            return false;
        }

        private void RemoveBusStopNearby(BusStopStimulus busStopStimulus)
        {
            // First throws when nothing matches, so callers check membership before calling.
            _busStopNearby.Remove(_busStopNearby.First(x => (x.Source as Transform).Equals(busStopStimulus.Source as Transform)));
        }

        private void AddBusStopNearby(BusStopStimulus busStopStimulus)
        {
            _busStopNearby.Add(busStopStimulus);

            if (ObjectUtil.IsNotNull(this.OnBusStopNearby))
            {
                this.OnBusStopNearby.Invoke((busStopStimulus.Source as Transform).parent.parent.GetComponent<BusStopPassengersDescriptor>());
            }
        }

        private void RemoveBusStopDetected(BusStopStimulus busStopStimulus)
        {
            _busStopObservables.Remove(_busStopObservables.First(x => (x.Source as Transform).Equals(busStopStimulus.Source as Transform)));
            var busStop = (busStopStimulus.Source as Transform).parent.parent.GetComponent<BusStopPassengersDescriptor>();
            // Drops any enter-trigger subscription made by GetNextBusStop; the call does nothing
            // if the stop was never selected.
            this.UnsubscribeToBusStopTrigger(busStop.busStopCollider.gameObject);
            if (ObjectUtil.IsNotNull(this.OnBusStopMissing))
            {
                this.OnBusStopMissing.Invoke(busStop);
            }
        }

        private void AddBusStopDetected(BusStopStimulus busStopStimulus)
        {
            _busStopObservables.Add(busStopStimulus);

            if (ObjectUtil.IsNotNull(OnBusStopDetected))
            {
                this.OnBusStopDetected.Invoke((busStopStimulus.Source as Transform).parent.parent.GetComponent<BusStopPassengersDescriptor>());
            }
        }

        public BusStopPassengersDescriptor GetNextBusStop()
        {
            if (ObjectUtil.IsNull(_busStopObservables))
            {
                return null;
            }

            // Sorted by ascending distance so the first stop that passes the direction test is the
            // closest one.
            var busStopStimuluses = _busStopObservables.OrderBy(x => x.distance).ToArray();
            for (int i = 0; i < busStopStimuluses.Length; i++)
            {
                var busStop = (busStopStimuluses[i].Source as Transform).parent.parent.GetComponent<BusStopPassengersDescriptor>();

                // A dot product above 0 means the stop's forward and the vehicle's forward are
                // less than 90 degrees apart. Perpendicular (0) and opposite (-1) directions are
                // rejected.
                float checkDirection = Vector3.Dot(
                    busStop.Direction.forward.normalized,
                    _vehicleService.MainVehicle.Dynamics.VehicleTransform.Forward.normalized);

                if (checkDirection > 0f)
                {
                    var busStopPassengersDescriptor = (busStopStimuluses[i].Source as Transform).parent.parent.GetComponent<BusStopPassengersDescriptor>();
                    // Returning a stop also subscribes to its collider, and repeated calls are
                    // guarded by _busStopsSelected.
                    SubscribeToBusStopTrigger(busStopPassengersDescriptor.busStopCollider.gameObject);
                    return busStopPassengersDescriptor;
                }
            }
            // Reached when no detected stop faces the vehicle's way, or when none are detected.
            return null;
        }

        private void SubscribeToBusStopTrigger(GameObject busStopCollider)
        {
            if (this._busStopsSelected.Contains(busStopCollider)) return;

            this._busStopsSelected.Add(busStopCollider);
            busStopCollider.GetComponent<RigidBodyObservable>().OnTriggerEnterObserver += OnBusStopEnterObserver;
        }

        private void UnsubscribeToBusStopTrigger(GameObject busStopCollider)
        {
            if (!this._busStopsSelected.Contains(busStopCollider)) return;

            this._busStopsSelected.Remove(busStopCollider);
            busStopCollider.GetComponent<RigidBodyObservable>().OnTriggerEnterObserver -= OnBusStopEnterObserver;
        }

        /// <summary>
        /// Unlike the other sensors' handlers, trigger colliders on the vehicle layer count too.
        /// The descriptor is read two levels above the observed collider object.
        /// </summary>
        private void OnBusStopEnterObserver(Collider col, GameObject self)
        {
            if (col.gameObject.layer == LayerMask.NameToLayer("P_UserVehicle"))
            {
                if (ObjectUtil.IsNotNull(this.OnBusStopEnter))
                {
                    this.OnBusStopEnter.Invoke(self.transform.parent.parent.GetComponent<BusStopPassengersDescriptor>());
                }
            }
        }

        /// <summary>
        /// The lists are set to null, so Update and BusStopDetected need a new Init afterwards.
        /// </summary>
        public override void FinalizeInScene()
        {
            _busStopObservables.Clear();
            _busStopObservables = null;
            _busStopNearby.Clear();
            _busStopNearby = null;
        }
    }
}
