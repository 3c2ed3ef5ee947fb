/*
 * Times the span from construction to Dispose with a Stopwatch, then logs the total milliseconds
 * and the average per test; it is meant to wrap a block in a using statement.
 */
using System;
using UnityEngine;
using System.Diagnostics;

public class CustomTimer : IDisposable
{
    private string timerName;
    private int numTest;
    
    private Stopwatch watch;
    
    public CustomTimer(string timerName, int numTest)
    {
        this.timerName = timerName;
        // A count of zero or less becomes 1 so the average never divides by zero; for example, 250
        // ms over 1000 tests logs 0.250000 ms per test.
        this.numTest = numTest > 0 ? numTest : 1;
        watch = Stopwatch.StartNew();
    }

    public void Dispose()
    {
        watch.Stop();
        float elapsedMiliSeconds = (float)watch.ElapsedMilliseconds;
        UnityEngine.Debug.Log(string.Format("{0} finished: {1:0.00} ms total, {2:0.000000} ms per test for {3} tests",
        timerName, elapsedMiliSeconds, elapsedMiliSeconds / this.numTest, numTest));
    }
}
