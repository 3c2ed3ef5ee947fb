/*
 * Edits, saves, reloads and syntax-checks scripts with one tab per script, where each tab is a
 * button mapped to the input field holding its code. The button's name serves as the script's
 * MethodName and as part of its file name, which links tabs to TMScript entries and to files in
 * the exercise folder. Saving writes non-empty tabs to disk and adds them to the caller's list,
 * while empty tabs are removed from the list and queued for removal. Validation parses either the
 * saved files or the current tab texts with ParseReporter. It shows a popup with the errors, or a
 * success popup that closes after one second.
 */
using MojoSharp.IO;
using MojoSharp.Parseator.Report;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using TrainingManager;
using TrainingManager.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

//***************************************************************
/// <summary>
/// Controller which manages the MojitoRuntime panel.
/// </summary>
//***************************************************************

public class MojoPanelController : MonoBehaviour
{
    /// <summary>
    /// This Serializable subclass lets the button-to-field mapping be filled in the inspector.
    /// </summary>
    [Serializable]
    public class ButtonTabDictionary : Leap.Unity.SerializableDictionary<Button, TMP_InputField>
    { }

    #region Properties
    [SerializeField]
    private ButtonTabDictionary tabs;
    public ButtonTabDictionary getTabs
    {
        get
        {
            return tabs;
        }
    }
    #endregion

    [SerializeField]
    private InfoPopupController validationPanelController;

    #region Injected
    protected TrainingManagerEditorGlobalService tmGlobalService;
    private TMRuntimeDialog tmRuntimeDialog;

    [Inject]
    private void Construct(ITrainingManagerEditorGlobalService tmGlobalService, TMRuntimeDialog tmRuntimeDialog)
    {
        this.tmGlobalService = tmGlobalService as TrainingManagerEditorGlobalService;
        this.tmRuntimeDialog = tmRuntimeDialog;
    }
    #endregion

    #region Public Methods


    /// <summary>
    /// Every other tab is hidden and gets its button re-enabled. The chosen tab is shown and its
    /// button disabled so it cannot be clicked again. newTabButton must be one of the tab buttons.
    /// </summary>
    public void SwitchTab(Button newTabButton)
    {
        foreach (KeyValuePair<Button, TMP_InputField> entry in tabs)
        {
            if (entry.Key != newTabButton)
            {
                entry.Key.interactable = true;
                entry.Value.gameObject.SetActive(false);
            }
        }

        newTabButton.interactable = false;
        tabs[newTabButton].gameObject.SetActive(true);
    }

    /// <summary>
    /// The file name is itemName, or this GameObject's name when itemName is null, plus "_" and the
    /// tab button name; for example, item "Trigger_3" with tab "OnEnter" gives "Trigger_3_OnEnter".
    /// The folder is only the last segment of ExercisePath, so "C:/ex/Exercise1" gives "Exercise1".
    /// </summary>
    public void SaveScripts(List<TMScript> tmScriptList, string itemName=null)
    {
        foreach (KeyValuePair<Button, TMP_InputField> entry in tabs)
        {
            string scriptCode = entry.Value.text;
            string scriptName = entry.Key.name;
            string fileName = ObjectUtil.IsNull(itemName) ? gameObject.name + "_" + scriptName : itemName + "_" + scriptName;
            string filePath = Path.GetFileName(tmGlobalService.ExercisePath);

            var tmScriptRuntime = new TMScript
            {
                MethodName = scriptName,
                FileName = fileName,
                Folder = filePath
            };

            // An empty tab means there is no script. Its entry is removed from the list, and its
            // file name is handed to the service's removal list instead of being written.
            if (scriptCode != string.Empty)
            {
                tmScriptList.AddWithCheck(tmScriptRuntime);
                FileIO.WriteScript(scriptCode, filePath, fileName);
            }
            else
            {
                tmScriptList.RemoveWithCheck(tmScriptRuntime);
                tmGlobalService.AddScriptToRemove(fileName);
            }
        }
    }

    /// <summary>
    /// Each script's file is read from the exercise folder and put into every tab whose button name
    /// equals its MethodName. Tabs without a matching script keep their current text.
    /// </summary>
    public void ReadScripts(List<TMScript> tmScriptList)
    {
        foreach (TMScript tmScript in tmScriptList)
        {
            string scriptCode = FileIO.ReadScript(Path.GetFileName(tmGlobalService.ExercisePath), tmScript.FileName);
            foreach (KeyValuePair<Button, TMP_InputField> entry in tabs)
            {
                if (entry.Key.name == tmScript.MethodName)
                {
                    entry.Value.text = scriptCode;
                }
            }
        }
    }

    /// <summary>
    /// This reads each script from its own Folder on disk, so it checks what was last saved, not
    /// the tab texts. Each failing file adds a block of "\nName:\n" followed by one "\n"-prefixed
    /// line per error.
    /// </summary>
    public void Validate(List<TMScript> scriptList)
    {
        string errorString = string.Empty;
        foreach (TMScript script in scriptList)
        {
            string readScript = FileIO.ReadScript(script.Folder, script.FileName);
            List<ParseError> errorList = ParseReporter.Report(readScript).GetAllErrors();
            if (errorList.Count > 0)
            {
                errorString += "\n" + script.FileName + ":\n";
                foreach (ParseError error in errorList)
                {
                    errorString += "\n" + error.ToString();
                }

                errorString += "\n";
            }
        }

        // errorString stays empty only when no script reported an error, and that selects the
        // success popup.
        ShowValidationPanel(errorString != string.Empty, errorString);
    }

    public void ValidateScriptsInDisk()
    {
        List<TMScript> scriptList = new List<TMScript>();
        scriptList.AddRange(tmGlobalService.Exercise.TrainingManagerExercise.RuntimeScripts);
        scriptList.AddRange(tmGlobalService.Exercise.TrainingManagerExercise.UserVehicleScripts);

        Validate(scriptList);
    }

    /// <summary>
    /// The error popup stays open, while the success popup is closed by the coroutine after one
    /// second.
    /// </summary>
    private void ShowValidationPanel(bool errorsFound, string errorList = "")
    {
        if (errorsFound)
        {
            string title = tmGlobalService.Localization.Get(tmRuntimeDialog.ErrorTitleText);
            validationPanelController.ShowPopup(title, errorList, "", tmRuntimeDialog.ErrorColor, tmRuntimeDialog.ErrorSprite);
        }
        else
        {
            string title = tmGlobalService.Localization.Get(tmRuntimeDialog.OkTitleText);
            validationPanelController.ShowPopup(title, "", "", tmRuntimeDialog.OkColor, tmRuntimeDialog.OkSprite);
            StartCoroutine(ClosePopUpInSeconds(1));
        }
    }

    /// <summary>
    /// This runs as a coroutine started by ShowValidationPanel; it waits sec seconds and then
    /// closes the popup.
    /// </summary>
    public IEnumerator<WaitForSeconds> ClosePopUpInSeconds(int sec)
    {        
        yield return new WaitForSeconds(sec);
        validationPanelController.ClosePopup();
    }

    /// <summary>
    /// Uses the same formatting as Validate, but on the unsaved tab texts with the button name as
    /// the heading. Empty tabs are skipped.
    /// </summary>
    public void ValidateScriptsInTabs()
    {
        string errorString = string.Empty;
        foreach (KeyValuePair<Button, TMP_InputField> entry in tabs)
        {
            string scriptCode = entry.Value.text;
            if (scriptCode != string.Empty)
            {
                List<ParseError> errorList = ParseReporter.Report(scriptCode).GetAllErrors();
                if (errorList.Count > 0)
                {
                    errorString += "\n" + entry.Key.name + ":\n";
                    foreach (ParseError error in errorList)
                    {
                        errorString += "\n" + error.ToString();
                    }

                    errorString += "\n";
                }
            }
        }

        ShowValidationPanel(errorString != string.Empty, errorString);
    }

    /// <summary>
    /// Returns false at the first tab with parse errors. Empty tabs count as valid, so a panel
    /// whose tabs are all empty returns true.
    /// </summary>
    public bool IsScriptsCodeOk()
    {
        foreach (KeyValuePair<Button, TMP_InputField> entry in tabs)
        {
            string scriptCode = entry.Value.text;
            if (scriptCode != string.Empty)
            {
                List<ParseError> errorList = ParseReporter.Report(scriptCode).GetAllErrors();
                if (errorList.Count > 0)
                {
                    return false;
                }
            }
        }
        return true;
    }
    #endregion

}
