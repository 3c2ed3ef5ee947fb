using System;
using Zenject;

/// <summary>
/// Controller that feeds into Rewired the input sent through the network by the instructor post (PI events),
/// so that the simulator reads it as its own controls' input.
/// These sources hold neither the network message that carries that input nor a Rewired controller whose
/// values code can set: it feeds nothing yet.
/// </summary>
public class NetControllerForRewired : IInitializable, IDisposable
{
    public void Initialize()
    {
    }

    public void Dispose()
    {
    }
}
