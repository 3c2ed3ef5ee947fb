// Stand-in for AGX Dynamics' native utilities (agx namespace of agxDotNet): agx.Timer (a wall-clock stopwatch in
// milliseconds), agx.Uuid and agx.UuidGenerator (random UUIDs), agx.DynamicsSystem and agx.Solver (holders of the
// settings the code sets; no solver runs).
using System;
using System.Diagnostics;

namespace agx
{
    public class Timer
    {
        private readonly Stopwatch stopwatch = new Stopwatch();

        public Timer(bool startImmediately = false)
        {
            if (startImmediately)
            {
                stopwatch.Start();
            }
        }

        // Zeroes the time; the timer runs on only when startAfterReset is set.
        public void reset(bool startAfterReset = false)
        {
            stopwatch.Reset();
            if (startAfterReset)
            {
                stopwatch.Start();
            }
        }

        // Elapsed time in milliseconds.
        public double getTime()
        {
            return stopwatch.Elapsed.TotalMilliseconds;
        }
    }

    public class Uuid
    {
        private readonly Guid value;

        internal Uuid(Guid value)
        {
            this.value = value;
        }

        public string str()
        {
            return value.ToString();
        }
    }

    public class UuidGenerator
    {
        public Uuid generate()
        {
            return new Uuid(Guid.NewGuid());
        }
    }

    public class DynamicsSystem
    {
        private bool contactWarmstarting;

        public void setEnableContactWarmstarting(bool enable)
        {
            contactWarmstarting = enable;
        }

        public bool getEnableContactWarmstarting()
        {
            return contactWarmstarting;
        }

    }

    public class Solver
    {
        private ulong numRestingIterations;
        private ulong numDryFrictionIterations;

        public void setNumRestingIterations(ulong iterations)
        {
            numRestingIterations = iterations;
        }

        public void setNumDryFrictionIterations(ulong iterations)
        {
            numDryFrictionIterations = iterations;
        }

        public ulong getNumRestingIterations()
        {
            return numRestingIterations;
        }

        public ulong getNumDryFrictionIterations()
        {
            return numDryFrictionIterations;
        }

    }
}
