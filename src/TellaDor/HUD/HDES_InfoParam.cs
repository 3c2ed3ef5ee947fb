/*
 * Shows one parameter as a title, an icon and a value text. The value label is private and changed
 * only through SetParamValue.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_InfoParam : MonoBehaviour
    {
        [SerializeField]
        private Text m_value;
        public Text m_Title;
        public Image m_Icon;

        public void SetParamValue(string valuestr)
        {
            // An unassigned value label makes the call do nothing instead of throwing.
            if (m_value != null)
            {
                m_value.text = valuestr;
            }
        }
    }
}
