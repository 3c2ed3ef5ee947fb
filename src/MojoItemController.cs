/*
 * Extends the script panel with Open and Close hooks that set the runtime menu's item-panel flag.
 * Closing also asks the menu to reapply its input maps.
 */
using TrainingManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

//***************************************************************
/// <summary>
/// Controller which manages the MojitoRuntime panel.
/// </summary>
//***************************************************************
public class MojoItemController: MojoPanelController
{
    [Inject]
    private TMRuntimeMenu tmRuntimeMenu = null;

    public void Open()
    {
        tmRuntimeMenu.ItemPanelOpen = true;
    }

    public void Close()
    {
        tmRuntimeMenu.ItemPanelOpen = false;
        tmRuntimeMenu.SetInputMaps();
    }
}
