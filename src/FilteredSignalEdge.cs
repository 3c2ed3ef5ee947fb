using System;
using UnityEngine;

/// <summary>
/// Filters a boolean signal and detects its edges: the filtered signal rises once the raw signal has been high for
/// highTime seconds and falls once it has been low for lowTime seconds. In the update where it rises HighPulse is
/// true and OnHigh fires; in the update where it falls LowPulse is true and OnLow fires. The raw signal is given to
/// Update, or read from the function given at construction.
/// </summary>
public class FilteredSignalEdge
{
    private readonly Func<bool> signal;
    private readonly float highTime;
    private readonly float lowTime;

    /// <summary>
    /// Time at which the raw signal took its present value.
    /// </summary>
    private float rawChangeTime;

    public bool RawSignal { get; private set; }

    public bool FilteredSignal { get; private set; }

    public bool HighPulse { get; private set; }

    public bool LowPulse { get; private set; }

    public event Action OnHigh;
    public event Action OnLow;

    public FilteredSignalEdge(float highTime, float lowTime)
    {
        this.highTime = highTime;
        this.lowTime = lowTime;
        rawChangeTime = Time.time;
    }

    public FilteredSignalEdge(Func<bool> signal, float highTime, float lowTime) : this(highTime, lowTime)
    {
        this.signal = signal;
    }

    /// <summary>
    /// Reads the raw signal from the function given at construction.
    /// </summary>
    public void Update()
    {
        Update(signal());
    }

    public void Update(bool rawSignal)
    {
        HighPulse = false;
        LowPulse = false;

        if (rawSignal != RawSignal)
        {
            RawSignal = rawSignal;
            rawChangeTime = Time.time;
        }

        if (RawSignal == FilteredSignal)
        {
            return;
        }

        float elapsed = Time.time - rawChangeTime;
        if (RawSignal && elapsed >= highTime)
        {
            FilteredSignal = true;
            HighPulse = true;
            OnHigh?.Invoke();
        }
        else if (!RawSignal && elapsed >= lowTime)
        {
            FilteredSignal = false;
            LowPulse = true;
            OnLow?.Invoke();
        }
    }
}
