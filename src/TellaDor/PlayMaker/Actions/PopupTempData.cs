/*
 * Serializable holder for a popup's title, button value, message, atlas and icon, with no
 * behaviour of its own.
 */
using System;

namespace TellaDor.PlayMaker.Actions
{
    [Serializable]
    public class PopupTempData
    {
        public string title;
        public int buttons;
        public string message;
        public string atlas;
        public string icon;
    }
}
