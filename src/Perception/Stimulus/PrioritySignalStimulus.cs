/*
 * Describes a stop sign or a traffic light at an intersection, together with how far the perceiver
 * has got through it. The constructors fix the signal type and, when the status starts as Finished
 * or Seen, stamp the time. Refresh copies type, light, status and that stamp from a newer
 * stimulus. Update then sets ShouldStop for stops and reads the current light colour for traffic
 * lights. The stimulus is forgotten five seconds after a Finished or Seen stamp.
 */
using UnityEngine;

namespace Perception.Stimulus
{
    public class PrioritySignalStimulus : StimulusBase
    {
        public enum SignalType
        {
            Stop,
            TrafficLight
        }

        public enum IntersectionStatus
        {
            Seen,
            Doing,
            Finished,
            None,
            Possible
        }

        public IntersectionStatus Status { get; private set; }

        public SignalType signalType = SignalType.Stop;

        public bool ShouldStop { get; private set; }
        public bool ShouldDoTrafficLight { get; private set; }

        public TSTrafficLight trafficLight;
        public TSTrafficLight.LightType TrafficLightColor { get; private set; }

        private const float LifeTime = 5f;
        private float finishedTimeStamp;

        public override object Source
        {
            get
            {
                return signalType;
            }
        }

        /// <summary>
        /// Matches by signal type only, so any two stop stimuli count as one source; other must be
        /// a boxed SignalType like Source, or the unboxing cast throws.
        /// </summary>
        public override bool IsSameSource(object other)
        {
            return (SignalType)other == (SignalType)Source;
        }

        public PrioritySignalStimulus(IntersectionStatus status, Awareness.IAwareness awareBy)
            : base(StimulusBase.Type.Traffic_Signal, awareBy)
        {
            signalType = SignalType.Stop;
            Status = status;
            CheckFinish();
        }

        public PrioritySignalStimulus(TSTrafficLight trafficLight, IntersectionStatus status, Awareness.IAwareness awareBy)
            : base(StimulusBase.Type.Traffic_Signal, awareBy)
        {
            signalType = SignalType.TrafficLight;
            Status = status;
            this.trafficLight = trafficLight;
            CheckFinish();
        }

        public override void Refresh(StimulusBase stimulus)
        {
            base.Refresh(stimulus);

            // The incoming stimulus must be a PrioritySignalStimulus; any other type leaves other
            // null and the next line throws.
            var other = stimulus as PrioritySignalStimulus;
            // The expiry stamp is taken from the incoming stimulus: a Doing stimulus that was
            // never stamped carries 0, and since its status is neither Finished nor Seen it does
            // not expire.
            finishedTimeStamp = other.finishedTimeStamp;
            signalType = other.signalType;
            trafficLight = other.trafficLight;
            Status = other.Status;
        }

        private void CheckFinish()
        {
            if (Status == IntersectionStatus.Finished || Status == IntersectionStatus.Seen)
            {
                finishedTimeStamp = Time.timeSinceLevelLoad;
            }
        }

        public override void Update()
        {
            CalculateStop();
            CalculateTrafficLight();
        }

        private void CalculateStop()
        {
            if (signalType != SignalType.Stop)
            {
                ShouldStop = false;
                return;
            }

            if (doSignalAffectToPerceptor())
            {
                ShouldStop = true;
            }
        }

        private void CalculateTrafficLight()
        {
            if (!doSignalAffectToPerceptor())
            {
                return;
            }

            ShouldDoTrafficLight = signalType == SignalType.TrafficLight;
            if (ShouldDoTrafficLight)
            {
                // Reads the colour of the light entry selected by lightToPlay, so trafficLight
                // must be set for every traffic-light stimulus.
                TrafficLightColor = trafficLight.lights[trafficLight.lightToPlay].lightType;
            }
        }

        private bool doSignalAffectToPerceptor()
        {
            return true;
        }


        public override bool ShouldBeForgotten()
        {
            // Example: a stimulus finished at 10 s since level load is forgotten on the first
            // check after 15 s; Doing, None and Possible never expire here.
            return (Status == IntersectionStatus.Finished || Status == IntersectionStatus.Seen) && CurrentTime - finishedTimeStamp > LifeTime;
        }
    }
}
