using System;
using Zenject;

/// <summary>
/// Controller that feeds into Rewired the input given on screen (the GUI's controls), so that the simulator
/// reads it as its own controls' input.
/// These sources hold neither those on-screen controls nor a Rewired controller whose values code can set:
/// it feeds nothing yet.
/// </summary>
public class OnGUIControllerForRewired : IInitializable, IDisposable
{
    public void Initialize()
    {
    }

    public void Dispose()
    {
    }
}
