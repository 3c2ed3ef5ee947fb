using UnityEngine;

//***************************************************************
/// <summary>
/// Controller which manages the content of the UI element which holds in entries belongs to items.
/// </summary>
//***************************************************************
public class LogSimAssetsPanelController : AssetsPanelController
{

    #region Protected Methods

    protected override void AddItem(GameObject prefab)
    {
        // The new item appears where the add-item marker currently is.
        Vector3 position = _addItemController.transform.position;
        var command = new CreateItemCommand(prefab, TellaDor.Services.TMItemType.LogSimAsset, position, _tmSceneService);
        _tmSceneService.Execute(command);
        // Input maps are turned back on once the item has been placed.
        SetInputMapsEnabled(true);
    }

    #endregion
}
