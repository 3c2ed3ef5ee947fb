/*
 * Keeps what a vehicle currently perceives as stimuli, grouped by type, with one list per value of
 * StimulusBase.Type. Init must run first, because every add, lookup and removal indexes the
 * dictionary directly, and a missing type key throws. Each frame, Update drops stimuli that report
 * they should be forgotten and then ticks the ones that remain. RefreshStimulus keeps one stimulus
 * per type and source and updates it in place, while readers pull typed sequences through the Get
 * methods. OnDestroy empties and releases the whole collection.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;
using Zenject;

namespace Perception
{
    public class ConsciousnessController : MonoBehaviour
    {
        /// <summary>
        /// Keyed by stimulus type. Within a list a source is matched through IsSameSource, and only
        /// the first match is ever returned.
        /// </summary>
        public Dictionary<StimulusBase.Type, List<StimulusBase>> stimuli = new Dictionary<StimulusBase.Type, List<StimulusBase>>();

        public void Init()
        {
            CreateCollection();
        }

        /// <summary>
        /// Assigns a fresh empty list for every enum value, so calling it again discards all stored
        /// stimuli.
        /// </summary>
        public void CreateCollection()
        {
            foreach (StimulusBase.Type prop in EnumUtils.GetValues<StimulusBase.Type>())
            {
                stimuli[prop] = new List<StimulusBase>();
            }
        }

        private void Update()
        {
            foreach (var keyValuePair in stimuli)
            {
                List<StimulusBase> stimuliPerType = keyValuePair.Value;
                // Forgotten stimuli are removed before the tick loop so that none of them gets a
                // final Update call.
                stimuliPerType.RemoveAll(stimulus => stimulus.ShouldBeForgotten());
                for (int i = 0; i < stimuliPerType.Count; i++)
                {
                    stimuliPerType[i].Update();
                }
            }
        }

        public void RefreshStimulus<T>(T stimulus) where T : StimulusBase
        {
            // Looks up by the incoming stimulus's type and source. When a match exists, its state
            // is merged through Refresh and the incoming object itself is not stored.
            var updatableStimulus = GetStimulus(stimulus.type, stimulus.Source);
            if (ObjectUtil.IsNotNull(updatableStimulus))
            {
                updatableStimulus.Refresh(stimulus);
            }
            else
            {
                AddStimulus(stimulus);
            }
        }

        public void AddStimulus<T>(T stimulus) where T : StimulusBase
        {
            stimuli[stimulus.type].Add(stimulus);
        }

        public void AddSingleStimulus<T>(T stimulus) where T : StimulusBase
        {
            // Clearing first leaves exactly this one stimulus under its type, e.g. a list of three
            // becomes a list of one.
            stimuli[stimulus.type].Clear();
            AddStimulus(stimulus);
        }

        public void RemoveStimulus(StimulusBase stimulus)
        {
            stimuli[stimulus.type].Remove(stimulus);
        }

        public void RemoveStimulusBySource(StimulusBase.Type type, object source)
        {
            var stimulus = GetStimulus(type, source);
            if (ObjectUtil.IsNotNull(stimulus))
            {
                RemoveStimulus(stimulus);
            }
        }

        public StimulusBase GetStimulus(StimulusBase.Type type, object source)
        {
            // Returns null when no stimulus of that type matches the source.
            return stimuli[type].FirstOrDefault(st => st.IsSameSource(source));
        }

        public T GetStimulus<T>(StimulusBase.Type type, object source) where T : StimulusBase
        {
            // A null match casts to null, but a match of another class throws
            // InvalidCastException.
            return (T) stimuli[type].FirstOrDefault(st => st.IsSameSource(source));
        }

        public IEnumerable<T> GetStimuliByType<T>(StimulusBase.Type type) where T : StimulusBase
        {
            // Cast is lazy, so an element of the wrong class only throws when the sequence is
            // enumerated. A missing key yields null rather than an empty sequence.
            return stimuli.ContainsKey(type) ? stimuli[type].Cast<T>() : null;
        }

        public IEnumerable<StimulusBase> GetAllStimuli()
        {
            return stimuli.SelectMany(k => k.Value);
        }

        public IEnumerable<SightStimulus> GetSightStimuli()
        {
            return GetStimuliByType<SightStimulus>(StimulusBase.Type.Sight);
        }

        public IEnumerable<BusStopStimulus> GetBusStopStimuli()
        {
            return GetStimuliByType<BusStopStimulus>(StimulusBase.Type.BusStop);
        }

        public IEnumerable<PrioritySignalStimulus> GetTrafficSignalStimuli()
        {
            return GetStimuliByType<PrioritySignalStimulus>(StimulusBase.Type.Traffic_Signal);
        }

        public IEnumerable<TrafficVehicleStimulus> GetTrafficVehicleStimuli()
        {
            return GetStimuliByType<TrafficVehicleStimulus>(StimulusBase.Type.Traffic_Vehicle);
        }

        public IEnumerable<RoadStimulus> GetTrafficRoadStimuli()
        {
            return GetStimuliByType<RoadStimulus>(StimulusBase.Type.Traffic_Road);
        }
        
        public IEnumerable<TrafficReservedNodeStimulus> GetTrafficNodeStimuli()
        {
            return GetStimuliByType<TrafficReservedNodeStimulus>(StimulusBase.Type.Traffic_Node);
        }
        
        public IEnumerable<RadarStimulus> GetRadarStimuli()
        {
            return GetStimuliByType<RadarStimulus>(StimulusBase.Type.Radar);
        }

        private void OnDestroy()
        {
            DestroyStimuli();
        }

        private void DestroyStimuli()
        {
            foreach (var keyValuePair in stimuli)
            {
                List<StimulusBase> stimuliPerType = keyValuePair.Value;
                stimuliPerType.Clear();
            }

            stimuli.Clear();
            stimuli = null;
        }
    }
}
