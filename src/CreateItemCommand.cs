using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using UnityEngine;

/// <summary>
/// Undoable creation of an item of the TM scene editor from a menu: the scene service creates the item the first
/// time; undoing takes the item out of the exercise and hides it, redoing puts it back.
/// </summary>
public class CreateItemCommand : TMCommand.ITMCommand
{
    private readonly GameObject _prefab;
    private readonly TMItemType _itemType;
    private readonly Vector3 _position;
    private readonly ITrainingManagerEditorSceneService _sceneService;

    private GameObject _item;

    public CreateItemCommand(GameObject prefab, TMItemType itemType, Vector3 position, ITrainingManagerEditorSceneService sceneService)
    {
        _prefab = prefab;
        _itemType = itemType;
        _position = position;
        _sceneService = sceneService;
    }

    public void Execute()
    {
        if (_item == null)
        {
            _item = ((TrainingManagerEditorSceneService)_sceneService).CreateItem(_prefab, _itemType, _position);
            return;
        }
        _item.SetActive(true);
        _item.GetComponentInChildren<ItemController>(true).AddItemToXML();
    }

    public void Undo()
    {
        _item.GetComponentInChildren<ItemController>(true).DeleteItemFromXML();
        _item.SetActive(false);
    }
}
