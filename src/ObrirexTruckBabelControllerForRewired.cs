using System;
using UnityEngine;
using Zenject;

/// <summary>
/// Controller of the Babel board of the truck simulator (the product model's default BabelController): opens the
/// board so that its controls (steering wheel, pedals, gearbox, switches) feed the input player's actions.
/// The Babel stand-in gives no reading of the controls: in this build their values reach Rewired from its
/// device side (ReInput.Device), set by the host.
/// </summary>
public class ObrirexTruckBabelControllerForRewired : IInitializable, IDisposable
{
    private const string LogTag = "ObrirexTruckBabelControllerForRewired";

    public void Initialize()
    {
        var opened = BabelInput.InitBabel();
        Debug.Log(string.Format("{0} Babel {1}. Status {2}", LogTag, opened ? "opened" : "not opened", BabelInput.initStatusCode));
    }

    public void Dispose()
    {
    }
}
