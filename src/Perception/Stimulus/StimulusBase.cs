/*
 * Common base for perceived things: stores the kind, the perceiving awareness and the time of
 * detection in seconds since level load. Subclasses provide Source and may override the per-frame
 * Update, the angle, forgetting, source matching and Refresh. By default these do nothing, return
 * 0, never forget, compare references and restamp the detection time.
 */
using UnityEngine;

namespace Perception.Stimulus
{
    public abstract class StimulusBase
    {
        public abstract object Source { get; }

        public enum Type : int
        {
            Sight = 0,
            Traffic_Signal = 1,
            Traffic_Vehicle = 2,
            Traffic_Road = 3,
            Traffic_Node = 4,
            BusStop = 5,
            Radar = 6,
        }

        public StimulusBase.Type type;
        public float detectedTimeStamp;
        public Perception.Awareness.IAwareness awareBy;

        public virtual void Update()
        {

        }

        public virtual float YAngleDiff()
        {
            return 0;
        }

        public virtual bool ShouldBeForgotten()
        {
            return false;
        }

        protected StimulusBase()
        {
            detectedTimeStamp = CurrentTime;
        }

        protected StimulusBase(Type type, Awareness.IAwareness awareBy) : this()
        {
            this.type = type;
            this.awareBy = awareBy;
        }
        public virtual bool IsSameSource(object other)
        {
            // Plain object equality compares references, so sources that are boxed values need an
            // override, as PrioritySignalStimulus has.
            return Source == other;
        }

        protected float CurrentTime
        {
            get
            {
                return Time.timeSinceLevelLoad;
            }
        }

        public virtual void Refresh(StimulusBase stimulus)
        {
            detectedTimeStamp = CurrentTime;
        }
    }
}
