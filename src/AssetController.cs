/*
 * Edit-panel controller for a placed TMAsset. It finds its record in TMAssetsManager by the number
 * at the end of its object's name. The panel widgets mirror the record's name and enabled flag,
 * and edits, parent moves and parent rotations are written back into that record. DeleteItem hands
 * removal to the scene service; DeleteAndDestroyItem instead queues the asset's scripts for
 * removal, drops the manager entry and destroys the parent object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using TrainingManager;
using TellaDor.Services;
using System.Linq;

public class AssetController : ItemController
{
    [SerializeField]
    [Header("Asset")]
    protected Toggle enableToggle;

    protected int _aId;

    private TMAsset _asset;
    public TMAsset Asset
    {
        get { return _asset; }
        set { _asset = value; }
    }

    public override void InitItem()
    {
        // The id is the text after the last underscore, e.g. "Crate_12" gives 12. A name without
        // an underscore is parsed whole, and a non-numeric tail makes Convert.ToInt32 throw.
        string[] names = gameObject.name.Split('_');
        _aId = System.Convert.ToInt32(names.Last());
        _asset = _tmGlobalService.TMAssetsManager.GetItem(_aId);
    }

    public override void DeleteItem()
    {
        _tmSceneService.DeleteItem(transform.parent.gameObject, TMItemType.Asset, _asset.Guid);
    }

    public override void DeleteAndDestroyItem()
    {
        AddScriptsToRemove(_asset.Scripts);
        _tmGlobalService.TMAssetsManager.DeleteItem(_aId);
        Destroy(transform.parent.gameObject);
    }

    public override void UpdateValues()
    {
        internVariable.text = _asset.Name;
        enableToggle.isOn = _asset.Enabled;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
        nameDisplay.text = InternVariable;
    }

    public void SetName()
    {
        _asset.Name = internVariable.text;
        nameDisplay.text = InternVariable;
    }

    public virtual void SetEnabled()
    {
        _asset.Enabled = enableToggle.isOn;
        enableToggle.GetComponent<ItemToggleController>().ChangeBackground();
    }

    public virtual void Restore(TMAsset asset)
    {
        // ReadScripts runs on the passed asset, but InitItem then replaces _asset with the
        // manager's entry for the id in the object name, so the stored reference afterwards is the
        // manager's.
        _asset = asset;
        ReadScripts();
        InitItem();
    }

    public override void SaveScripts()
    {
        mojoController.SaveScripts(_asset.Scripts, gameObject.name);
    }

    public override void ReadScripts()
    {
        mojoController.ReadScripts(_asset.Scripts);
    }

    public override void MoveItem()
    {
        _asset.Position = gameObject.transform.parent.position;
    }

    public override void RotateItem()
    {
        _asset.Angle = gameObject.transform.parent.rotation.eulerAngles;
    }

    public override void DeleteItemFromXML()
    {
        AddScriptsToRemove(_asset.Scripts);
        // The id is taken again here, this time from the root object's name rather than this
        // object's name.
        string[] names = gameObject.transform.root.gameObject.name.Split('_');
        _aId = System.Convert.ToInt32(names.Last());
        _tmGlobalService.TMAssetsManager.DeleteItem(_aId);
        _tmGlobalService.TMAssetsManager.RemoveObject(gameObject.transform.root.gameObject);
        RemoveOutline();
    }

    private void RemoveOutline()
    {
        // A hover exit with a null event clears any outline still shown on the removed object; the
        // null-conditional skips roots without an OutlineTM.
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
        _tmGlobalService.TMAssetsManager.AddOrModify(_asset);
        _tmGlobalService.TMAssetsManager.AddObject(gameObject.transform.root.gameObject);
    }
}
