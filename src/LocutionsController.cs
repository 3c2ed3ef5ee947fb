/*
 * Lists the locutions held by the editor global service as rows under a container, rebuilding the
 * whole list after each deletion. Construct stores the injected services and builds the first
 * list. Each row's third child is a button that deletes that locution by alias through the service
 * and then rebuilds. Opening the dialog turns input maps off, and closing it turns them back on.
 */
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using TrainingManager;
using TrainingManager.Signals;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

public class LocutionsController : PanelController
{
    public GameObject LocutionPrefab;
    public Transform LocutionsContainer;

    public GameObject LocutionsDialogInstance;

    [Inject]
    private void Construct(ITrainingManagerEditorGlobalService tmGlobalService, CameraEnableMovement cameraEnableMovement)
    {
        _tmGlobalService = tmGlobalService as TrainingManagerEditorGlobalService;
        _cameraEnableMovement = cameraEnableMovement;

        // This runs during injection, so LocutionPrefab and LocutionsContainer must already be
        // assigned by then.
        RefreshLocutions();
    }


    private void Dispose()
    {
    }

    #region Public Methods
    public void OpenLocutionsDialog()
    {
        LocutionsDialogInstance.SetActive(true);
        SetInputMapsEnabled(false);
    }
    public void CloseLocutionsDialog()
    {
        LocutionsDialogInstance.SetActive(false);
        SetInputMapsEnabled(true);
    }

    public void RefreshLocutions()
    {
        if (LocutionsContainer.childCount > 0)
        {
            TransformUtils.DestroyAllChildrens(LocutionsContainer);
        }

        foreach (TMText loc in _tmGlobalService.GetLocutions())
        {
            GameObject newLocution = Instantiate(LocutionPrefab);
            newLocution.name = loc.Alias;

            // The prefab layout is positional: children 0 and 1 need a TextMeshProUGUI for alias
            // and text, and child 2 needs a Button. Reordering the prefab's children breaks this.
            newLocution.transform.GetChild(0).GetComponent<TMPro.TextMeshProUGUI>().text = loc.Alias;
            newLocution.transform.GetChild(1).GetComponent<TMPro.TextMeshProUGUI>().text = loc.Text;
            // In C# 5 and later, each foreach iteration gets a fresh loc, so every lambda keeps
            // its own alias and each button deletes its own row's locution.
            newLocution.transform.GetChild(2).GetComponent<Button>().onClick.AddListener(new UnityAction(() => DestroyLocution(loc.Alias)));

            newLocution.transform.SetParent(LocutionsContainer);
        }
    }
    #endregion

    #region Private Methods
    /// <summary>
    /// Deletion is keyed by alias only, and the list is rebuilt from the service, so the display
    /// always reflects what the service still holds.
    /// </summary>
    private void DestroyLocution(string alias)
    {
        _tmGlobalService.DeleteLocution(alias);

        RefreshLocutions();
    }

    #endregion
}
