/*
 * Holds three obstacle distance buttons: difficult, immediate and easy.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_PI_DistanceObstacles : AbstractHComponentDescriptor
    {
        public Selectable difficultDistanceButton;
        public Selectable immediateDistanceButton;
        public Selectable easyDistanceButton;
    }
}
