// Stand-in for TMPro.TMP_Text and TextMeshProUGUI (TextMesh Pro): a text holder on a UI graphic; no text
// rendering.
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [UnityEngine.SerializeField] private string m_text = string.Empty;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
