/*
 * Raises events when the Player collider enters or leaves a stop trigger at a small enough angle.
 * Each enabled Update scans the sight stimuli for untracked objects tagged StopTrigger that carry
 * a RigidBodyObservable. It subscribes to their trigger events and remembers the stimulus per
 * object. The trigger handlers look that stimulus up to test its angle, and a Player exit
 * unsubscribes the object so a later scan may track it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Sensor
{ 
    [System.Serializable]
    public class StopTriggerSensor : SensorBase
    {
        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }
        private Dictionary<GameObject, RigidBodyObservable> _stopTriggersObservables;
        /// <summary>
        /// The most recently tracked stimulus; StimulusFor falls back to it for an object with no
        /// entry in _stopTriggerStimuli.
        /// </summary>
        private SightStimulus _stimulusDetected;
        private Dictionary<GameObject, SightStimulus> _stopTriggerStimuli;
        private GameObject stimulusGO;
        public void Init(IEnumerable<SightStimulus> entitiesDetected)
        {
            _stopTriggersObservables = new Dictionary<GameObject, RigidBodyObservable>();
            _stopTriggerStimuli = new Dictionary<GameObject, SightStimulus>();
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
        public event Action onStopTriggerEnterFromRightAngle;
        public event Action onStopTriggerExit;

        private void CheckEntities()
        {
            foreach (SightStimulus stimuli in EntitiesDetected)
            {
                // The dictionary check lets scans after FinalizeInScene, which sets it to null,
                // skip every stimulus instead of throwing.
                if (!ObjectUtil.IsNull(stimuli) && !ObjectUtil.IsNull(_stopTriggersObservables) &&!ObjectUtil.IsNull(stimuli.Source))
                {
                    stimulusGO = (stimuli.Source as Transform).gameObject;
                    if (!ObjectUtil.IsNull(stimulusGO) &&!_stopTriggersObservables.Keys.Contains(stimulusGO))
                    {
                        bool inMultiTags = ObjectUtil.IsNotNull(stimuli.multiTag) && stimuli.multiTag.Tags.Contains(Tags.StopTrigger);
                        if (inMultiTags)
                        {
                            _stimulusDetected = stimuli; 
                            RigidBodyObservable rigidbodyObservable = stimulusGO.GetComponent<RigidBodyObservable>();
                            // Objects without a RigidBodyObservable are not recorded, so they are
                            // looked up again on every scan.
                            if (ObjectUtil.IsNotNull(rigidbodyObservable))
                            {
                                AddObservable(stimulusGO, rigidbodyObservable);
                                _stopTriggerStimuli[stimulusGO] = stimuli;
                            }
                        }    
                    }
                }
                
            }
        }

        private void OnStopTriggerEnterFromRightAngle(Collider col, GameObject self)
        {
                if (col.CompareTag("Player"))
                {
                    // YAngleDiff values up to and including 30 fire the event: for example, 25
                    // fires and 31 does not.
                    if (StimulusFor(self).YAngleDiff() <= 30)
                    {
                        onStopTriggerEnterFromRightAngle();
                    }
                }
        }

        private void OnStopTriggerExit(Collider col, GameObject self)
        {
            if (col.CompareTag("Player"))
            {
                if (StimulusFor(self).YAngleDiff() <= 30)
                {
                    onStopTriggerExit();
                }
                // Unsubscribing happens on any Player exit, even when the angle test failed and no
                // exit event was raised.
                if (_stopTriggersObservables.Keys.Contains(self))
                {
                    RemoveObservable(self, _stopTriggersObservables[self]);
                }
            }
        }

        /// <summary>
        /// Looks up the stimulus remembered for the trigger object that raised the event.
        /// </summary>
        private SightStimulus StimulusFor(GameObject self)
        {
            SightStimulus stimulus;
            return _stopTriggerStimuli.TryGetValue(self, out stimulus) ? stimulus : _stimulusDetected;
        }

       private void RemoveObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver -= OnStopTriggerEnterFromRightAngle;
                rigidbodyObservable.OnTriggerExitObserver -= OnStopTriggerExit;
            }
            _stopTriggersObservables.Remove(go);
            _stopTriggerStimuli.Remove(go);
        }

        private void AddObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver += OnStopTriggerEnterFromRightAngle;
                rigidbodyObservable.OnTriggerExitObserver += OnStopTriggerExit;
            }
            
            _stopTriggersObservables.Add(go, rigidbodyObservable);
        }

        public override void FinalizeInScene()
        {
            // Skipped entirely when the sensor is disabled, leaving the dictionary in place.
            if (!enabled)
            {
                return;
            }

            _stopTriggersObservables.Clear();
            _stopTriggersObservables = null;
        }
    }
}
