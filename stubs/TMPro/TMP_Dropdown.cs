// Stand-in for TMPro.TMP_Dropdown (TextMesh Pro): a list of options and the index of the chosen one; setting
// value keeps it within the options and fires onValueChanged when it changes. No popup list is shown.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] private string m_Text;

            public OptionData()
            {
            }

            public OptionData(string text)
            {
                m_Text = text;
            }

            public string text
            {
                get { return m_Text; }
                set { m_Text = value; }
            }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] private int m_Value;
        [SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options
        {
            get { return m_Options; }
            set { m_Options = value; }
        }

        public DropdownEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public int value
        {
            get { return m_Value; }
            set
            {
                var index = Mathf.Clamp(value, 0, m_Options.Count - 1);
                if (index == m_Value)
                {
                    return;
                }
                m_Value = index;
                m_OnValueChanged.Invoke(m_Value);
            }
        }

        /// <summary>
        /// This stub only appends the options and has no caption; TextMesh Pro's AddOptions also
        /// refreshes the shown caption text.
        /// </summary>
        public void AddOptions(List<string> options)
        {
            foreach (var option in options)
            {
                m_Options.Add(new OptionData(option));
            }
        }
    }
}
