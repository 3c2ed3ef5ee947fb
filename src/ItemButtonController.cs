/*
 * Swaps a menu button's icon between its normal and hover sprites as the pointer enters and
 * leaves, resizing the image to each sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ItemButtonController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField]
    private Image icon;
    [SerializeField]
    private Image subpanelArrow;
    [SerializeField]
    private Sprite iconNormalSprite;
    [SerializeField]
    private Sprite iconHoverSprite;

    public Image Icon { get { return icon; } }
    public Image SubpanelArrow { get { return subpanelArrow; } }

    public Sprite IconNormalSprite { get { return iconNormalSprite; } set { iconNormalSprite = value; } }
    public Sprite IconHoverSprite { get { return iconHoverSprite; } set { iconHoverSprite = value; } }

    public void OnPointerEnter(PointerEventData eventData)
    {
        SetIcon(IconHoverSprite);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SetIcon(IconNormalSprite);
    }

    /// <summary>
    /// Resets to the normal sprite, so a button hidden while hovered reappears unhovered.
    /// </summary>
    private void OnDisable()
    {
        SetIcon(IconNormalSprite);
    }

    private void SetIcon(Sprite sprite)
    { 
        // A missing image or an unset sprite leaves the current icon unchanged.
        if (Icon && sprite != null)
        {
            Icon.sprite = sprite;
            Icon.SetNativeSize();
        }
    }
}
