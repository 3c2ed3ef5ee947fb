/*
 * Links a pallet object in the editor scene to its TMPallet record in the pallet manager and shows
 * a placeholder model for the pallet's type. The record is looked up by the number after the last
 * underscore in the GameObject name. The type is an int used both as the dropdown index and as the
 * index into placeholders, so the enum order, the dropdown options and the placeholder list must
 * line up. Changing the type replaces the placeholder child. Name, position and rotation edits go
 * into the record itself, and AddItemToXML hands that record to the manager.
 */
using TellaDor.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using TrainingManager;
using UnityEngine;
using Zenject;

public class TMPalletController : ItemController
{
    #region Enums
    /// <summary>
    /// Order matters: FillDropdownOptions adds these names in declaration order, so each name's
    /// position is the int stored in Type and the index into placeholders.
    /// </summary>
    public enum PalletType
    {
        SPLIT_8BOXES,
        NORMAL_BARRELS,
        HEAVY_BARRELS,
        NORMAL_MERGEDBOXES,
        HEAVY_MERGEDBOXES,
        TALL_WRAPPED,
        TALL,
        TUBES,
        REEL,
        EMPTY
    }

    #endregion

    private TMPallet tmPallet;

    #region Serialized Fields

    [SerializeField]
    private TMPro.TMP_Dropdown typeDropdown;

    [SerializeField]
    private List<GameObject> placeholders;

    #endregion

    #region Injections & privates

    [Inject]
    private DiContainer container;

    private GameObject placeholder;

    #endregion

    #region Public Methods
    public override void InitItem()
    {
        // For example, the name "Pallet_7" gives 7. Any non-numeric suffix makes Convert.ToInt32
        // throw.
        int palletId = Convert.ToInt32(gameObject.name.Split('_').Last());
        tmPallet = _tmGlobalService.TMPalletsManager.GetItem(palletId);

        FillDropdownOptions();
        UpdatePlaceholder();
    }

    private void FillDropdownOptions()
    {
        List<string> options = Enum.GetNames(typeof(PalletType)).ToList();
        typeDropdown.AddOptions(options);
    }

    public override void MoveItem()
    {
        tmPallet.Position = gameObject.transform.position;
    }

    public override void SaveScripts()
    {
        mojoController.SaveScripts(tmPallet.Scripts, gameObject.name);
    }

    public override void ReadScripts()
    {
        mojoController.ReadScripts(tmPallet.Scripts);
    }

    public override void RotateItem()
    {
        Debug.Log(gameObject.transform.rotation.eulerAngles);
        Debug.Log(gameObject.transform.localRotation.eulerAngles);
        Debug.Log(gameObject.transform.rotation.eulerAngles);
        tmPallet.Angle = gameObject.transform.rotation.eulerAngles;
    }

    public override void UpdateValues()
    {
        internVariable.text = tmPallet.Name;
        // tmPallet.Type must be within both the dropdown's options and the placeholder list.
        typeDropdown.value = tmPallet.Type;

        nameDisplay.text = InternVariable;
    }

    /// <summary>
    /// InitItem runs before ReadScripts here, and it reloads tmPallet from the manager by the id in
    /// the name, replacing the passed record before scripts are read.
    /// </summary>
    public void Restore(TMPallet tmPallet)
    {
        this.tmPallet = tmPallet;
        InitItem();
        ReadScripts();
    }

    // Callbacks
    public void SetName()
    {
        tmPallet.Name = internVariable.text;
        nameDisplay.text = InternVariable;
    }
    public void SetType()
    {
        tmPallet.Type = typeDropdown.value;
        UpdatePlaceholder();
    }

    #endregion

    #region Update Methods

    /// <summary>
    /// Keeps at most one placeholder: the previous one is destroyed, and the new one is created
    /// through the DI container so its components receive injections. The prefab's local rotation
    /// is saved before reparenting and restored afterwards, and its position is zeroed so it sits
    /// at the pallet's origin.
    /// </summary>
    private void UpdatePlaceholder()
    {
        if (placeholder != null) Destroy(placeholder);

        placeholder = container.InstantiatePrefab(placeholders[tmPallet.Type]);

        var rot = placeholder.transform.localRotation;

        placeholder.transform.SetParent(gameObject.transform);
        placeholder.transform.localPosition = Vector3.zero;
        placeholder.transform.localRotation = rot;


        var tmSpecialComponents = placeholder.GetComponentInChildren<TMSpecialComponents>();

        // A missing TMSpecialComponents is only logged. The placeholder stays in place without the
        // extra components.
        if (tmSpecialComponents != null)
        {
            tmSpecialComponents.AddComponents();
        }
        else
        {
            Debug.LogError("The placeholder for " + Enum.GetName(typeof(PalletType), tmPallet.Type) + " has no TMSpecialComponent attached");
        }
    }

    #endregion

    #region Public Methods

    public override void DeleteAndDestroyItem()
    {
        //Delete pallet from system
        _tmGlobalService.TMPalletsManager.DeleteItem(tmPallet.Id);

        //Destroy the object from scene when it is definitively erased
        Destroy(gameObject);
    }

    public override void DeleteItem()
    {
        _tmSceneService.DeleteItem(gameObject, TMItemType.Pallet);
    }

    /// <summary>
    /// Queues the pallet's scripts for removal and unregisters both the record and the scene
    /// object. AddItemToXML re-adds both.
    /// </summary>
    public override void DeleteItemFromXML()
    {
        AddScriptsToRemove(tmPallet.Scripts);
        _tmGlobalService.TMPalletsManager.DeleteItem(tmPallet.Id);
        _tmGlobalService.TMPalletsManager.RemoveObject(gameObject);
    }

    public override void AddItemToXML()
    {
        _tmGlobalService.TMPalletsManager.AddOrModify(tmPallet);
        _tmGlobalService.TMPalletsManager.AddObject(gameObject);
    }
    #endregion
}
