/*
 * Connects a spawn point object in the editor scene to its TMSpawnPoint record in the global
 * service's spawn point manager. The record is looked up by the number after the last underscore
 * in the GameObject name. The name and toggle callbacks write into the record and push it to the
 * manager with AddOrModify, while gizmo moves and rotations write position and angle into it.
 * While a move or rotate gizmo is shown, the icon canvas raycaster is off; finishing the move or
 * rotation turns it back on.
 */
using MojoSharp.SmartObjects;
using TellaDor.Services;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;



[RequireComponent(typeof(SmartSpawnPoint))]
public class SpawnPointController : ItemController
{
    #region Serialized Fields

    [SerializeField]
    private Canvas iconCanvas = default;

    [SerializeField]
    private GraphicRaycaster iconCanvasRaycaster = default;

    // State
    [SerializeField]
    [Header("Spawnpoint")]
    private Toggle initialToggle = default;

    [SerializeField]
    private Toggle enableToggle = default;

    #endregion

    #region Private properties
    /// <summary>
    /// Parsed from the name suffix; for example, "SpawnPoint_12" gives 12.
    /// </summary>
    private int _spId;

    private TrainingManager.TMSpawnPoint _sp;

    #endregion

    #region Accessors
    public TrainingManager.TMSpawnPoint SpawnPoint => _sp;

    #endregion

    #region Public methods

    public override void InitItem()
    {
        // Convert.ToInt32 throws FormatException when the last '_'-separated part is not a number,
        // so the object name must end in "_" followed by the id.
        string[] splittedName = gameObject.name.Split('_');
        _spId = Convert.ToInt32(splittedName.Last());
        _sp = _tmGlobalService.TMSpawnPointsManager.GetItem(_spId);

        SetIconCanvasCamera();
    }

    private void SetIconCanvasCamera()
    {
        // The icon canvas needs the scene camera for world-space raycasts, taken from the main
        // camera object's children.
        iconCanvas.worldCamera = cameraService.MainCamera.GetComponentInChildren<Camera>();
    }

    public override void DeleteItem()
    {
        _tmSceneService.DeleteItem(gameObject, TMItemType.SpawnPoint);
    }

    public override void DeleteAndDestroyItem()
    {
        AddScriptsToRemove(_sp.Scripts);
        _tmGlobalService.TMSpawnPointsManager.DeleteItem(_spId);

        Destroy(gameObject);
    }

    public override void UpdateValues()
    {
        internVariable.text = _sp.Name;
        // isOn is only assigned when it differs. The background is refreshed in every case,
        // because it may still show the previous state.
        if (initialToggle.isOn != _sp.InitialSpawnPoint)
        {
            initialToggle.isOn = _sp.InitialSpawnPoint;
        }
        initialToggle.GetComponent<ItemToggleController>().ChangeBackground();

        nameDisplay.text = InternVariable;
    }

    /// <summary>
    /// Scripts are read from the passed record first. InitItem then replaces _sp with the manager's
    /// record for the id parsed from the name.
    /// </summary>
    public void Restore(TrainingManager.TMSpawnPoint sp)
    {
        _sp = sp;
        ReadScripts();
        InitItem();
    }

    public override void SaveScripts()
    {
        mojoController.SaveScripts(_sp.Scripts, gameObject.name);
    }

    public override void ReadScripts()
    {
        mojoController.ReadScripts(_sp.Scripts);
    }

    //-----------------------------------------------------------------------
    // Callbacks
    public void SetName()
    {
        _sp.Name = internVariable.text;
        _tmGlobalService.TMSpawnPointsManager.AddOrModify(_sp);
        nameDisplay.text = InternVariable;
    }

    public void SetEnabled()
    {
        _sp.Enabled = enableToggle.isOn;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        _tmGlobalService.TMSpawnPointsManager.AddOrModify(_sp);
    }

    public void SetIsInitial()
    {
        _sp.InitialSpawnPoint = initialToggle.isOn;
        initialToggle.GetComponent<ItemToggleController>().ChangeBackground();
        _tmGlobalService.TMSpawnPointsManager.AddOrModify(_sp);
    }

    //-----------------------------------------------------------------------

    /*
     Gizmo related callbacks
         */
    public override void MoveItem()
    {
        _sp.Position = gameObject.transform.position;
        // Turned back on here because ShowMoveGizmo turned it off.
        iconCanvasRaycaster.enabled = true;
    }

    public override void RotateItem()
    {
        // Only yaw is kept: a rotation of (10, 45, 5) becomes (0, 45, 0), and that is what gets
        // stored as Angle.
        Quaternion newRotation = Quaternion.Euler(0, gameObject.transform.rotation.eulerAngles.y, 0);
        gameObject.transform.rotation = newRotation;
        _sp.Angle = gameObject.transform.rotation.eulerAngles;
        iconCanvasRaycaster.enabled = true;
    }

    public override void DeleteItemFromXML()
    {
        // Add the script paths to remove list
        AddScriptsToRemove(_sp.Scripts);

        // Remove spawnpoint from manager
        string[] splittedName = gameObject.name.Split('_');
        // The id is parsed again from the name, so this works even when InitItem has not set
        // _spId.
        _spId = Convert.ToInt32(splittedName.Last());
        _tmGlobalService.TMSpawnPointsManager.DeleteItem(_spId);
        // Both the record and the scene object are unregistered; AddItemToXML registers both
        // again.
        _tmGlobalService.TMSpawnPointsManager.RemoveObject(gameObject);
    }

    public override void AddItemToXML()
    {
        _tmGlobalService.TMSpawnPointsManager.AddOrModify(_sp);
        _tmGlobalService.TMSpawnPointsManager.AddObject(gameObject);
    }

    public override void ShowMoveGizmo()
    {
        base.ShowMoveGizmo();
        iconCanvasRaycaster.enabled = false;           // remove canvas raycaster to ensure that gizmo hit
    }

    public override void ShowRotationGizmo()
    {
        base.ShowRotationGizmo();
        iconCanvasRaycaster.enabled = false;           // remove canvas raycaster to ensure that gizmo hit
    }

    #endregion
}
