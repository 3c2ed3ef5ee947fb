// Stand-in for MovementEffects.Timing (More Effective Coroutines, free edition): coroutines are
// IEnumerator<float> whose yielded value is the local time at which to resume (0 resumes at the next
// update); a Timing component runs its coroutines in its Update, FixedUpdate or LateUpdate (the segment),
// on the player loop. A coroutine that yields WaitUntilDone(other) waits until the other has finished.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MovementEffects
{
    public enum Segment
    {
        Update,
        FixedUpdate,
        LateUpdate
    }

    public class Timing : MonoBehaviour
    {
        private sealed class Routine
        {
            internal IEnumerator<float> Coroutine;
            internal Segment Segment;
            internal float ResumeAt;
            internal Timing WaitingOn;
            internal IEnumerator<float> WaitingFor;
        }

        private static Timing mainInstance;
        private static Routine current;

        private readonly List<Routine> routines = new List<Routine>();

        // The Timing that the static methods use: the one on the "Movement Effects" object, made on first use.
        public static Timing Instance
        {
            get
            {
                if (mainInstance == null)
                {
                    var home = GameObject.Find("Movement Effects") ?? new GameObject("Movement Effects");
                    mainInstance = home.GetComponent<Timing>() ?? home.AddComponent<Timing>();
                }
                return mainInstance;
            }
        }

        // The time in the segment of the running coroutine (Time.fixedTime in FixedUpdate, else Time.time).
        private static float LocalTime
        {
            get { return current != null && current.Segment == Segment.FixedUpdate ? Time.fixedTime : Time.time; }
        }

        // What a coroutine yields to wait that many seconds.
        public static float WaitForSeconds(float waitTime)
        {
            return LocalTime + waitTime;
        }

        public static void CallDelayed(float delay, Action action)
        {
            Instance.RunCoroutineOnInstance(Delayed(delay, action), Segment.Update);
        }

        // Runs the coroutine up to its first yield now, then in each update of the segment when it is due.
        public IEnumerator<float> RunCoroutineOnInstance(IEnumerator<float> coroutine, Segment segment)
        {
            var routine = new Routine { Coroutine = coroutine, Segment = segment };
            routines.Add(routine);
            Step(routine);
            return coroutine;
        }

        public bool KillCoroutineOnInstance(IEnumerator<float> coroutine)
        {
            return routines.RemoveAll(r => r.Coroutine == coroutine) > 0;
        }

        // Yielded by a coroutine, makes it wait until otherCoroutine (run by instance) has finished.
        public static float WaitUntilDone(IEnumerator<float> otherCoroutine, bool warnOnIssue, Timing instance)
        {
            instance = instance ?? Instance;
            if (!instance.routines.Any(r => r.Coroutine == otherCoroutine))
            {
                if (warnOnIssue)
                {
                    Debug.LogWarning("WaitUntilDone cannot wait for a coroutine that is not running.");
                }
                return 0f;
            }
            if (current != null)
            {
                current.WaitingOn = instance;
                current.WaitingFor = otherCoroutine;
            }
            return float.NaN;
        }

        private void Update()
        {
            RunSegment(Segment.Update);
        }

        private void FixedUpdate()
        {
            RunSegment(Segment.FixedUpdate);
        }

        private void LateUpdate()
        {
            RunSegment(Segment.LateUpdate);
        }

        private void RunSegment(Segment segment)
        {
            foreach (var routine in routines.Where(r => r.Segment == segment).ToList())
            {
                if (!routines.Contains(routine))
                {
                    continue;
                }
                if (routine.WaitingFor != null)
                {
                    if (routine.WaitingOn != null && routine.WaitingOn.routines.Any(r => r.Coroutine == routine.WaitingFor))
                    {
                        continue;
                    }
                    routine.WaitingOn = null;
                    routine.WaitingFor = null;
                }
                else if (segment == Segment.FixedUpdate ? Time.fixedTime < routine.ResumeAt : Time.time < routine.ResumeAt)
                {
                    continue;
                }
                Step(routine);
            }
        }

        private void Step(Routine routine)
        {
            var previous = current;
            current = routine;
            bool more;
            try
            {
                more = routine.Coroutine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e, this);
                more = false;
            }
            finally
            {
                current = previous;
            }
            if (!more)
            {
                routines.Remove(routine);
                return;
            }
            routine.ResumeAt = routine.Coroutine.Current;
        }

        private static IEnumerator<float> Delayed(float delay, Action action)
        {
            yield return WaitForSeconds(delay);
            action();
        }
    }
}
