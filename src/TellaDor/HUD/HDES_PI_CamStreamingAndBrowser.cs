/*
 * Holds an info label and object, a PlayVLC component, and the off button and on image of a camera
 * toggle.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.UI;

    public class HDES_PI_CamStreamingAndBrowser : AbstractHComponentDescriptor
    {
        public Text infoText;
        public GameObject infoGO;
        public PlayVLC PlayVlc;
        public Button foscamButtonOff;
        public Image foscamButtonOn;
    }
}
