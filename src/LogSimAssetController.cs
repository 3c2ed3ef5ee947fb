/*
 * Edit-panel controller for a placed TMLogSimAsset, following the same flow as the asset panel but
 * backed by TMLogSimAssetsManager. The record is found by the number after the last underscore of
 * the object name, and the panel widgets mirror its name and enabled flag. Parent moves, rotations
 * and edits are written back into the record, and deletion either goes through the scene service
 * or drops the manager entry directly.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using TrainingManager;
using TellaDor.Services;
using System.Linq;

public class LogSimAssetController : ItemController
{
    [SerializeField]
    [Header("LogSimAsset")]
    protected Toggle enableToggle;

    protected int _aId;

    private TMLogSimAsset _logSimAsset;
    public TMLogSimAsset LogSimAsset
    {
        get { return _logSimAsset; }
        set { _logSimAsset = value; }
    }

    public override void InitItem()
    {
        string[] names = gameObject.name.Split('_');
        // A name without an underscore is parsed whole, and a non-numeric tail makes
        // Convert.ToInt32 throw.
        _aId = System.Convert.ToInt32(names.Last());
        _logSimAsset = _tmGlobalService.TMLogSimAssetsManager.GetItem(_aId);
    }

    public override void DeleteItem()
    {
        _tmSceneService.DeleteItem(transform.parent.gameObject, TMItemType.Asset, _logSimAsset.Guid);
    }

    public override void DeleteAndDestroyItem()
    {
        // Scripts are queued for removal before the manager entry is dropped and the parent object
        // destroyed.
        AddScriptsToRemove(_logSimAsset.Scripts);
        _tmGlobalService.TMLogSimAssetsManager.DeleteItem(_aId);
        Destroy(transform.parent.gameObject);
    }

    public override void UpdateValues()
    {
        internVariable.text = _logSimAsset.Name;
        enableToggle.isOn = _logSimAsset.Enabled;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        nameDisplay.text = InternVariable;
    }

    public void SetName()
    {
        _logSimAsset.Name = internVariable.text;
        nameDisplay.text = InternVariable;
    }

    public virtual void SetEnabled()
    {
        _logSimAsset.Enabled = enableToggle.isOn;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
    }

    public virtual void Restore(TMLogSimAsset logSimAsset)
    {
        _logSimAsset = logSimAsset;
        ReadScripts();
        // InitItem reassigns _logSimAsset from the manager by the id in the object name, so only
        // ReadScripts sees the passed record.
        InitItem();
    }

    public override void SaveScripts()
    {
        mojoController.SaveScripts(_logSimAsset.Scripts, gameObject.name);
    }

    public override void ReadScripts()
    {
        mojoController.ReadScripts(_logSimAsset.Scripts);
    }

    public override void MoveItem()
    {
        _logSimAsset.Position = gameObject.transform.parent.position;
    }

    public override void RotateItem()
    {
        _logSimAsset.Angle = gameObject.transform.parent.rotation.eulerAngles;
    }

    public override void DeleteItemFromXML()
    {
        AddScriptsToRemove(_logSimAsset.Scripts);
        string[] names = gameObject.transform.root.gameObject.name.Split('_');
        // Here the id comes from the root object's name, not this object's name.
        _aId = System.Convert.ToInt32(names.Last());
        _tmGlobalService.TMLogSimAssetsManager.DeleteItem(_aId);
        _tmGlobalService.TMLogSimAssetsManager.RemoveObject(gameObject.transform.root.gameObject);
        RemoveOutline();
    }

    private void RemoveOutline()
    {
        // A hover exit with a null event clears any outline left on the removed object.
        gameObject.transform.root.gameObject.GetComponentInChildren<OutlineTM>()?.OnPointerExit(null);
    }

    public override void ShowMoveGizmo()
    {
        _tmSceneService.ShowMoveGizmo(gameObject.transform.root.gameObject);
    }

    public override void ShowRotationGizmo()
    {
        _tmSceneService.ShowRotationGizmo(gameObject.transform.root.gameObject);
    }

    public override void AddItemToXML()
    {
        _tmGlobalService.TMLogSimAssetsManager.AddOrModify(_logSimAsset);
        _tmGlobalService.TMLogSimAssetsManager.AddObject(gameObject.transform.root.gameObject);
    }

}
