// Stand-in for UnityEngine.UI.Selectable, Navigation and SpriteState (Unity UI): the base of the
// interactive controls. It holds interactable, the target graphic, the sprite states and the navigation;
// Select() selects it in the event system, and a move event selects the neighbour that its navigation
// names (Explicit) or the nearest selectable in that direction (Automatic, Horizontal, Vertical).
// No visual transitions.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A move picks its target in FindSelectable: the Explicit neighbour, or, for a direction the
    /// mode allows, the nearest active, interactable selectable (navigation not None) whose
    /// position lies ahead along the direction turned by this object's rotation. Unity instead
    /// scores each candidate by the offset's projection on that direction over its squared length,
    /// measured from the point on this rect's edge to the candidate's rect centre, so a
    /// better-aligned candidate can beat a nearer one.
    /// </summary>
    [Serializable]
    public struct Navigation
    {
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        [SerializeField] private Mode m_Mode;
        [SerializeField] private Selectable m_SelectOnUp;
        [SerializeField] private Selectable m_SelectOnDown;
        [SerializeField] private Selectable m_SelectOnLeft;
        [SerializeField] private Selectable m_SelectOnRight;

        public Mode mode
        {
            get { return m_Mode; }
            set { m_Mode = value; }
        }

        public Selectable selectOnUp
        {
            get { return m_SelectOnUp; }
            set { m_SelectOnUp = value; }
        }

        public Selectable selectOnDown
        {
            get { return m_SelectOnDown; }
            set { m_SelectOnDown = value; }
        }

        public Selectable selectOnLeft
        {
            get { return m_SelectOnLeft; }
            set { m_SelectOnLeft = value; }
        }

        public Selectable selectOnRight
        {
            get { return m_SelectOnRight; }
            set { m_SelectOnRight = value; }
        }
    }

    [Serializable]
    public struct SpriteState
    {
        [SerializeField] private Sprite m_HighlightedSprite;
        [SerializeField] private Sprite m_PressedSprite;
        [SerializeField] private Sprite m_DisabledSprite;

        public Sprite highlightedSprite
        {
            get { return m_HighlightedSprite; }
            set { m_HighlightedSprite = value; }
        }

        public Sprite pressedSprite
        {
            get { return m_PressedSprite; }
            set { m_PressedSprite = value; }
        }

        public Sprite disabledSprite
        {
            get { return m_DisabledSprite; }
            set { m_DisabledSprite = value; }
        }
    }

    public class Selectable : UIBehaviour, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler,
        IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        [SerializeField] private Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
        [SerializeField] private SpriteState m_SpriteState;
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Graphic m_TargetGraphic;

        public Navigation navigation
        {
            get { return m_Navigation; }
            set { m_Navigation = value; }
        }

        public SpriteState spriteState
        {
            get { return m_SpriteState; }
            set { m_SpriteState = value; }
        }

        /// <summary>
        /// Turning interactable off leaves this object selected in this stub, whereas Unity's
        /// setter clears the event system's selection when this object holds it.
        /// </summary>
        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        public Image image
        {
            get { return m_TargetGraphic as Image; }
            set { m_TargetGraphic = value; }
        }

        // Interactable when it is and every CanvasGroup above it is.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            // Every enabled CanvasGroup above counts here; Unity stops climbing at a group whose
            // ignoreParentGroups is set, which this CanvasGroup stub does not have.
            foreach (var group in GetComponentsInParent<CanvasGroup>())
            {
                if (group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        public virtual void Select()
        {
            var eventSystem = EventSystem.current;
            if (eventSystem != null && !eventSystem.alreadySelecting)
            {
                eventSystem.SetSelectedGameObject(gameObject);
            }
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            var next = FindSelectable(eventData.moveDir);
            if (next != null && next.IsActive())
            {
                next.Select();
            }
        }

        private Selectable FindSelectable(MoveDirection direction)
        {
            var mode = m_Navigation.mode;
            if (mode == Navigation.Mode.Explicit)
            {
                switch (direction)
                {
                    case MoveDirection.Up: return m_Navigation.selectOnUp;
                    case MoveDirection.Down: return m_Navigation.selectOnDown;
                    case MoveDirection.Left: return m_Navigation.selectOnLeft;
                    case MoveDirection.Right: return m_Navigation.selectOnRight;
                    default: return null;
                }
            }
            var vertical = direction == MoveDirection.Up || direction == MoveDirection.Down;
            if (mode == Navigation.Mode.None || direction == MoveDirection.None
                || (mode == Navigation.Mode.Horizontal && vertical) || (mode == Navigation.Mode.Vertical && !vertical))
            {
                return null;
            }
            var axis = direction == MoveDirection.Up ? Vector3.up : direction == MoveDirection.Down ? Vector3.down
                : direction == MoveDirection.Left ? Vector3.left : Vector3.right;
            axis = transform.rotation * axis;
            Selectable best = null;
            var bestDistance = float.MaxValue;
            foreach (var other in FindObjectsOfType<Selectable>())
            {
                if (other == this || !other.IsActive() || !other.IsInteractable() || other.navigation.mode == Navigation.Mode.None)
                {
                    continue;
                }
                var offset = other.transform.position - transform.position;
                var distance = Vector3.Distance(other.transform.position, transform.position);
                if (Vector3.Dot(axis, offset) > 0f && distance < bestDistance)
                {
                    best = other;
                    bestDistance = distance;
                }
            }
            return best;
        }

        // Pressing a selectable selects it, as in Unity.
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left && IsInteractable() && m_Navigation.mode != Navigation.Mode.None)
            {
                Select();
            }
        }

        // The remaining events only change the visual state, which is not drawn here.
        public virtual void OnPointerUp(PointerEventData eventData)
        {
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
        }
    }
}
