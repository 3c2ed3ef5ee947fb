/*
 * Runs coroutines through the MovementEffects Timing library, giving each owner object its own
 * Timing component on this GameObject. GetTiming creates and caches that component the first time
 * an owner is used, so every start, stop or wait for an owner goes through the same instance.
 * StopAllCoroutines destroys the owner's component and drops its cache entry, ending all of that
 * owner's coroutines together.
 */
using System;
using System.Collections.Generic;

using MovementEffects;

using TellaDor.Services;

using UnityEngine;

using Zenject;

public class CoroutineService : MonoBehaviour, ICoroutineService
{
    private Dictionary<object, Timing> timings = new Dictionary<object, Timing>();
    public string ServiceName { get { return "Coroutine Service"; } }
    public bool IsServiceReady { get; private set; }
    public event ServiceReady OnServiceReady;
    public event ServiceInitializationFailed OnServiceFailed;
    public void GlobalInitialization()
    {
        DontDestroyOnLoad(Timing.Instance);
        IsServiceReady = true;
        // OnServiceReady is invoked directly, so a subscriber must be attached before this runs.
        OnServiceReady(this);
    }
    public void CallDelayed(float delay, Action action) => Timing.CallDelayed(delay, action);
    public IEnumerator<float> StartCoroutine(object obj, IEnumerator<float> coroutine)
    {
        return StartCoroutine(obj, coroutine, Segment.Update);
    }
    public IEnumerator<float> StartCoroutine(object obj, IEnumerator<float> coroutine, Segment segment)
    {
        return GetTiming(obj).RunCoroutineOnInstance(coroutine, segment);
    }
    public float WaitUntilDone(object obj, IEnumerator<float> coroutine)
    {
        var timing = GetTiming(obj);
        return Timing.WaitUntilDone(coroutine, true, timing);
    }
    public void StopCoroutine(object obj, IEnumerator<float> coroutine)
    {
        GetTiming(obj).KillCoroutineOnInstance(coroutine);
    }
    public void StopAllCoroutines(object obj)
    {
        var timing = GetTiming(obj);
        // Removing the entry before destroying means the next call for this owner creates a fresh
        // Timing.
        timings.Remove(obj);
        Destroy(timing);
    }
    private Timing GetTiming(object obj)
    {
        if (!timings.ContainsKey(obj))
        {
            timings.Add(obj, gameObject.AddComponent<Timing>());
        }
        return timings[obj];
    }
}
