using UnityEngine.EventSystems;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// A HUD button with a title and a selected value: selecting it runs ProcessOnSelect, clicking or submitting
    /// it runs ProcessOnClick, and moving on it (left/right) is for the subclasses that change its value.
    /// </summary>
    public abstract class HSelectionButton : HWidget, IMoveHandler, ISelectHandler, IPointerClickHandler, ISubmitHandler
    {
        public Text ButtonTitle;

        public Text SelectionValueLabel;

        public virtual void ProcessOnSelect()
        {
        }

        public virtual void ProcessOnClick()
        {
        }

        public virtual void OnMove(AxisEventData eventData)
        {
        }

        public void OnSelect(BaseEventData eventData)
        {
            ProcessOnSelect();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            ProcessOnClick();
        }

        public void OnSubmit(BaseEventData eventData)
        {
            ProcessOnClick();
        }

        /// <summary>
        /// Gives a button of a list the sprite of its place in the list (first, last, middle or alone): the sprite of
        /// the atlas named after the place.
        /// </summary>
        public static void ChangeSprite(Button button, BUTTON_POSITION_SPRITE position, SpriteAtlas atlas)
        {
            var sprite = atlas.GetSprite(position.ToString());
            if (sprite != null && button.image != null)
            {
                button.image.sprite = sprite;
            }
        }
    }
}
