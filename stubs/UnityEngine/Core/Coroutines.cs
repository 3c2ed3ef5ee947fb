// Stand-in for Unity's coroutines (Coroutine, YieldInstruction, WaitForSeconds, WaitForEndOfFrame, ...)
// and MonoBehaviour.Invoke: the player loop resumes each coroutine when what it waits for is done.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal readonly string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal float WaitUntilTime;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            Routine = routine;
            MethodName = methodName;
            Stack.Push(routine);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private float waitUntil = -1f;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        public override bool keepWaiting
        {
            get
            {
                if (waitUntil < 0f)
                {
                    waitUntil = Time.realtimeSinceStartup + waitTime;
                }
                if (Time.realtimeSinceStartup < waitUntil)
                {
                    return true;
                }
                waitUntil = -1f;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return !predicate(); }
        }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitWhile(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting
        {
            get { return predicate(); }
        }
    }

    internal static class Coroutines
    {
        private enum Phase
        {
            Frame,
            Fixed,
            EndOfFrame
        }

        private sealed class Invocation
        {
            internal MonoBehaviour Owner;
            internal string MethodName;
            internal float Time;
            internal float RepeatRate;
        }

        private static readonly List<Coroutine> running = new List<Coroutine>();
        private static readonly List<Invocation> invocations = new List<Invocation>();

        internal static void Clear()
        {
            running.Clear();
            invocations.Clear();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            var coroutine = new Coroutine(owner, routine, methodName);
            running.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var coroutine in running.Where(c => c.Owner == (object)owner && which(c)).ToList())
            {
                coroutine.Done = true;
                running.Remove(coroutine);
            }
        }

        internal static void ResumeFrame()
        {
            Resume(Phase.Frame);
        }

        internal static void ResumeFixed()
        {
            Resume(Phase.Fixed);
        }

        internal static void ResumeEndOfFrame()
        {
            Resume(Phase.EndOfFrame);
        }

        private static void Resume(Phase phase)
        {
            foreach (var coroutine in running.ToList())
            {
                if (coroutine.Done)
                {
                    continue;
                }
                if (!coroutine.Owner.IsAlive || !coroutine.Owner.gameObject.activeInHierarchy)
                {
                    coroutine.Done = true;
                    running.Remove(coroutine);
                    continue;
                }
                if (IsReady(coroutine, phase))
                {
                    Advance(coroutine);
                }
            }
        }

        private static bool IsReady(Coroutine coroutine, Phase phase)
        {
            var waiting = coroutine.Waiting;
            if (waiting is WaitForFixedUpdate)
            {
                return phase == Phase.Fixed;
            }
            if (waiting is WaitForEndOfFrame)
            {
                return phase == Phase.EndOfFrame;
            }
            if (phase != Phase.Frame)
            {
                return false;
            }
            if (waiting is WaitForSeconds)
            {
                return Time.time >= coroutine.WaitUntilTime;
            }
            var custom = waiting as CustomYieldInstruction;
            if (custom != null)
            {
                return !custom.keepWaiting;
            }
            var other = waiting as Coroutine;
            if (other != null)
            {
                return other.Done;
            }
            var operation = waiting as AsyncOperation;
            if (operation != null)
            {
                return operation.isDone;
            }
            return true;
        }

        private static void Advance(Coroutine coroutine)
        {
            coroutine.Waiting = null;
            while (!coroutine.Done)
            {
                var top = coroutine.Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e, coroutine.Owner);
                    Finish(coroutine);
                    return;
                }
                if (!moved)
                {
                    coroutine.Stack.Pop();
                    if (coroutine.Stack.Count == 0)
                    {
                        Finish(coroutine);
                        return;
                    }
                    continue;
                }
                var current = top.Current;
                var custom = current as CustomYieldInstruction;
                if (custom != null)
                {
                    if (custom.keepWaiting)
                    {
                        coroutine.Waiting = custom;
                        return;
                    }
                    continue;
                }
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    coroutine.Stack.Push(nested);
                    continue;
                }
                coroutine.Waiting = current;
                var seconds = current as WaitForSeconds;
                if (seconds != null)
                {
                    coroutine.WaitUntilTime = Time.time + seconds.Seconds;
                }
                return;
            }
        }

        private static void Finish(Coroutine coroutine)
        {
            coroutine.Done = true;
            running.Remove(coroutine);
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float time, float repeatRate)
        {
            invocations.Add(new Invocation { Owner = owner, MethodName = methodName, Time = Time.time + time, RepeatRate = repeatRate });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            invocations.RemoveAll(i => i.Owner == (object)owner && (methodName == null || i.MethodName == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return invocations.Any(i => i.Owner == (object)owner && (methodName == null || i.MethodName == methodName));
        }

        internal static void RunInvocations()
        {
            foreach (var invocation in invocations.ToList())
            {
                if (!invocations.Contains(invocation) || Time.time < invocation.Time)
                {
                    continue;
                }
                if (!invocation.Owner.IsAlive)
                {
                    invocations.Remove(invocation);
                    continue;
                }
                if (invocation.RepeatRate > 0f)
                {
                    invocation.Time += invocation.RepeatRate;
                }
                else
                {
                    invocations.Remove(invocation);
                }
                if (invocation.Owner.isActiveAndEnabled || invocation.RepeatRate <= 0f)
                {
                    // A method name that is not found is skipped without any log in this stub,
                    // unlike Unity, which logs an error when an Invoke target cannot be called.
                    Lifecycle.Send(invocation.Owner, invocation.MethodName);
                }
            }
        }
    }
}
