// Stand-in for UnityEngine.UI.InputField (Unity UI): holds the text; setting a different text fires
// onValueChanged, and leaving the field (deselecting it) ends the edit and fires onEndEdit with the text.
// Typing comes from the host or a test setting text.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField] private string m_Text = string.Empty;
        [SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public string text
        {
            get { return m_Text; }
            set
            {
                var text = value ?? string.Empty;
                if (m_Text == text)
                {
                    return;
                }
                m_Text = text;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            // Unity sends onEndEdit only if the field was being edited; this sends it on every
            // deselect.
            m_OnEndEdit.Invoke(m_Text);
            base.OnDeselect(eventData);
        }
    }
}
