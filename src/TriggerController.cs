/*
 * Ties a trigger object in the editor scene to its TMTrigger record in the triggers manager and
 * draws a halo child whose prefab, scale and colour follow that record. The record is looked up by
 * the number after the last underscore in the GameObject name. The enable, visibility and
 * halo-type callbacks update the record, rebuild the halo and save through AddOrModify. Gizmo
 * moves, rotations and halo scaling write position, angle and size back into the record. The icon
 * canvas raycaster is off while a gizmo is shown and is turned back on when the gizmo operation
 * finishes.
 */
using MojoSharp.SmartObjects;
using TellaDor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;



public class TriggerController : ItemController
{
    #region Serialized Fields
    [SerializeField]
    private Canvas iconCanvas = default;

    [SerializeField]
    private GraphicRaycaster iconCanvasRaycaster = default;

    [SerializeField]
    [Header("Trigger")]
    private List<GameObject> Halos = new List<GameObject>();

    [SerializeField]
    private TMPro.TMP_Dropdown haloTypeDropdown;

    [SerializeField]
    private Toggle enableToggle;

    [SerializeField]
    private Toggle visibleToggle;

    [SerializeField]
    private Image triggerIconImage;
    #endregion

    #region Private fields
    private int _trId;
    private TrainingManager.TMTrigger _tr;
    private GameObject _halo;
    /// <summary>
    /// Halo alpha used when the trigger is not visible; visible halos get alpha 1.
    /// </summary>
    private const float _invisibleHaloAlpha = 0.25f;
    /// <summary>
    /// Opaque white, set in the constructor; the icon uses it while the trigger is enabled.
    /// </summary>
    private Color _imageActiveColor;
    /// <summary>
    /// Taken from each new halo's material, so an enabled trigger keeps the prefab's own halo
    /// colour.
    /// </summary>
    private Color _haloActiveColor;
    /// <summary>
    /// Grey with zero alpha. AddOrModifyHalo always overwrites the alpha before applying it to the
    /// icon or halo.
    /// </summary>
    private Color _inactiveColor;
    #endregion

    #region Accessors
    public TrainingManager.TMTrigger Trigger
    {
        get
        {
            return _tr;
        }
    }
    #endregion

    public TriggerController()
    {
        _imageActiveColor = new Color(1f, 1f, 1f, 1f);
    }

    #region Public methods

    public override void InitItem()
    {
        string[] splittedName = gameObject.name.Split('_');
        _trId = Convert.ToInt32(splittedName.Last());
        _tr = _tmGlobalService.TMTriggersManager.GetItem(_trId);

        AddOrModifyHalo();

        SetIconCanvasCamera();
    }

    private void SetIconCanvasCamera()
    {
        iconCanvas.worldCamera = cameraService.MainCamera.GetComponentInChildren<Camera>();
    }

    public override void DeleteItem()
    {
        _tmSceneService.DeleteItem(gameObject, TMItemType.Trigger);
    }

    public override void DeleteAndDestroyItem()
    {
        // Add the script paths to remove list
        AddScriptsToRemove(_tr.Scripts);

        // Remove trigger from manager
        _tmGlobalService.TMTriggersManager.DeleteItem(_trId);

        // Destroy gameobject from scene
        Destroy(gameObject);
    }

    public override void UpdateValues()
    {
        // When no record is loaded yet, all UI updates are skipped.
        if (ObjectUtil.IsNotNull(_tr))
        {
            // Name
            internVariable.text = _tr.Name;

            // State
            enableToggle.isOn = _tr.Enabled;
            enableToggle.GetComponent<ItemToggleController>().ChangeBackground();

            visibleToggle.isOn = _tr.Visible;
            visibleToggle.GetComponent<ItemToggleController>().ChangeBackground();

            // Halo
            haloTypeDropdown.value = _tr.HaloType;

            nameDisplay.text = InternVariable;
        }
    }

    //-----------------------------------------------------------------------
    // Callbacks

    public void SetName()
    {
        _tr.Name = internVariable.text;
        _tmGlobalService.TMTriggersManager.AddOrModify(_tr);
        nameDisplay.text = InternVariable;
    }

    public void SetEnabled()
    {
        _tr.Enabled = enableToggle.isOn;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        AddOrModifyHalo();
        _tmGlobalService.TMTriggersManager.AddOrModify(_tr);
    }

    public void SetVisible()
    {
        _tr.Visible = visibleToggle.isOn;
        visibleToggle.GetComponent<ItemToggleController>().ChangeBackground();
        AddOrModifyHalo();
        _tmGlobalService.TMTriggersManager.AddOrModify(_tr);
    }

    public void SetHalo()
    {
        _tr.HaloType = haloTypeDropdown.value;
        AddOrModifyHalo();
        _tmGlobalService.TMTriggersManager.AddOrModify(_tr);
    }

    /// <summary>
    /// Applies every UI value in one go. It saves before rebuilding the halo, whereas the
    /// single-field callbacks rebuild the halo first.
    /// </summary>
    public void ModifyTrigger()
    {
        //  Name
        _tr.Name = internVariable.text;
        // State
        _tr.Enabled = enableToggle.isOn;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        _tr.Visible = visibleToggle.isOn;
        visibleToggle.GetComponent<ItemToggleController>().ChangeBackground();
        // Halo
        _tr.HaloType = haloTypeDropdown.value;
        // Modify Trigger Manager
        _tmGlobalService.TMTriggersManager.AddOrModify(_tr);
        // Modify Halo
        AddOrModifyHalo();
    }

    /// <summary>
    /// The halo is built from the passed trigger, then scripts are read. InitItem then reloads _tr
    /// from the manager by the id in the name and builds the halo again.
    /// </summary>
    public void Restore(TrainingManager.TMTrigger trigger)
    {
        _tr = trigger;
        AddOrModifyHalo();
        ReadScripts();
        InitItem();
    }

    public override void SaveScripts()
    {
        mojoController.SaveScripts(_tr.Scripts, gameObject.name);
    }

    public override void ReadScripts()
    {
        mojoController.ReadScripts(_tr.Scripts);
    }

    /// <summary>
    /// Destroy takes effect only at the end of the frame, so the old halo is renamed first. A later
    /// Find by the halo name in the same frame then cannot return it.
    /// </summary>
    public void AddOrModifyHalo()
    {
        // remove halo if finded
        Transform oldHalo = gameObject.transform.Find(NameTemplates.tm_string_halo);
        if (ObjectUtil.IsNotNull(oldHalo))
        {
            oldHalo.name = "destroyed";
            Destroy(oldHalo.gameObject);
        }
        // now instanciate the new halo
        _halo = GameObject.Instantiate(Halos[_tr.HaloType], gameObject.transform);
        _halo.name = NameTemplates.tm_string_halo;

        // Size is applied as local scale, and ScaleItem reads it back from the halo.
        _halo.transform.localScale = _tr.Size;

        MeshRenderer haloMeshRenderer = _halo.GetComponentInChildren<MeshRenderer>();
        _haloActiveColor = haloMeshRenderer.material.color;

        // When disabled, halo type 3 uses a lighter grey (0.75) and every other type uses 0.5.
        _inactiveColor = _tr.HaloType == 3 ? new Color(0.75f, 0.75f, 0.75f, 0f) : new Color(0.5f, 0.5f, 0.5f, 0f);

        if (ObjectUtil.IsNotNull(haloMeshRenderer))
        {
            // For example, enabled and not visible gives a white icon at alpha 1 and the prefab
            // halo colour at alpha 0.25. Disabled and visible gives the grey for both the icon and
            // the halo, each at alpha 1.
            Color f = _tr.Enabled ? _imageActiveColor : _inactiveColor;
            f.a = 1f;
            triggerIconImage.color = f;

            Color c = _tr.Enabled ? _haloActiveColor : _inactiveColor;
            c.a = _tr.Visible ? 1f : _invisibleHaloAlpha;
            haloMeshRenderer.material.color = c;
        }
    }

    // Gizmo related callbacks
    public override void MoveItem()
    {
        _tr.Position = gameObject.transform.position;
        // Turned back on here because ShowMoveGizmo turned it off.
        iconCanvasRaycaster.enabled = true;
    }

    public override void RotateItem()
    {
        Debug.Log(gameObject.transform.rotation.eulerAngles);
        Debug.Log(gameObject.transform.localRotation.eulerAngles);
        Debug.Log(gameObject.transform.rotation.eulerAngles);
        _tr.Angle = gameObject.transform.rotation.eulerAngles;
        iconCanvasRaycaster.enabled = true;
    }

    /// <summary>
    /// Reads the halo's local scale, not this object's, because ShowScaleGizmo attaches the scale
    /// gizmo to the halo. Without a halo, nothing is stored.
    /// </summary>
    public override void ScaleItem()
    {
        if (ObjectUtil.IsNotNull(_halo))
        {
            float x = _halo.transform.localScale.x;
            float y = _halo.transform.localScale.y;
            float z = _halo.transform.localScale.z;
            _tr.Size = new Vector3(x, y, z);
            iconCanvasRaycaster.enabled = true;
        }
    }

    public override void DeleteItemFromXML()
    {
        // Add the script paths to remove list
        AddScriptsToRemove(_tr.Scripts);
        // Remove trigger from manager
        string[] splittedName = gameObject.name.Split('_');
        // The id is parsed again from the name, so this works even when InitItem has not set
        // _trId.
        _trId = Convert.ToInt32(splittedName.Last());
        _tmGlobalService.TMTriggersManager.DeleteItem(_trId);
        _tmGlobalService.TMTriggersManager.RemoveObject(gameObject);
    }

    public override void AddItemToXML()
    {
        //Add trigger to manager
        _tmGlobalService.TMTriggersManager.AddOrModify(_tr);
        _tmGlobalService.TMTriggersManager.AddObject(gameObject);
    }

    public override void ShowMoveGizmo()
    {
        base.ShowMoveGizmo();
        iconCanvasRaycaster.enabled = false;           // remove canvas raycaster to ensure that gizmo hit
    }

    public override void ShowRotationGizmo()
    {
        base.ShowRotationGizmo();
        iconCanvasRaycaster.enabled = false;           // remove canvas raycaster to ensure that gizmo hits
    }

    /// <summary>
    /// This is not an override: the scale gizmo goes on the halo rather than on this object, and it
    /// is skipped when there is no halo.
    /// </summary>
    public void ShowScaleGizmo()
    {
        if (ObjectUtil.IsNotNull(_halo))
        {
            _tmSceneService.ShowScaleGizmo(_halo);
            iconCanvasRaycaster.enabled = false;           // remove canvas raycaster to ensure that gizmo hit
        }
    }

    #endregion
}
