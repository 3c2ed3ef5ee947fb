/*
 * Leaf buttons of this menu spawn their prefab as TMItemType.Indication; otherwise the menu
 * behaves like AssetsPanelController.
 */
using UnityEngine;
using TellaDor.Services;

public class IndicationsPanelController : AssetsPanelController
{
    protected override void AddItem(GameObject prefab)
    {
        Vector3 pos = _addItemController.transform.position;
        CreateItemCommand command = new CreateItemCommand(prefab, TMItemType.Indication, pos, _tmSceneService);
        _tmSceneService.Execute(command);
        SetInputMapsEnabled(true);
    }
}
