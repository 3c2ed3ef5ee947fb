/*
 * Passes a left click on this object to the first ItemController found on it or its children,
 * which decides whether to open options; other buttons are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowOptionsPanelOnClick : MonoBehaviour, IPointerClickHandler
{
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button != PointerEventData.InputButton.Left)
        {
            return;
        }

        ItemController itemController = gameObject.GetComponentInChildren<ItemController>();
        if (itemController != null)
        {
            itemController.TryToShowOptionsPanel();
        }
    }
}
