// Stand-in for UnityEngine.UI.Toggle and ToggleGroup (Unity UI): isOn fires onValueChanged when it changes;
// a click or a submit flips it when the toggle is active and interactable; in a group, turning one toggle on
// turns the others off, and unless the group allows switching off, its last toggle on stays on.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        [SerializeField] private ToggleGroup m_Group;
        [SerializeField] private ToggleEvent m_OnValueChanged = new ToggleEvent();

        public ToggleEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                m_Group = value;
                if (m_IsOn && InActiveGroup)
                {
                    m_Group.NotifyToggleOn(this);
                }
            }
        }

        private bool InActiveGroup
        {
            get { return m_Group != null && m_Group.isActiveAndEnabled && IsActive(); }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            if (!value && InActiveGroup && !m_Group.allowSwitchOff && !m_Group.AnyOtherToggleOn(this))
            {
                return;
            }
            m_IsOn = value;
            if (value && InActiveGroup)
            {
                m_Group.NotifyToggleOn(this);
            }
            if (sendCallback)
            {
                m_OnValueChanged.Invoke(m_IsOn);
            }
        }

        private void InternalToggle()
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                InternalToggle();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] private bool m_AllowSwitchOff;

        public bool allowSwitchOff
        {
            get { return m_AllowSwitchOff; }
            set { m_AllowSwitchOff = value; }
        }

        // The group's toggles are the active toggles that name it, as Unity registers them while enabled.
        internal bool AnyOtherToggleOn(Toggle toggle)
        {
            foreach (var other in FindObjectsOfType<Toggle>())
            {
                if (other != toggle && other.group == this && other.isOn)
                {
                    return true;
                }
            }
            return false;
        }

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var other in FindObjectsOfType<Toggle>())
            {
                if (other != toggle && other.group == this && other.isActiveAndEnabled)
                {
                    other.isOn = false;
                }
            }
        }
    }
}
