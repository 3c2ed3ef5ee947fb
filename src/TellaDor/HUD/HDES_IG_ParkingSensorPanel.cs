/*
 * Holds left and right sensor images, a TextMeshPro label, and three CanvasGroups, so the body,
 * the header and the whole panel can be faded separately.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TellaDor.HUD
{
    public class HDES_IG_ParkingSensorPanel : AbstractHComponentDescriptor
    {
        public Image LeftSensorImage;
        public Image RightSensorImage;
        public TMP_Text ParkingSensorText;

        public CanvasGroup ParkingSensorBody;
        public CanvasGroup ParkingSensorHeader;
        public CanvasGroup ParkingSensorPanel;
    }
}
