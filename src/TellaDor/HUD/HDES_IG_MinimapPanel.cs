/*
 * References the minimap's background, root and drag area objects and its own canvas.
 */
using UnityEngine;

namespace TellaDor.HUD
{
    public class HDES_IG_MinimapPanel : AbstractHComponentDescriptor
    {
        public GameObject Background;
        public GameObject RootPanel;
        public GameObject DragArea;

        public Canvas miniMapCanvas;
    }
}
