using UnityEngine;

namespace TellaDor.HUD
{
    /// <summary>
    /// The monitor settings panel of the HUD, which the monitor settings popup is given in its data.
    /// </summary>
    public class HMonitorSettings : MonoBehaviour
    {
    }
}
