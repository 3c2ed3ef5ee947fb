/*
 * Binds the shared script panel to the exercise's runtime scripts: saving stores into
 * RuntimeScripts and restoring reads from the runtime scripts manager. Validation checks the saved
 * runtime and user-vehicle script files.
 */
using UnityEngine;
using UnityEngine.UI;

//***************************************************************
/// <summary>
/// Controller which manages the MojitoRuntime panel.
/// </summary>
//***************************************************************
public class MojoRuntimeController : MojoPanelController
{   
    #region Public Methods
    public void SaveScripts()
    {
        SaveScripts(tmGlobalService.Exercise.TrainingManagerExercise.RuntimeScripts);
    }

    public void Restore()
    {
        ReadScripts(tmGlobalService.TMRuntimeScriptsManager.GetItems());
    }

    public void Validate()
    {
        ValidateScriptsInDisk();
    }
    #endregion
}
