using UnityEngine;
using AGXUnity;

// This class configure the warmstaring algorithm in the scene
public class SimulationSettings : ScriptComponent
{
    public int NumRestingIterations = 30;
    public int NumDryFrictionIterations = 80;

    public bool UseWarmStarting;

    [HideInInspector]
    public Simulation sim;

    /// <summary>
    /// Needs a Simulation on this GameObject. A count of zero or less skips every setting here,
    /// including warm starting and dry friction.
    /// </summary>
    protected override bool Initialize()
    {
        if (NumRestingIterations > 0)
        {
            sim = this.GetComponent<Simulation>();
            sim.Native.getDynamicsSystem().setEnableContactWarmstarting(UseWarmStarting);
            sim.Native.getSolver().setNumRestingIterations((ulong)NumRestingIterations);
            sim.Native.getSolver().setNumDryFrictionIterations((ulong)NumDryFrictionIterations);
        }
        return base.Initialize();
    }
}
