/*
 * Binds the script panel to user-vehicle scripts: it saves into UserVehicleScripts, restores from
 * that manager, and validates all saved script files.
 */
using UnityEngine;
using UnityEngine.UI;



public class MojoUserVehicleController : MojoPanelController
{
    #region Public Methods
    public void SaveScripts()
    {
        SaveScripts(tmGlobalService.Exercise.TrainingManagerExercise.UserVehicleScripts);
    }

    public void Restore()
    {
        ReadScripts(tmGlobalService.TMUserVehicleScriptsManager.GetItems());
    }

    public void Validate()
    {
        ValidateScriptsInDisk();
    }
    #endregion
}
