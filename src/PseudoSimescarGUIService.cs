using TellaDor.Services;
using UnityEngine;

/// <summary>
/// The GUI service that GlobalInstaller binds (prefab "ObrirexCarGUIManager", or "TMGUIManager" in the Training
/// Manager): its own GameObject is the UI root, it reports the end of its initialization through OnServiceReady
/// or OnServiceFailed, and it publishes the GUI event messages on the event hub.
/// </summary>
public class PseudoSimescarGUIService : AbstractStateMachineGUIService
{
    public override event ServiceReady OnServiceReady;
    public override event ServiceInitializationFailed OnServiceFailed;

    protected override void InitializationCallback(bool result, int groupCode, int errorCode, string resultMessage)
    {
        if (result)
        {
            _IsServiceReady = true;
            Debug.Log(logTag + " Ready");
            if (OnServiceReady != null)
            {
                OnServiceReady(this);
            }
            return;
        }

        Debug.LogError(logTag + " Initialization failed [" + groupCode + "/" + errorCode + "]: " + resultMessage);
        if (OnServiceFailed != null)
        {
            OnServiceFailed(this, groupCode, errorCode, resultMessage);
        }
    }

    public override GameObject GetUIRoot()
    {
        return gameObject;
    }

    public override void NotifyEventMessage(IGUIServiceMessage guiMessage)
    {
        _eventHUB.Publish<IGUIServiceMessage>(guiMessage);
    }
}
