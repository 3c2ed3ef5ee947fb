using System;
using Zenject;

/// <summary>
/// Controller that feeds into Rewired the false input events raised by scripting (events of the controls that
/// no device produced), so that the simulator reads them as its own controls' input.
/// These sources hold neither the scripts that raise them nor a Rewired controller whose values code can set:
/// it feeds nothing yet.
/// </summary>
public class FalseEventsControllerForRewired : IInitializable, IDisposable
{
    public void Initialize()
    {
    }

    public void Dispose()
    {
    }
}
