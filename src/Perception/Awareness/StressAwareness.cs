/*
 * Loads the consciousness with bursts of sight stimuli sourced from this object's own transform.
 * After a 10 second delay it repeats add, refresh and remove phases, each followed by waitTime
 * seconds.
 */
using System.Collections;
using Perception.Stimulus;
using UnityEngine;

namespace Perception.Awareness
{
    public class StressAwareness : AwarenessBase
    {
        /// <summary>
        /// Each value is the number of calls made per phase, not a ranking: MEDIUM gives 10000
        /// adds, 10000 refreshes and 10000 removals per cycle.
        /// </summary>
        public enum StressLevel
        {
            LOW = 1000,
            MEDIUM = 10000,
            HIGH = 100000
        }

        public StressLevel level = StressLevel.LOW;
        public float waitTime = 1;

        private void OnEnable()
        {
            StartCoroutine(Stress());
        }

        IEnumerator Stress()
        {
            yield return new WaitForSeconds(10);
            // One cycle lasts three times waitTime; with the default of 1, a full
            // add-refresh-remove round takes 3 seconds, and the loop runs until the coroutine
            // stops.
            while (true)
            {
                StressAdd();
                yield return new WaitForSeconds(waitTime);
                StressRefresh();
                yield return new WaitForSeconds(waitTime);
                StressRemove();
                yield return new WaitForSeconds(waitTime);
            }
        }
    
        private void StressRemove()
        {
            Debug.Log("STRESS: REMOVE");
            for (int i = 0 ; i < (int)level; i++)
            { 
                consciousness.RemoveStimulusBySource(StimulusBase.Type.Sight,transform);
            }
        }


        private void StressRefresh()
        {
            Debug.Log("STRESS: REFRESH");
            if (this != null && transform != null)
            {
                for (int i = 0 ; i < (int)level; i++)
                { 
                    consciousness.RefreshStimulus(new SightStimulus(transform, this));
                }
            }
        }

        private void StressAdd()
        {
            Debug.Log("STRESS: ADD");
            if (this != null && transform != null)
            {
                for (int i = 0 ; i < (int)level; i++)
                { 
                    consciousness.AddStimulus(new SightStimulus(transform, this));
                }
            }
        }
    }
}
